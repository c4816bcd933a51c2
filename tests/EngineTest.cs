using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: a fresh engine before, and no script exception left unseen after.</summary>
public abstract class EngineTest : IDisposable
{
    protected bool ExpectExceptions;

    protected EngineTest() => Engine.Reset();

    public virtual void Dispose()
    {
        var errors = Debug.Logs.Where(l => l.type == LogType.Exception).Select(l => l.message).ToList();
        Engine.Reset();
        if (!ExpectExceptions) Assert.Empty(errors);
    }

    /// <summary>A new object, inactive until the host has set its inspector values, as a scene loads it.</summary>
    protected static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }
}
