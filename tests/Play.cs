using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// engine state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start as a test drives it: a fresh boot of scene 0, typed commands, the scene's objects.
public static class Play
{
    public static string Boot()
    {
        string dir = Path.Combine(Path.GetTempPath(), "snake-road-test-" + Guid.NewGuid().ToString("N"));
        Host.Boot(dir);
        return dir;
    }

    public static string Run(params string[] commands)
    {
        string shown = string.Join("\n", commands.Select(Host.Run));
        Assert.DoesNotContain("error:", shown);
        return shown;
    }

    public static T Get<T>(int index = 0) where T : Component
    {
        return (T)Host.Find(typeof(T).Name + "#" + index);
    }
}
