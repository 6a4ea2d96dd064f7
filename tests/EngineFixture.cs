using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine stand-in afresh: an empty scene, the clock at zero.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineHost.Reset();
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>A scene object whose prefab isn't here: it is never woken, so only the parts a test calls run.</summary>
    protected static T Inactive<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>A sprite of its own, on a 1×1 texture, where a scene would hold art.</summary>
    protected static Sprite BlankSprite()
    {
        return Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, 1, 1), Vector2.zero);
    }

    /// <summary>Calls a view's own private method.</summary>
    protected static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
    }
}

/// <summary>Runs a coroutine of the game's code on the frame loop, as a view does.</summary>
public class CoroutineRunner : MonoBehaviour
{
    public static void Run(System.Collections.IEnumerator routine, Func<bool> done)
    {
        new GameObject("Runner").AddComponent<CoroutineRunner>().StartCoroutine(routine);
        Assert.True(EngineHost.RunUntil(done, 600));
    }
}
