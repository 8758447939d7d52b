/*
 * Covers startup: the splash scene, the privacy popup, copying levels and writing the progress
 * file on first run, and merging progress when level files change. Runs that share a data folder
 * stand for later launches of the app, so each second Play reads what the first one wrote.
 */
using System.IO;
using System.Linq;
using SME;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashKeepsTheScreenAwakeForgetsTheBestRegionOncePerVersionAndOpensGame()
    {
        // A best-region value is stored before start. On the first run of this version the splash
        // clears it within 0.1 s, and the screen is set never to sleep.
        using var p = new Play("Splash", before: () => PlayerPrefs.SetInt(ServerSettings.KeyBestRegion, 3));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        p.Do("wait 0.1");
        Assert.False(PlayerPrefs.HasKey(ServerSettings.KeyBestRegion));
        // At 2.9 s the splash is still the active scene; by 3.1 s Game has loaded.
        p.Do("wait 2.8");
        Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        p.Do("wait 0.2");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(p.Logged("host: load scene Game"));

        // The second launch on the same data stores the value again and it survives, so it is
        // cleared only once per version.
        using var again = new Play("Splash", p.Data, before: () => PlayerPrefs.SetInt(ServerSettings.KeyBestRegion, 3));
        again.Do("wait 0.1");
        Assert.True(PlayerPrefs.HasKey(ServerSettings.KeyBestRegion)); // same version: kept
    }

    [Fact]
    public void PrivacyPopupAfterThreeSecondsAgreeIsRememberedDeclineQuits()
    {
        using var p = new Play(agreed: false);
        p.Do("wait 2.9");
        Assert.Null(Play.Active("Agree"));
        // Agree is clicked at 3.1 s and the popup is gone afterwards. A later launch on the same
        // data does not show it at 3.2 s.
        p.Do("wait 0.2", "click Agree");
        Assert.Null(Play.Active("Agree"));
        using var next = new Play(data: p.Data, agreed: false);
        next.Do("wait 3.2");
        Assert.Null(Play.Active("Agree"));

        using var other = new Play(agreed: false);
        // Decline quits only after a delay: the quit has not happened 1.9 s after the click, but
        // it has by 2.1 s.
        other.Do("wait 3.2", "click Decline", "wait 1.9");
        Assert.False(Engine.QuitWasRequested);
        other.Do("wait 0.2");
        Assert.True(Engine.QuitWasRequested);
    }

    [Fact]
    public void FirstStartCopiesTheLevelsListsThemAndFindsTheFirstUnfinished()
    {
        using var p = new Play();
        p.Do("wait 2.5");
        var folder = SnappyMapEditor.Instance.GetmapDirectoryBuild();
        // The first run copies the level files into the map folder, lists them in order in
        // UserGameData, writes user.data and sets playerLastLevel to 0, the first unfinished
        // level.
        Assert.True(File.Exists(Path.Combine(folder, "Level 1.xml")));
        Assert.Equal(new[] { "Level 1.xml", "Level 2.xml" }, Play.Handler.UserGameData.Select(d => d.levelName));
        Assert.True(File.Exists(Path.Combine(p.Data, "user.data")));
        Assert.Equal(0, Play.Handler.playerLastLevel);

        // Overwriting user.data with text that is not a save makes the next launch rebuild
        // progress with the same two levels.
        File.WriteAllText(Path.Combine(p.Data, "user.data"), "not a save");
        using var corrupt = new Play(data: p.Data);
        corrupt.Do("wait 2.5", "click Play Single");
        Assert.NotNull(Play.Active("Close Levels")); // past the update screen, progress afresh
        Assert.Equal(new[] { "Level 1.xml", "Level 2.xml" }, Play.Handler.UserGameData.Select(d => d.levelName));
    }

    [Fact]
    public void OnAndroidTheLevelsComeThroughStreamingAssetsAndUserDataIsMerged()
    {
        // The platform is set to Android before start, so the level copy goes through the
        // streaming-assets path.
        using var p = new Play(before: () => Application.platform = RuntimePlatform.Android);
        p.Do("wait 2.5");
        var folder = SnappyMapEditor.Instance.GetmapDirectoryBuild();
        Assert.True(File.Exists(Path.Combine(folder, "Level 2.xml")));
        p.Do("click Play Single", "click 1", "wait 0.2").WalkTo(0.5f).Do("wait 0.2", "click Switch Character", "wait 0.2").WalkTo(8).Do("wait 0.3"); // level 1 finished and saved
        // a new level file appears: user.data keeps the old progress and gains the new level
        File.Copy(Path.Combine(folder, "Level 2.xml"), Path.Combine(folder, "Level 10.xml"));
        using var next = new Play(data: p.Data);
        next.Do("wait 2.5");
        // Level 10 is appended after the existing entries. Level 1 stays completed, so
        // playerLastLevel becomes 1, the first unfinished level.
        Assert.Equal(new[] { "Level 1.xml", "Level 2.xml", "Level 10.xml" }, Play.Handler.UserGameData.Select(d => d.levelName));
        Assert.True(Play.Handler.UserGameData[0].isCompleted);
        Assert.Equal(1, Play.Handler.playerLastLevel);
        // a level replaced by another: as many levels as before
        File.Move(Path.Combine(folder, "Level 10.xml"), Path.Combine(folder, "Level 11.xml"));
        using var replaced = new Play(data: next.Data);
        replaced.Do("wait 2.5");
        // Renaming 10 to 11 replaces that entry and keeps three levels instead of adding a fourth.
        Assert.Equal(new[] { "Level 1.xml", "Level 2.xml", "Level 11.xml" }, Play.Handler.UserGameData.Select(d => d.levelName));
        Assert.True(Play.Handler.UserGameData[0].isCompleted);
    }
}
