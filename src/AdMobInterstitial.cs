/*
 * A persistent singleton holding a static ad code, a static instance reference and a fail counter.
 */
using MoreMountains.Tools;

public class AdMobInterstitial : PersistentSingleton<AdMobInterstitial>
{
  public static string adCode = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
  public static AdMobInterstitial interstitial;
  public int failCount;
}
