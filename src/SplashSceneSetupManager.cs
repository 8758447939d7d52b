/*
 * On the first launch of each app version, resets Photon's stored best region once and marks that
 * version as handled in PlayerPrefs.
 */
using UnityEngine;

public class SplashSceneSetupManager : MonoBehaviour
{
    private void Start()
    {
        //VERSİON BASED
        if (PlayerPrefs.HasKey(Application.version.ToString()) == false)
        {
            ServerSettings.ResetBestRegionCodeInPreferences();

            PlayerPrefs.SetInt(Application.version.ToString(), 1);
            PlayerPrefs.Save();
        }

    }



}
