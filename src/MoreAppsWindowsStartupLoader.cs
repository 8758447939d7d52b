/*
 * Opens the more-games window when the saved GameRunCount differs from the static copy. Because
 * the static value survives scene loads, the window opens at most once for each new count. If the
 * key is missing, it reads as 0, which matches the initial value.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class MoreAppsWindowsStartupLoader : MonoBehaviour
{
    public static int gameRunCountLocal = 0;

    public GameObject moreGamesWindow;

    void Start()
    {
        if (gameRunCountLocal != PlayerPrefs.GetInt("GameRunCount"))
        {
            gameRunCountLocal = PlayerPrefs.GetInt("GameRunCount");
            moreGamesWindow.SetActive(true);
        }        
    }
}
