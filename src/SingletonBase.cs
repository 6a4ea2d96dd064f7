using UnityEngine;

/// <summary>
/// 非MonoBehaviour单例基类（使用这个单例类，请不要在基类调用awake,或者将awake方法由私有改为公有并调用）
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonBase<T> where T : class, new()
{
    /// <summary>
    /// 单例对象
    /// </summary>
    protected static T s_Instance;

    /// <summary>
    /// 获取单例对象
    /// </summary>
    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new T();
            }

            return s_Instance;
        }
    }

    /// <summary>
    /// 是否已经存在实例
    /// </summary>
    public static bool ExistInstance
    {
        get
        {
            return s_Instance != null;
        }
    }

    /// <summary>
    /// 在构造函数后初始化的动作
    /// </summary>
    protected virtual void OnInit()
    {

    }

    /// <summary>
    /// OnInit runs inside the base constructor, before the derived constructor body and before
    /// s_Instance is set, so reading Instance there recurses without end.
    /// </summary>
    protected SingletonBase()
    {
        OnInit();
    }
}
