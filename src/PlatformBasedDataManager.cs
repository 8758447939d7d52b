/*
 * On Start, compares Application.identifier with the stored Android bundle identifier. It logs an
 * error that shows both values when they differ, and a confirmation when they match. Because of
 * ExecuteInEditMode, Start also runs inside the editor, so the check appears there as well.
 */
using UnityEngine;
using UnityEngine.UI;

#nullable disable
[ExecuteInEditMode]
public class PlatformBasedDataManager : MonoBehaviour
{
  public Image[] logoHolder;
  public Sprite logoAndroid;
  public Sprite logoIphone;
  private string ANDROID_appBundleId = "com.eltevel.firegirlWaterboy";
  private string IOS_appBundleId = "com.tortetro.fwonline";

  private void Start()
  {
    if (Application.identifier != this.ANDROID_appBundleId)
    {
      Debug.LogError((object) ("Warning! Bundle Identifier for IOS is wrong. Control accordingly. It should be :  " + this.ANDROID_appBundleId + "  now : " + Application.identifier));
    }
    else
    {
      Debug.Log((object) ("Bundle Identifier is all good. : " + Application.identifier));
    }
  }
}
