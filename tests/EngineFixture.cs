using System;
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
