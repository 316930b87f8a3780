using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, as the scripts' singletons and SaveData are: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh scene as the player builds it, on a temporary copy of src/4.Etc, a
/// temporary PlayerPrefs file and saved-game folder, SaveData at its start values and an unpaid
/// store. What the game prints is kept in Output.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "match3wave-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        string src = Path.Combine(Root(), "src");
        Directory.CreateDirectory(Path.Combine(dir, "4.Etc"));
        foreach (string f in Directory.GetFiles(Path.Combine(src, "4.Etc")))
        {
            File.Copy(f, Path.Combine(dir, "4.Etc", Path.GetFileName(f)));
        }
        SaveData.bestLevel = 1;
        SaveData.gold = 100;
        SaveData.minGoldChance = 1;
        SaveData.maxGoldChance = 100;
        SaveData.resetLevel = 1;
        SaveData.hintLevel = 1;
        SaveData.resetRemain = 20;
        SaveData.hintRemain = 20;
        SaveData.dayViewCount = 0;
        SaveData.dayBefore = 0;
        SaveData.resetAd = true;
        SaveData.hintAd = true;
        SaveData.bannerAd = true;
        StandInStore.paying = false;
        StandInStore.prices.Clear();
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dir, true);
    }

    static string Root()
    {
        string d = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(d, "Game.csproj")))
        {
            d = Path.GetDirectoryName(d);
        }
        return d;
    }

    protected string Output { get { return output.ToString(); } }

    protected void Start(bool editor = false)
    {
        Host.Build(editor, dir, Path.Combine(dir, "prefs.json"), Path.Combine(dir, "saves"));
    }

    /// <summary>A start with saved progress, as a later launch of the game finds it.</summary>
    protected void StartAt(int bestLevel)
    {
        SaveData.bestLevel = bestLevel;
        PlayerPrefs.UseFile(Path.Combine(dir, "prefs.json"));
        PlayerPrefs.SetString("SDC", LitJson.JsonMapper.ToJson(new SaveData()));
        Start();
    }

    protected static void Run(string line)
    {
        Host.Execute(line, TextWriter.Null);
    }

    protected static GameObject At(string path)
    {
        return Host.Lookup(path);
    }

    protected static string TextAt(string path)
    {
        return At(path).GetComponent<Text>().text;
    }

    protected static string Board()
    {
        return string.Join("\n", Host.Board());
    }
}
