using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts on an empty engine with empty PlayerPrefs, frames stepped by Time.captureFramerate,
// and fails when a script threw during it.
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }
}
