/*
 * Keeps one MonoBehaviour of type T for the game. Instance finds a copy in the scene or creates a
 * new GameObject for it. Awake registers the first copy to wake, destroys the GameObjects of later
 * duplicates, and marks the root of the survivor's hierarchy to persist across scene loads.
 * OnDestroy clears the static field so that a later access can create a fresh instance.
 */
using UnityEngine;

/// <summary>
/// 单例mono基类（如果希望在场景切换后存在）
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonBehaviour<T> : MonoBehaviour
    where T : SingletonBehaviour<T>
{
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
                s_Instance = FindObjectOfType<T>();
                if (s_Instance == null)
                {
                    // AddComponent runs Awake at once, which registers this same component through
                    // InitInstance before the assignment sets it again.
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// 获取单例对象
    /// </summary>
    protected static T AttachInstance(GameObject go)
    {
        if (s_Instance == null)
        {
            T inScene = FindObjectOfType<T>();
            if (inScene != null)
            {
                if (inScene.gameObject == go.gameObject)
                {
                    return s_Instance = inScene;
                }
                else
                {
                    // Only the component found elsewhere is removed, not its GameObject, before T
                    // is added to go.
                    Destroy(inScene);
                }
            }
            s_Instance = go.AddComponent<T>();
        }
        return s_Instance;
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
    /// 是否已经创建实例
    /// </summary>
    /// <returns></returns>
    protected bool InitInstance()
    {
        if (s_Instance != null && s_Instance != this)
        {
            return false;
        }
        else if (s_Instance == null)
        {
            s_Instance = this as T;
        }
        return true;
    }
    protected virtual void Awake()
    {
        if (!InitInstance())
        {
            Destroy(gameObject);
        }
        else
        {
            // DontDestroyOnLoad applies to root objects, so the top ancestor is marked and the
            // whole hierarchy is kept along with it.
            if (transform.parent != null)
            {
                Transform next = transform.parent;
                while (next.parent != null)
                {
                    next = next.parent;
                }
                DontDestroyOnLoad(next.gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }

            OnAwake();
        }
    }

    protected virtual void OnAwake()
    {

    }

    protected virtual void OnDestroy()
    {
        // This guard keeps a destroyed duplicate from clearing the registered instance.
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }

}
