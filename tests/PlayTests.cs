/*
 * Drives the Game scene through the Play helper the way a player would: it clicks menu buttons,
 * presses and releases inputs, waits simulated seconds and steps the engine. It then asserts on
 * the level menu, the loaded map, movement, switching characters, pickups, failing, restarting and
 * finishing. Each test owns a fresh data folder through a using Play, and a second Play given the
 * first one's Data reads what the earlier run saved. The walks aim at fixed points in level 1: the
 * start at x -8, the peer at -6, the failing spot at 3.5 and the finish at 8.
 */
using System.IO;
using System.Linq;
using MoreMountains.CorgiEngine;
using SME;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Finds a level button by its id rather than by its list position; First throws if no button
    /// has that id.
    /// </summary>
    static LevelButton Button(int n) => LevelController.Instance.levelButtonsLst.First(b => b.levelId == n);

    [Fact]
    public void LevelMenuShowsNaturalOrderAndLocksWhatIsNotOpen()
    {
        // Only the policy is agreed here and no level is marked as played, which is why buttons 2
        // and 10 are expected to be locked.
        using var p = new Play(before: () => { });
        var folder = SnappyMapEditor.Instance.GetmapDirectoryBuild();
        Directory.CreateDirectory(folder);
        // Level 10 is a copy of level 2 placed in the map folder before the menu opens. The menu
        // must sort it numerically as 1, 2, 10, whereas sorting the names as text would put 10
        // before 2.
        File.Copy(Path.Combine(Application.streamingAssetsPath, "Level 2.xml"), Path.Combine(folder, "Level 10.xml"));
        p.Do("wait 2.5", "click Play Single");
        Assert.Equal(new[] { 1, 2, 10 }, LevelController.Instance.levelButtonsLst.Select(b => b.levelId));
        Assert.Equal("1", Button(1).Text.text);
        Assert.Contains("0", Button(1).ScoreText.text);
        Assert.False(Button(1).isButtonLocked);
        Assert.True(Button(2).isButtonLocked && Button(10).isButtonLocked);
        p.Do("click 2");
        Assert.NotNull(Play.Active("Close Levels")); // a locked button does nothing
        p.Do("click Close Levels");
        Assert.False(PlayerPrefs.HasKey("UnlockAllLevelsUpgrade")); // some were locked

        // Debug mode is switched on between two openings of the menu. The second opening must
        // rebuild the buttons (three children, not six) with none locked, and closing the menu
        // then records UnlockAllLevelsUpgrade.
        LevelController.Instance.isDebugMode = true;
        p.Do("click Play Single");
        Assert.Equal(3, LevelController.Instance.LevelContainer.childCount); // the old buttons are gone
        Assert.DoesNotContain(LevelController.Instance.levelButtonsLst, b => b.isButtonLocked);
        p.Do("click Close Levels");
        Assert.True(PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"));
    }

    [Fact]
    public void PlayingALevelLoadsItPlacesBothCharactersAndCountsTheScoreDown()
    {
        using var p = Play.Level(1);
        // MapRoot has 32 children once level 1 is loaded; the restart test compares against the
        // same number to show the map was rebuilt in full.
        Assert.Equal(32, GameObject.Find("MapRoot").transform.childCount);
        Assert.Equal(new Vector3(-8, -2.9f, 0), Play.Player);
        Assert.Equal(new Vector3(-6, -2.9f, 0), Play.Handler.PeerCorgiMpCntrl.transform.position);
        Assert.Null(GameObject.Find("Levelstart_Fireboy"));
        Assert.Equal("Level 1", GameObject.Find("Level Title").GetComponent<Text>().text);
        Assert.Null(Play.Active("MainMenu"));
        // The score is read after the level has started, so the 4.1 s wait covers two 2 s ticks
        // (score minus 2), with 0.1 s of slack past the second tick.
        int score = Play.Handler.currentScore;
        p.Do("wait 4.1");
        Assert.Equal(score - 2, Play.Handler.currentScore); // one point every 2 s
    }

    [Fact]
    public void HoldingRunsAlongTheFloorAndJumpLiftsOnlyFromTheGround()
    {
        using var p = Play.Level(1);
        var move = Play.Handler.ThisPlayer.GetComponent<PlayerMovementController>();
        var anim = Play.Handler.ThisPlayer.GetComponent<Animator>();
        // Holding Right for 0.5 s must carry the character past -7.5 from its start at -8, while y
        // stays at floor height to two decimals.
        p.Do("press Right", "wait 0.5");
        Assert.True(Play.Player.x > -7.5f);
        Assert.Equal(-2.9f, Play.Player.y, 2);
        Assert.True(anim.GetBool("Running"));
        Assert.False(move.characterFlipableSpriteArr[0].flipX);
        // Here the left move uses the keyboard arrow rather than the on-screen button command, so
        // the keyboard path must also flip the sprite.
        p.Do("release Right", "keydown LeftArrow", "wait 0.5", "keyup LeftArrow");
        Assert.True(move.characterFlipableSpriteArr[0].flipX);
        p.Do("wait 0.2");
        Assert.False(anim.GetBool("Running"));

        // ground and peak start out equal, and each of the 40 steps keeps the highest y seen so
        // far.
        float ground = Play.Player.y, peak = ground;
        p.Do("keydown Space");
        for (int i = 0; i < 40; i++) { Engine.Step(); peak = Mathf.Max(peak, Play.Player.y); }
        p.Do("keyup Space");
        Assert.False(move.canJump); // the climb reached maxJumpHeight
        Assert.True(peak - ground >= move.maxJumpHeight);
        // The upper bound is maxJumpHeight plus the rise still left at maxJumpSpeed under 9.81
        // gravity, v²/(2g), plus 0.2 of slack. For example, a maxJumpSpeed of 5 adds 25/19.62,
        // about 1.27.
        Assert.True(peak - ground <= move.maxJumpHeight + move.maxJumpSpeed * move.maxJumpSpeed / (2 * 9.81f) + 0.2f);
        p.Do("wait 0.4");
        float falling = Play.Player.y;
        // After 0.4 s the character is falling, so pressing Jump must not raise y, which shows
        // that a jump starts only from the ground.
        p.Do("press Jump", "wait 0.1");
        Assert.True(Play.Player.y < falling); // no lift in the air
        p.Do("release Jump", "wait 1.5");
        Assert.Equal(ground, Play.Player.y, 2);

        // two fingers: each release lets go of its own button
        p.Do("press Right", "press Jump", "release Jump", "release Right", "wait 0.5");
        // x is sampled after both releases and again 0.5 s later. Equal values show that the run
        // stopped even though Jump was released before Right.
        float stopped = Play.Player.x;
        p.Do("wait 0.5");
        Assert.Equal(stopped, Play.Player.x, 2);
    }

    [Fact]
    public void SwitchingMakesTheOtherCharacterTheOneYouMove()
    {
        using var p = Play.Level(1);
        // Walking a little first moves the fire character off -8, so the swap can be told apart
        // from a reset.
        p.WalkTo(-7);
        var before = Play.Player;
        p.Do("click Switch Character", "wait 0.1");
        // After the switch, ThisPlayer is the water girl at the peer's old x of -6, and the peer
        // object now stands where the walked character stopped.
        Assert.Equal(CharacterType.WaterGirl, Play.Handler.ThisPlayer.GetComponent<Lanterio_characterType>().thisCharacterType);
        Assert.Equal(-6f, Play.Player.x, 2);
        Assert.Equal(before.x, Play.Handler.PeerCorgiMpCntrl.transform.position.x, 2);
        // The engine's GameManager.Player must be the same CharacterBehavior as the newly
        // controlled character.
        Assert.Same(Play.Handler.ThisPlayer.GetComponent<CharacterBehavior>(), GameManager.Instance.Player);
        p.WalkTo(-4);
        Assert.True(Play.Player.x >= -4);
    }

    [Fact]
    public void OnlyTheMatchingCharacterCollectsADiamond()
    {
        using var p = Play.Level(1);
        int score = Play.Handler.currentScore;
        p.WalkTo(-2.2f).Do("wait 0.3"); // over the red diamond, stopping before the blue one
        // The red diamond adds 100. The range allows up to 2 points lost to the 2 s countdown
        // during the walk.
        score += 100;
        Assert.InRange(Play.Handler.currentScore, score - 2, score);
        Assert.True(p.Logged("playVfx Triggered"));
        var red = GameObject.Find("MapRoot").GetComponentsInChildren<Diamond>().First(d => d._myCharPickerType == CharacterType.FireBoy);
        Assert.Contains("Diamond", red.GetComponent<AudioSource>().Played);
        p.WalkTo(0).Do("wait 0.3"); // through the blue one: it stays
        // Passing the blue diamond adds nothing; the range only widens by one more possible
        // countdown point.
        Assert.InRange(Play.Handler.currentScore, score - 3, score);
        p.Do("wait 3");
        // After 3 s a single Diamond is left under MapRoot: the collected red one is gone and the
        // blue one stays.
        Assert.Single(GameObject.Find("MapRoot").GetComponentsInChildren<Diamond>());
    }

    [Fact]
    public void TheWrongCharacterInThePoolFailsTheLevelRestartReloadsMenuLeaves()
    {
        using var p = Play.Level(1);
        // Reaching x 3.5 fails the fire character. Restart appears and Dead plays at once, while
        // LevelFailed plays only about 1.1 s later.
        p.WalkTo(3.5f).Do("wait 0.2");
        Assert.NotNull(Play.Active("Restart"));
        Assert.Contains("Dead", Play.Handler.GetComponent<AudioSource>().Played);
        p.Do("wait 1.1");
        Assert.Contains("LevelFailed", Play.Handler.GetComponent<AudioSource>().Played);
        p.Do("click Restart", "wait 1.2");
        Assert.Null(Play.Active("Restart"));
        // Restart returns the character to -8 and rebuilds the map to the same 32 children.
        Assert.Equal(-8f, Play.Player.x, 2);
        Assert.Equal(32, GameObject.Find("MapRoot").transform.childCount);
        // Restart Menu leaves the level entirely, so the main menu's Play Single is back and
        // MapRoot no longer exists.
        p.WalkTo(3.5f).Do("wait 0.2", "click Restart Menu");
        Assert.NotNull(Play.Active("Play Single"));
        Assert.Null(GameObject.Find("MapRoot"));
    }

    [Fact]
    public void BothGatesOpenFinishTheLevelSaveItAndContinueToTheNext()
    {
        using var p = Play.Level(1);
        // Fire walks to 0.5, control switches to water, and water walks to 8. With both gates open
        // this shows Continue, while Complete Menu stays hidden because a next level exists.
        p.WalkTo(0.5f).Do("wait 0.2", "click Switch Character", "wait 0.2").WalkTo(8).Do("wait 0.3");
        Assert.NotNull(Play.Active("Continue"));
        Assert.Null(Play.Active("Complete Menu"));
        // UserGameData[0] is level 1's record, and the Level Score text must show exactly its
        // saved score.
        var saved = Play.Handler.UserGameData[0];
        Assert.True(saved.isCompleted);
        Assert.True(saved.score > 200); // diamond + finish, less time
        Assert.Equal(saved.score.ToString(), GameObject.Find("Level Score").GetComponent<Text>().text);
        // About 3.2 s after Continue, level 2 is loaded and currentLevel reads 2.
        p.Do("click Continue", "wait 3.2");
        Assert.Equal("Level 2", GameObject.Find("Level Title").GetComponent<Text>().text);
        Assert.Equal(2, Play.Handler.currentLevel);

        // levels 10 and 11 (copies of level 1) follow level 2 in the menu: Continue goes from 10 to 11
        using var next = new Play(data: p.Data, before: () => PlayerPrefs.SetInt("Level 10.xml", 1));
        // The copies go into the folder the earlier run used, and only level 10 is marked as
        // played, so 10 is the one open level among the new files.
        foreach (var n in new[] { 10, 11 }) File.Copy(Path.Combine(Application.streamingAssetsPath, "Level 1.xml"), Path.Combine(SnappyMapEditor.Instance.GetmapDirectoryBuild(), "Level " + n + ".xml"));
        next.Do("wait 2.5");
        // The new launch reloads level 1's saved completion and score from the shared folder.
        Assert.True(Play.Handler.UserGameData[0].isCompleted);
        Assert.Equal(saved.score, Play.Handler.UserGameData[0].score);
        next.Do("click Play Single", "click 10", "wait 0.2").WalkTo(0.5f).Do("wait 0.2", "click Switch Character", "wait 0.2").WalkTo(8).Do("wait 0.3");
        // Finishing 10 shows Continue rather than Complete Menu because 11 follows it; finishing
        // 11, the last level in the menu, shows Complete Menu.
        Assert.Null(Play.Active("Complete Menu"));
        next.Do("click Continue", "wait 3.2");
        Assert.Equal("Level 11", GameObject.Find("Level Title").GetComponent<Text>().text);
        next.Do("wait 0.2").WalkTo(0.5f).Do("wait 0.2", "click Switch Character", "wait 0.2").WalkTo(8).Do("wait 0.3");
        Assert.NotNull(Play.Active("Complete Menu")); // the last level
    }
}

public class MenuTests
{
    [Fact]
    public void SkinButtonSwitchesBothSkinsSavesItAndPaidOnesAreCoveredUntilBought()
    {
        using var p = new Play();
        p.Do("wait 2.5");
        // The button of the skin in use is hidden, so Skin Fire Water is absent at the start.
        // Clicking the unpaid Retro skin leaves the selection unchanged, and Show reports that
        // skin as covered by its shop button.
        Assert.Null(Play.Active("Skin Fire Water")); // the skin in use
        p.Do("click Skin Retro");
        Assert.Equal(SkinType.fireBoyWaterGirl, CharacterSkinManager.instance.currentSelectedSkinType);
        Assert.Contains("covered by Shop SkinRetroUpgrade", Host.Show());

        UnityEngine.Purchasing.Store.Paid = true; // bought as the player buys it, then chosen
        // Each purchase opens a thank-you popup, which must be closed (with 0.4 s for each fade)
        // before the skin button under it can be clicked.
        p.Do("click Shop SkinEarthAirUpgrade", "wait 0.4", "click Close Popup", "wait 0.4", "click Skin Earth Air", "wait 0.1");
        Assert.Equal(SkinType.earthBoyAirGirl, CharacterSkinManager.instance.currentSelectedSkinType);
        Assert.NotNull(Play.Active("Skin Fire Water"));
        p.Do("click Skin Fire Water", "wait 0.1");
        Assert.Equal(SkinType.fireBoyWaterGirl, CharacterSkinManager.instance.currentSelectedSkinType);
        Assert.Null(Play.Active("Skin Fire Water"));

        p.Do("click Shop SkinDarkLightUpgrade", "wait 0.4", "click Close Popup", "wait 0.4", "click Skin Light Dark", "wait 0.1");
        // A fresh launch on the same data starts level 1 to show that the Light Dark choice was
        // saved and applied. Index 2 in both skin arrays gives the boy's animator and light colour
        // and the girl's head colour.
        using var next = new Play(data: p.Data);
        next.Do("wait 2.5", "click Play Single", "click 1", "wait 0.2");
        Assert.Equal(SkinType.lightBoyDarknessGirl, CharacterSkinManager.instance.currentSelectedSkinType);
        var light = CharacterSkinManager.instance.boySkinDataArray[2];
        Assert.Same(light.charRootAnimator, Play.Handler.ThisPlayer.GetComponent<Animator>().runtimeAnimatorController);
        Assert.Equal(light.characterMainColor.r, Play.Handler.ThisPlayer.transform.Find("Light").GetComponent<SpriteRenderer>().color.r);
        var dark = CharacterSkinManager.instance.girlSkinDataArray[2].characterMainColor;
        Assert.Equal(dark.g, Play.Handler.PeerCorgiMpCntrl.transform.Find("Head").GetComponent<SpriteRenderer>().color.g);
    }

    [Fact]
    public void PopupFadesInWithItsTextsAndCloseFadesItOut()
    {
        using var p = new Play();
        p.Do("wait 2.5");
        GlobalPopup.SimplePopupInstance("Hello", "A message");
        p.Do("wait 0.4");
        var cg = GameObject.Find("Popup").GetComponent<CanvasGroup>();
        // Alpha 1 after 0.4 s shows that the fade-in finishes within that time.
        Assert.Equal(1f, cg.alpha);
        Assert.Equal("A message", GameObject.Find("Popup Description").GetComponent<Text>().text);
        p.Do("click Close Popup", "wait 0.4");
        Assert.Equal(0f, cg.alpha);
        // With alpha 0 and blocksRaycasts false, the hidden popup no longer takes clicks meant for
        // the menu below, which Play Single being active confirms.
        Assert.False(cg.blocksRaycasts);
        Assert.NotNull(Play.Active("Play Single"));
    }

    [Fact]
    public void EscapeQuitsAndTheBundleIdIsChecked()
    {
        using var p = new Play();
        p.Do("wait 0.1");
        // The default identifier fails the check, and the logged warning names the id that was
        // expected.
        Assert.True(p.Logged("Bundle Identifier for IOS is wrong"));
        p.Do("key Escape");
        Assert.True(Engine.QuitWasRequested);

        string warning = p.Host.Lines.First(l => l.Contains("It should be :"));
        string expected = warning.Substring(warning.IndexOf("be :") + 4).Trim().Split(' ')[0]; // the id the game asks for
        // The second launch sets Application.identifier to that id before starting, so the same
        // check then logs success.
        using var right = new Play(before: () => Application.identifier = expected);
        right.Do("wait 0.1");
        Assert.True(right.Logged("Bundle Identifier is all good"));
    }
}
