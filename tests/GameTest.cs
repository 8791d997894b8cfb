using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its world in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world with the example's scenes registered, as the start joins
/// them, and PlayerPrefs kept in memory.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Host.SystemLanguage = SystemLanguage.English;
        Scenes.Register();
    }

    public void Dispose()
    {
        Host.Reset();
    }

    /// <summary>Boots scene 1 and waits until the first start reaches PreHome.</summary>
    protected static GameManager Boot()
    {
        Scenes.Boot();
        Host.Step(2f);
        return GameManager.Instance;
    }

    /// <summary>Boots, then enters the level as the map's Play does; returns the player.</summary>
    protected static GameObject Level(string name)
    {
        Boot();
        return Scenes.EnterLevel(name);
    }

    protected static void Swipe(string direction)
    {
        Program.Swipe(direction);
    }

    /// <summary>Game code that threw during a callback is recorded by the host, as Unity logs it.</summary>
    protected static void NoErrors()
    {
        Assert.Empty(Host.Errors);
    }
}
