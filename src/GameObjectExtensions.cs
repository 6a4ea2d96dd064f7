using UnityEngine;

/// <summary>
/// GameObject扩展
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// 获取组件，如果物体上没有，则自动加上在获取
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="gameObj"></param>
    /// <returns></returns>
    public static T SafeGetComponent<T>(this GameObject gameObj) where T : Component
    {
        T _component = gameObj.GetComponent<T>();
        // T is added only when the object has none, so repeated calls return the same component.
        if (_component == null)
        {
            _component = gameObj.AddComponent<T>();
        }
        return _component;
    }
}
