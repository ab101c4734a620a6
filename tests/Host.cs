using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

// The engine stand-in is one shared world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    public static void Frames(float seconds)
    {
        for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Engine.Frame(0.02f);
    }

    public static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>Seeds Random so that its next draws satisfy draw.</summary>
    public static void SeedSo(Func<bool> draw)
    {
        int seed = 0;
        do Random.InitState(++seed); while (!draw());
        Random.InitState(seed);
    }

    public static List<CarInfo> ActiveCars => ExampleScene.Spawner.AllCars.Where(c => c.GO.activeSelf).ToList();

    public static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");
}
