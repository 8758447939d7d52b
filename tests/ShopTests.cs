/*
 * Checks purchases, ads, the volume slider, the more-apps list and two helpers through the Play
 * harness, reading back the store, ad and Java objects the tests inspect. A purchase goes through
 * Store: without Paid it is requested but grants nothing, and with Paid it shows a thank-you popup
 * and saves a PlayerPrefs flag named after the product, which later launches read. The ad tests
 * count loads and shows on the Example object and in Advertisement.Shown.
 */
using System.Linq;
using ByteDance.Union;
using SME;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Velnotia.MoreAppsPage;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Reads the text of a named UI object; the call throws if no object has that name.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// This is the interstitial ad object whose LoadCount and ShowCount the ad test reads.
    /// </summary>
    static Example Pangle => Object.FindObjectOfType<Example>();

    [Fact]
    public void APurchaseFailsAsUnpaidAndUnlocksNothing()
    {
        using var p = new Play();
        p.Do("wait 2.5", "click Shop SkinRetroUpgrade", "buy NoAdsUpgrade", "buy UnlockAllLevelsUpgrade");
        // All three product ids reach the store in the order they were bought, even though none is
        // paid.
        Assert.Equal(new[] { "SkinRetroUpgrade", "NoAdsUpgrade", "UnlockAllLevelsUpgrade" }, Store.Requests);
        Assert.False(PlayerPrefs.HasKey("SkinRetroUpgrade") || PlayerPrefs.HasKey("NoAdsUpgrade") || PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"));
        Assert.Contains("covered by Shop SkinRetroUpgrade", Host.Show());
        // The banner stays because NoAdsUpgrade was never granted.
        Assert.NotNull(GameObject.Find("Banner"));
    }

    [Fact]
    public void APaidPurchaseThanksOnceSavesTheFlagAndUncoversWhatItSells()
    {
        using var p = new Play();
        Store.Paid = true;
        p.Do("wait 2.5", "click Shop SkinRetroUpgrade", "wait 0.4");
        Assert.Equal("Thank you for your purchase", Text("Popup Title"));
        Assert.Equal(1, PlayerPrefs.GetInt("SkinRetroUpgrade"));
        // The repeat purchase comes after the first popup has closed, so any alpha above 0
        // afterwards would mean a new popup opened.
        p.Do("click Close Popup", "wait 0.4", "buy SkinRetroUpgrade", "wait 0.4");
        Assert.Equal(0f, GameObject.Find("Popup").GetComponent<CanvasGroup>().alpha); // no second popup
        p.Do("click Skin Retro", "wait 0.1");
        Assert.Equal(SkinType.retro_fireBoyWaterGirl, CharacterSkinManager.instance.currentSelectedSkinType);

        p.Do("buy UnlockAllLevelsUpgrade", "click Close Popup", "wait 0.4", "click Play Single");
        Assert.DoesNotContain(LevelController.Instance.levelButtonsLst, b => b.isButtonLocked);
        p.Do("click Close Levels", "buy NoAdsUpgrade");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAdsUpgrade"));
        using var next = new Play(data: p.Data);
        next.Do("wait 0.1");
        Assert.Null(GameObject.Find("Banner")); // no-ads owned: gone at once
    }

    [Fact]
    public void TheBannerFollowsLevelStarts()
    {
        using var p = Play.Level(1);
        Assert.True(p.Logged("banner . game level loaded"));
    }

    [Fact]
    public void TheRewardedVideoUnlocksTheFirstLockedLevelAndMovesOn()
    {
        using var p = new Play();
        var folder = SnappyMapEditor.Instance.GetmapDirectoryBuild();
        System.IO.Directory.CreateDirectory(folder);
        // A third level is added so that, once level 2 is unlocked, the reward button moves on to
        // level 3's button.
        System.IO.File.Copy(System.IO.Path.Combine(Application.streamingAssetsPath, "Level 2.xml"), System.IO.Path.Combine(folder, "Level 3.xml"));
        p.Do("wait 2.5", "click Play Single");
        var buttons = LevelController.Instance.levelButtonsLst;
        // Index 1 is level 2, the first locked level, so its reward button is the one shown.
        Assert.Equal(1f, buttons[1].RewardUnlockButtonCG.alpha);
        // Only the first video is skipped: level 2 stays locked after it, and the second click's
        // video unlocks it.
        Advertisement.NextResult = ShowResult.Skipped;
        p.Do("click RewardUnlock");
        Assert.True(buttons[1].isButtonLocked);
        p.Do("click RewardUnlock");
        Assert.False(buttons[1].isButtonLocked);
        Assert.Equal(0f, buttons[1].RewardUnlockButtonCG.alpha);
        Assert.Equal(1f, buttons[2].RewardUnlockButtonCG.alpha);
        p.Do("click RewardUnlock");
        Assert.Null(Play.Active("RewardUnlock")); // no locked level left: no reward button
        // The third click unlocks level 3, leaving no locked level. Every click showed a rewarded
        // video, whether it was skipped or not.
        Assert.Equal(new[] { "rewardedVideo", "rewardedVideo", "rewardedVideo" }, Advertisement.Shown);
    }

    [Fact]
    public void InterstitialsLoadAtLevelStartAndShowAtTheirThresholds()
    {
        using var p = Play.Level(1);
        // One interstitial is loaded when level 1 starts.
        Assert.Equal(1, Pangle.LoadCount);
        p.WalkTo(3.5f).Do("wait 0.2"); // a loss: not yet
        Assert.Equal(0, Pangle.ShowCount);
        p.Do("click Restart", "wait 1.2").WalkTo(3.5f).Do("wait 0.2"); // the second loss
        // The first interstitial appears on the second loss; the first loss showed none.
        Assert.Equal(1, Pangle.ShowCount);
        p.Do("click Restart", "wait 1.2"); // the second restart: no ad ready, one is loaded
        Assert.Equal(1, Pangle.ShowCount);
        p.WalkTo(0.5f).Do("wait 0.2", "click Switch Character", "wait 0.2").WalkTo(8).Do("wait 0.3"); // a win: shown
        Assert.Equal(2, Pangle.ShowCount);
        for (int i = 0; i < 4; i++) p.Do("click Continue Menu", "click Play Single", "click 1", "wait 0.2", "click Switch Character", "wait 0.1", "click Switch Character").WalkTo(0.5f).Do("wait 0.2", "click Switch Character", "wait 0.2").WalkTo(8).Do("wait 0.3");
        // Each replay switches character twice so that fire is in control before walking. With 2
        // shows so far, the four replays must add at least 4 more.
        Assert.True(Pangle.ShowCount >= 6);
    }

    [Fact]
    public void TheVolumeSliderSetsTheSourceTheMixerAndIsSaved()
    {
        using var p = new Play();
        // Setting the slider to 0.5 gives the audio source a volume of 0.5 and the mixer's
        // effectVolume a value of -40 dB. A new launch restores 0.5 to both the slider and the
        // source.
        p.Do("wait 2.5", "slide Effects Volume 0.5");
        Assert.Equal(0.5f, Play.Handler.GetComponent<AudioSource>().volume);
        var mixer = Object.FindObjectOfType<SoundSliderManager>().effectMixerGrp;
        Assert.True(mixer.GetFloat("effectVolume", out float db));
        Assert.Equal(-40f, db);
        using var next = new Play(data: p.Data);
        next.Do("wait 0.1");
        Assert.Equal(0.5f, GameObject.Find("Effects Volume").GetComponent<Slider>().value);
        Assert.Equal(0.5f, Play.Handler.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void MoreAppsListsItemsAndOpensWhenTheRunCountChanges()
    {
        // Play resets the app's own run count to 0, so a stored GameRunCount of 4711 differs from
        // it and the MoreGames page opens.
        using var p = new Play(before: () => PlayerPrefs.SetInt("GameRunCount", 4711));
        p.Do("wait 0.1");
        Assert.NotNull(Play.Active("MoreGames"));
        var scroll = Object.FindObjectOfType<MoreAppsScrollController>();
        bool clicked = false;
        scroll.AddItem(new MoreAppsHandler.ItemContainer { appName = "Other Game", btnAction = () => clicked = true, sprite = Sprite.Blank("OtherIcon") });
        Assert.Equal(1, scroll.ItemCount);
        p.Do("wait 0.1", "click Other Game");
        Assert.True(clicked);
        scroll.ClearList();
        p.Do("wait 0.1");
        Assert.Equal(0, scroll.ItemCount);
        Assert.Null(Play.Active("Other Game"));
        // Reloading the scene within the same run sees the count already handled, so the page does
        // not open again.
        Engine.LoadSceneNow("Game");
        p.Do("wait 0.1");
        Assert.Null(Play.Active("MoreGames")); // the same count seen: not again
    }

    [Fact]
    public void ImagesBecomeBase64PngsAndDislikeCallsReachJava()
    {
        // A 3 by 2 texture is turned into a base64 string, and decoding it gives back the bytes
        // whose PNG header is checked.
        var png = System.Convert.FromBase64String(MapAttributes.ConvertImageToString(new Texture2D(3, 2)));
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8)); // the PNG signature
        // Bytes 12 to 15 hold the first chunk's type, IHDR, and its data begins with the width and
        // then the height as big-endian numbers.
        Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
        Assert.Equal(new byte[] { 0, 0, 0, 3, 0, 0, 0, 2 }, png.Skip(16).Take(8)); // width and height

        var java = new AndroidJavaObject("dislike");
        var dislike = new AdDislike(java);
        // A null callback is still wrapped: the Java object receives a DislikeInteractionCallback
        // as the argument of its first call.
        dislike.SetDislikeInteractionCallback(null);
        dislike.ShowDislikeDialog();
        Assert.Equal("setDislikeInteractionCallback", java.Calls[0].method);
        Assert.IsType<DislikeInteractionCallback>(java.Calls[0].args[0]);
        Assert.Equal("showDislikeDialog", java.Calls[1].method);
    }
}
