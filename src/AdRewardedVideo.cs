/*
 * Wraps Unity Ads for rewarded videos that unlock levels and for plain videos. Awake initialises
 * the SDK and starts a polling coroutine that keeps isInterstAdReady in step with
 * Advertisement.IsReady, and isRewardedVideoAdReady reports that flag. ShowRewardedVideo records
 * the asking LevelButton and shows the "rewardedVideo" placement. A Finished result unlocks that
 * button and asks LevelController to enable ads on the first locked button. Skipped or failed
 * results only log.
 */
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdRewardedVideo : MonoBehaviour
{
  public static string adUnitId = "none";
  public RewardedVideoAdPlatform rewardedVideoPlatform;
  private LevelButton levelButtonAskedAd;
  private bool isInterstAdReady;
  private bool isAdOpening;

  private void Awake()
  {
    levelButtonAskedAd = null;
    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    Debug.Log("Unity ads initializing.");
    StartCoroutine(StartReadyVideoTimerUnity());
  }

  public bool isRewardedVideoAdReady() => isInterstAdReady;

  /// <summary>
  /// Asks the SDK directly, unlike isRewardedVideoAdReady, whose polled flag can lag by several
  /// seconds.
  /// </summary>
  public bool isVideoAdReady() => Advertisement.IsReady();

  public void ShowRewardedVideo(LevelButton thisLevelButton)
  {
    // Must be set before the video shows, because the result callback reads it.
    levelButtonAskedAd = thisLevelButton;
    ShowRewardedUnityAdsVideo();
  }

  private void OnDisable()
  {
  }

  private IEnumerator StartReadyVideoTimerGoogle()
  {
    // Waits a random 10 to 15 s, calls LoadIntersAd, then waits another 10 to 15 s before setting
    // the ready flag.
    yield return new WaitForSeconds(Random.Range(10f, 15f));
    LoadIntersAd();
    yield return new WaitForSeconds(Random.Range(10f, 15f));
    isInterstAdReady = true;
  }

  private void LoadIntersAd()
  {
  }

  private void HandleInterstitialClosed(object sender, System.EventArgs args)
  {
  }

  private void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
  {
  }

  private void HandleInterstitialOpening(object sender, System.EventArgs args)
  {
    isAdOpening = true;
  }

  /// <summary>
  /// When ready, the next check comes after 2 s plus one frame. When not ready, a random 3 to 5 s
  /// wait comes first, so an unready SDK is rechecked every 5 to 7 s.
  /// </summary>
  private IEnumerator StartReadyVideoTimerUnity()
  {
    while (true)
    {
      if (Advertisement.IsReady())
      {
        isInterstAdReady = true;
      }
      else
      {
        isInterstAdReady = false;
        yield return new WaitForSeconds(Random.Range(3f, 5f));
      }
      yield return new WaitForSeconds(2f);
      yield return null;
    }
  }

  private void ShowRewardedUnityAdsVideo()
  {
    ShowOptions options = new ShowOptions();
    options.resultCallback = HandleShowResultUnityAds;
    Advertisement.Show("rewardedVideo", options);
  }

  public void ShowUnityAdsVideo()
  {
    // Uses the "video" placement with a callback that only logs, so no reward follows.
    ShowOptions options = new ShowOptions();
    options.resultCallback = HandleShowResultNormalUnityAds;
    Advertisement.Show("video", options);
  }

  private void HandleShowResultNormalUnityAds(ShowResult result)
  {
    Debug.Log("Unity ads normal video Showing completed ");
  }

  private void HandleShowResultUnityAds(ShowResult result)
  {
    if (result == ShowResult.Finished)
    {
      // levelButtonAskedAd comes from ShowRewardedVideo, the only path that shows this placement;
      // a null button passed there fails here.
      Debug.Log("Showing completed " + levelButtonAskedAd.levelId);
      levelButtonAskedAd.LevelButtonUnlocked();
      PersistentSingleton<LevelController>.Instance.GetFirstLockedButtonToEnableAds();
    }
    else if (result == ShowResult.Skipped)
    {
      Debug.Log("Video was skipped - Do NOT reward the player");
    }
    else if (result == ShowResult.Failed)
    {
      Debug.Log("Video failed to show");
    }
  }
}
