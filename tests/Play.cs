using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The example host on a real scene, in a fresh data folder: what a player types.</summary>
public sealed class Play : IDisposable
{
    public readonly Host Host;
    public readonly string Data;

    public Play(string scene = "Game", string data = null, bool agreed = true, Action before = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Data;
        Host = new Host();
        MoreAppsWindowsStartupLoader.gameRunCountLocal = 0; // a fresh start of the app
        Engine.ThrowOnException = true;
        if (agreed) { PlayerPrefs.SetInt("PolicyAgreed", 1); PlayerPrefs.Save(); }
        before?.Invoke();
        Host.Start(scene);
    }

    public Play Do(params string[] lines) { foreach (var l in lines) Host.Do(l); return this; }

    /// <summary>The Game scene once its levels are ready, with level N started in single-player.</summary>
    /// <summary>Level N counts as played before, so its button is open.</summary>
    public static Play Level(int n, string data = null) =>
        new Play(data: data, before: () => PlayerPrefs.SetInt("Level " + n + ".xml", 1)).Do("wait 2.5", "click Play Single", "click " + n, "wait 0.2");

    /// <summary>Moves the mouse over a world point, as the main camera shows it.</summary>
    public static string Mouse(float x, float y, float z = 0)
    {
        var s = Camera.main.WorldToScreenPoint(new Vector3(x, y, z));
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y);
    }
    /// <summary>A left click on a world point.</summary>
    public Play Tap(float x, float y, float z = 0) => Do(Mouse(x, y, z), "mousedown 0", "mouseup 0");

    public string Show() => Host.Show();
    public bool Logged(string part) => Host.Lines.Any(l => l.Contains(part));
    public static MultiplayerHandler Handler => MultiplayerHandler.instance;
    public static Vector3 Player => Handler.ThisPlayer.transform.position;
    public static GameObject Active(string name) => Host.FindOrNull(name);

    /// <summary>Sets the character down at a point, at rest (where a test's walk begins).</summary>
    public static void Put(Vector3 at)
    {
        Handler.ThisPlayer.transform.position = at;
        Handler.ThisPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>Walks the character (hold right or left) until its x passes the mark.</summary>
    public Play WalkTo(float x)
    {
        string button = x > Player.x ? "Right" : "Left";
        Do("press " + button);
        for (int i = 0; i < 1000 && (button == "Right" ? Player.x < x : Player.x > x); i++) Engine.Step();
        return Do("release " + button);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
