using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start. Unity is the host of these scripts and is not here, so this program plays the host's part: it builds the
/// boot scene, runs frames in real time, prints the screen whenever it changes and reads commands from standard input:
/// `tap N` or `tap NAME`, `back`, `wait SECONDS`. End of input or Application.Quit ends it.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 30f;
    static string _lastScreen;

    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <bundle server URL>");
            return 2;
        }
        BootScene.Build(args[0]);
        RunFor(2f);
        string command;
        while (!Host.quitRequested && (command = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + command);
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            if (parts[0] == "tap" && parts.Length == 2)
            {
                if (!Host.Tap(parts[1]))
                {
                    Console.WriteLine("nothing to tap: " + parts[1]);
                }
            }
            else if (parts[0] == "back")
            {
                Host.Back();
            }
            else if (parts[0] == "wait" && parts.Length == 2)
            {
                RunFor(float.Parse(parts[1], CultureInfo.InvariantCulture));
                continue;
            }
            else if (parts[0].Length > 0)
            {
                Console.WriteLine("commands: tap N | tap NAME | back | wait SECONDS");
            }
            RunFor(1f);
        }
        return 0;
    }

    static void RunFor(float seconds)
    {
        for (float t = 0; t < seconds && !Host.quitRequested; t += FrameTime)
        {
            Thread.Sleep((int)(FrameTime * 1000));
            Host.Step(FrameTime);
            var screen = Host.Screen();
            if (screen != _lastScreen)
            {
                _lastScreen = screen;
                Console.WriteLine("---- screen ----");
                Console.Write(screen);
                Console.WriteLine("----------------");
            }
        }
    }
}
