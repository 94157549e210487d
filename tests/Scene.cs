using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Test scenes: a cleared stand-in engine, a fresh save folder, and frames stepped in real time so that downloads from
/// the bundle server arrive.
/// </summary>
public static class Scene
{
    public const float Frame = 1f / 30f;

    public static void Clear()
    {
        Host.Clear();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        PlayFab.PlayFabBackend.Reset();
        NightTools.AssetBundleManagement.AssetBundleManifestSingleton.instance.OdrUrl = BundleServer.Start();
    }

    /// <summary>
    /// The boot scene of the example, run until the main menu lists its chapters.
    /// </summary>
    public static RalraniaGameController Boot()
    {
        Clear();
        var controller = BootScene.Build(BundleServer.Url);
        Assert(Until(() => Host.Screen().Contains("Next: ")), "main menu did not show");
        return controller;
    }

    /// <summary>
    /// Steps frames until the condition holds, or gives up after `seconds` of real time.
    /// </summary>
    public static bool Until(Func<bool> condition, float seconds = 10f)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            Host.Step(Frame);
            Thread.Sleep(2);
        }
        return true;
    }

    public static void Run(float seconds)
    {
        Host.Run(seconds, Frame);
    }

    public static void Tap(string name)
    {
        Assert(Host.Tap(name), "nothing to tap: " + name + "\n" + Host.Screen());
        Host.Step(Frame);
    }

    /// <summary>
    /// What the console shows while `run` runs.
    /// </summary>
    public static string Log(Action run)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            throw new Xunit.Sdk.XunitException(message);
        }
    }
}
