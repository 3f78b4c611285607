using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as the player does: scene 0 loaded by the start's own builder and its first
/// frame run, with the mouse and keyboard at rest. The log is kept to read.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Log);
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse ScrollWheel" }) Input.SetAxis(axis, 0);
        Input.ReleaseMouse(0);
        Input.ReleaseMouse(1);
        Time.timeScale = 1;
        Scene0.Load();
    }

    protected static GameManager Game { get { return GameManager.Inst; } }
    protected static Monster[] Spawned { get { return Engine.Scene<Monster>().ToArray(); } }

    protected static MonsterManager Monsters
    {
        get { return (MonsterManager)typeof(GameManager).GetField("monsterManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
    }

    protected static GameObject Find(string name) { return Player.Find(name); }
    /// <summary>Clicks, then runs the frame that shows what the click did.</summary>
    protected static void Click(string name)
    {
        Player.Click(Find(name));
        Engine.Frame();
    }
    protected static void Wait(float seconds) { Player.Wait(seconds); }
    protected static string TextOf(string name) { return Find(name).GetComponent<Text>().text; }

    protected static void WaitFor(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; !done(); t += Engine.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame();
        }
    }

    protected static void WaitForPhase(WavePhase phase)
    {
        WaitFor(() => Game.CurrentWavePhase == phase);
    }

    /// <summary>Closes the tutorial and waits for the first build phase.</summary>
    protected static void Begin()
    {
        Click("Continue");
        WaitForPhase(WavePhase.BUILD);
    }

    protected static void Buy(string slot, string weapon)
    {
        Click(slot);
        Click(weapon);
        Click("Purchase");
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }
}
