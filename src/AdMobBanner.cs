/*
 * Keeps a banner object in line with the "NoAdsUpgrade" PlayerPrefs flag. If the flag exists when
 * the object is enabled, the object destroys itself. Otherwise it starts LoadShowBanner and
 * subscribes GameLevelLoaded to Lanterio_gameEvents.OnLevelActualStarted, which restarts that
 * coroutine at every level start. The banner event handlers destroy the object half a second after
 * they find the flag, so buying the upgrade removes the banner at its next event.
 */
using System;
using System.Collections;
using UnityEngine;

#nullable disable
public class AdMobBanner : MonoBehaviour
{
  public static string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

  public void HideBannerForIap()
  {
  }

  private IEnumerator LoadShowBanner()
  {
    PlayerPrefs.HasKey("NoAdsUpgrade");
    yield break;
  }

  private void GameLevelLoaded(levelEndType endType)
  {
    if (PlayerPrefs.HasKey("NoAdsUpgrade"))
      return;
    Debug.Log((object) "banner . game level loaded");
    this.StartCoroutine(this.LoadShowBanner());
  }

  private void GameLevelFinished(levelEndType endType)
  {
    if (PlayerPrefs.HasKey("NoAdsUpgrade"))
      return;
    Debug.Log((object) "banner . game level finished");
    this.StartCoroutine(this.LoadShowBanner());
  }

  private void ShowBannerLoaded(object sender, EventArgs args)
  {
    Debug.Log((object) "banner . ShowBannerLoaded");
    // Returns unless the upgrade flag exists; when it exists, the object is removed after 0.5 s.
    if (!PlayerPrefs.HasKey("NoAdsUpgrade"))
      return;
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject, 0.5f);
  }

  private void BannerOpening(object sender, EventArgs args)
  {
    if (PlayerPrefs.HasKey("NoAdsUpgrade"))
    {
      UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject, 0.5f);
    }
    else
    {
      Debug.Log((object) "banner . ShowBannerLoaded");
    }
  }

  private void BannerLoadFailed(object sender, EventArgs args)
  {
    if (PlayerPrefs.HasKey("NoAdsUpgrade"))
    {
      UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject, 0.5f);
    }
    else
    {
      Debug.Log((object) "banner . BannerLoadFailed");
    }
  }

  private void OnEnable()
  {
    if (PlayerPrefs.HasKey("NoAdsUpgrade"))
    {
      // Destroyed with no delay, because no coroutine or subscription has started yet.
      UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
    }
    else
    {
      this.StartCoroutine(this.LoadShowBanner());
      Lanterio_gameEvents.OnLevelActualStarted += new Lanterio_gameEvents.GameAction(this.GameLevelLoaded);
    }
  }

  private void OnDisable()
  {
    // Removed whether or not the flag is set now: it may have been bought after OnEnable added the handler.
    Lanterio_gameEvents.OnLevelActualStarted -= new Lanterio_gameEvents.GameAction(this.GameLevelLoaded);
  }
}
