using UnityEngine;

/// <summary>
/// 组件拓展
/// </summary>
public static class ComponentExtensions
{
    /// <summary>
    /// 寻找子对象上的组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="component"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static T FindChildComponent<T>(this Component component, string name) where T : Component
    {
        // This includes inactive children and this object itself. The first case-sensitive
        // GameObject name match wins, and null means nothing matched.
        T[] mchilds = component.GetComponentsInChildren<T>(true);
        for (int i = 0; i < mchilds.Length; i++)
        {
            if (mchilds[i].name.Equals(name))
            {
                return mchilds[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取组件，如果物体上没有，则自动加上在获取
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="component"></param>
    /// <returns></returns>
    public static T SafeGetComponent<T>(this Component component) where T : Component
    {
        T _component = component.GetComponent<T>();
        // T is added only when the object has none, so repeated calls return the same component.
        if (_component == null)
        {
            _component = component.gameObject.AddComponent<T>();
        }
        return _component;
    }
}
