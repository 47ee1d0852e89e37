using System;
using System.Collections.Generic;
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
        // a new directory per boot, so no test shares one with another
        string dir = Path.Combine(Path.GetTempPath(), "snake-road-test-" + Guid.NewGuid().ToString("N"));
        Host.Boot(dir);
        return dir;
    }

    public static string Run(params string[] commands)
    {
        // all output is checked together: an "error:" from any command fails the test
        string shown = string.Join("\n", commands.Select(Host.Run));
        Assert.DoesNotContain("error:", shown);
        return shown;
    }

    // the pointer pressed and moved through x,y pairs, one frame a point; Drag releases it
    public static void Press(params float[] xy)
    {
        List<string> c = new List<string>();
        for (int i = 0; i < xy.Length; i += 2)
        {
            c.Add("mouse " + xy[i] + " " + xy[i + 1]);
            // press only once, after the first move, so the pointer goes down at the first point
            if (i == 0)
                c.Add("press");
            c.Add("frames 1");
        }
        Run(c.ToArray());
    }

    public static void Drag(params float[] xy)
    {
        Press(xy);
        Run("release", "frames 1");
    }

    public static T Get<T>(int index = 0) where T : Component
    {
        return (T)Host.Find(typeof(T).Name + "#" + index);
    }
}
