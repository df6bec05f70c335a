using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts on an empty engine with empty PlayerPrefs, frames stepped by Time.captureFramerate,
// and fails when a script threw during it.
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
        CytarenSdk.IsAdInitDone = false;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    // Opens the menu scene as the host does, and lets its first frame run.
    protected static void StartGame()
    {
        Scenes.Register();
        Engine.LoadScene("SelectLevel");
        Engine.Step();
    }

    // Types each command into the host in a frame, as the host does, then lets the seconds a wait asks for pass.
    protected static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            float wait = 0;
            Engine.BeforeUpdate = () =>
            {
                Engine.BeforeUpdate = null;
                wait = Program.Run(command);
            };
            Engine.Step();
            Engine.Step((int)Math.Round(wait * Time.captureFramerate));
        }
    }

    // From the menu into level index `level` (0 based), past the loading and tap-to-start screens.
    protected static void StartLevel(int level)
    {
        SaveController.SetLevelMode();
        SaveController.SaveSelectedLevel(level);
        StartGame();
        VersionController.LoadVersionScene();
        Play("wait 2.2", "click Tap");
    }

    protected static GameObject Find(string name)
    {
        return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    protected static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    protected static bool Printed(string line)
    {
        return Engine.Printed.Contains(line);
    }
}
