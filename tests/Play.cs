using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads Scene01 as the start does, with PlayerPrefs in a file of the tests' own.</summary>
static class Play
{
    public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "bird-tests-playerprefs.txt");

    public static Scene01 Start(params (string key, int value)[] saved)
    {
        File.Delete(Prefs);
        PlayerPrefs.FilePath = Prefs;
        foreach (var (key, value) in saved)
            PlayerPrefs.SetInt(key, value);
        Time.timeScale = 1;
        UnityEngine.Random.InitState(7);
        Scene01.Register();
        return Reload();
    }

    /// <summary>Loads Scene01 again, keeping PlayerPrefs, and runs its first frame.</summary>
    public static Scene01 Reload()
    {
        SceneManager.LoadScene("Scene01");
        Engine.Step();
        return Scene01.Current;
    }

    /// <summary>Runs typed commands and returns what they printed.</summary>
    public static string Do(params string[] lines)
    {
        return Output(() => { foreach (var line in lines) Commands.Run(line); });
    }

    public static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    public static void Until(Func<bool> condition, float seconds)
    {
        for (int frames = (int)(seconds * 60); !condition(); frames--)
        {
            Assert.True(frames > 0, "timed out");
            Engine.Step();
        }
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.First(go => go.name == name);
    }

    public static int Active(string name)
    {
        return Engine.Objects.Count(go => go.name == name && go.activeInHierarchy);
    }

    /// <summary>Waits for Santa to drop a present (or an item of the type), then puts it where the bird is.</summary>
    public static Collectable DropOnBird(Scene01 s, CollectableType? type = null)
    {
        Collectable dropped = null;
        Action<Collectable> spawned = c => { if (type == null ? c.Type != CollectableType.Coal : c.Type == type) dropped = c; };
        s.DropSpawner.ItemSpawned += spawned;
        Until(() => dropped != null, 12);
        s.DropSpawner.ItemSpawned -= spawned;
        dropped.transform.position = s.Player.transform.position;
        Engine.Step();
        return dropped;
    }
}
