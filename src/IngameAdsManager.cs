/*
 * Decides when to show full-screen video ads by counting game events and acting once a per-event
 * limit is reached. OnEnable subscribes handlers to scene loads and Lanterio_gameEvents, and
 * OnDisable removes the same set. Each event kind keeps its own counter. When a counter reaches
 * its limit, the counter resets, a debug label flashes, and CheckAndShowInterstitial either shows
 * a ready ad or asks pangleAdsSdkManager to load one. instance is set in Start, so it stays null
 * until this object's Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

public class IngameAdsManager : MonoBehaviour
{
    #region PUBLIC STATIC VARIABLES
    
    // AdMob ad unit ID
    public static string adUnitId = "ca-app-pub-0000000000000000/0000000000";


    // Reference to this object
    public static IngameAdsManager instance = null;


    #endregion

    #region PUBLIC VARIABLES
    
    /// <summary>
    /// turnedBackToMainMenuCount starts at 1, so the first main-menu ad attempt comes after four
    /// returns (2, 3, 4, 5); after each reset to 0 it takes five.
    /// </summary>
    public int turnedBackToMainMenuCount = 1, levelRestartedCount, duelLostCount=0, duelWonCount=0, multiDuelLostCount=0, multiDuelWonCount=0;
    /// <summary>
    /// Limits per event kind: a limit of 1 attempts an ad on every win, and a limit of 2 on every
    /// second loss or restart.
    /// </summary>
    int showAdsPerDuelWin = 1, showAdsPerDuelLose = 2,showAdsPerMultiWin = 1, showAdsPerMultiLose = 2, showAdsPerLoadMainMenu = 5, showAdsPerRestartingGame = 2;
    int adShownCount;

    public Text loadingAdText;
    
    public bool isAdDebugModeActive;

    #endregion
    
    private void Start()
    {
        instance = this;

        // Makes the debug label transparent almost at once, so it stays hidden until a trigger
        // flashes it.
        loadingAdText.DOFade(0, .01f);
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        Debug.Log("AdsEnabled");
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        Lanterio_gameEvents.OnOpenMainMenu += MainMenuLoading;
        Lanterio_gameEvents.OnNewMultiplayerSessionStarted += OnMultiplayerGameStarted;
        Lanterio_gameEvents.OnLevelActualEnded += OnGameLevelFinished;
        Lanterio_gameEvents.OnLevelActualStarted += OnLevelStarted;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so a disabled or destroyed manager receives
    /// no further event calls.
    /// </summary>
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        Lanterio_gameEvents.OnOpenMainMenu -= MainMenuLoading;
        Lanterio_gameEvents.OnNewMultiplayerSessionStarted -= OnMultiplayerGameStarted;
        Lanterio_gameEvents.OnLevelActualEnded -= OnGameLevelFinished;
        Lanterio_gameEvents.OnLevelActualStarted -= OnLevelStarted;
    }

    #region ad functionality

    /// <summary>
    /// The end-type argument is ignored; each level start requests an ad load, so one may be ready
    /// by the time a counter reaches its limit.
    /// </summary>
    void OnLevelStarted(Lanterio_gameEvents.levelEndType endType)
    {
        LoadInterstitialAd();
    }

    /// <summary>
    /// Sends the two single-player and two multiplayer end types to their counters; any other end
    /// type changes no counter.
    /// </summary>
    void OnGameLevelFinished(Lanterio_gameEvents.levelEndType endType)
    {
        if (endType == Lanterio_gameEvents.levelEndType.localPlayerWonGame)
        {
            OnSinglePlLevelFinished(true);
        }
        else if (endType == Lanterio_gameEvents.levelEndType.localPlayerLostGame)
        {
            OnSinglePlLevelFinished(false);
        }
        
        if (endType == Lanterio_gameEvents.levelEndType.multiplayerWonGame)
        {
            OnMultiplayerLevelFinished(true);
        }
        else if (endType == Lanterio_gameEvents.levelEndType.multiplayerLostGame)
        {
            OnMultiplayerLevelFinished(false);
        }
    }

    /// <summary>
    /// A new multiplayer session clears only the multiplayer counters, while single-player counts
    /// carry on.
    /// </summary>
    void OnMultiplayerGameStarted(Lanterio_gameEvents.levelEndType endType)
    {
        multiDuelWonCount = 0;
        multiDuelLostCount = 0;
    }

    void OnMultiplayerLevelFinished(bool isWon)
    {
        Debug.Log("IGAD : OnMultiplayerLevelFinished : " + (multiDuelWonCount).ToString());
        if (isWon)
        {
            multiDuelWonCount++;
            // With showAdsPerMultiWin = 1, this is true on every win, because the counter goes
            // from 0 to 1 and is reset below.
            if (multiDuelWonCount >= showAdsPerMultiWin)
            {
                loadingAdText.text = "load int. mw";
                loadingAdText.color = Color.green;
                loadingAdText.DOFade(1, 0.01f);
                // The label appears within 0.01 s, then waits 2 s and fades out over 0.5 s.
                loadingAdText.DOFade(0, 0.5f).SetDelay(2);

                Debug.Log("IGAD : OnMultiplayerLevelFinished multiDuelWon trig : " + (multiDuelWonCount).ToString());

                // The counter is reset before the ad call, so the next cycle counts from zero
                // whether or not an ad was ready.
                multiDuelWonCount = 0;
                CheckAndShowInterstitial();
            }
        }
        else
        {
            multiDuelLostCount++;
            if (multiDuelLostCount >= showAdsPerMultiLose)
            {
                loadingAdText.text = "load int. ml";
                loadingAdText.color = Color.green;
                loadingAdText.DOFade(1, 0.01f);
                loadingAdText.DOFade(0, 0.5f).SetDelay(2);
                Debug.Log("IGAD : OnMultiplayerLevelFinished multiDuelLost trig : " + (multiDuelLostCount).ToString());

                multiDuelLostCount = 0;
                CheckAndShowInterstitial();
            }
        }
    }

    /// <summary>
    /// If no ad is ready, this trigger passes without an ad and only a load is requested, because
    /// the caller has already reset its counter.
    /// </summary>
    void CheckAndShowInterstitial()
    {
        if (pangleAdsSdkManager.isVideoAdReady())
        {
            pangleAdsSdkManager.ShowFullScreenVideoAd();
        }
        else
        {
            LoadInterstitialAd();
        }
    }

    void LoadInterstitialAd()
    {
        pangleAdsSdkManager.LoadFullScreenVideoAd();
    }

    void OnSinglePlLevelFinished(bool isPlayerWon)
    {
        Debug.Log("IGAD : OnSinglePlLevelFinished : " + (duelWonCount).ToString());
        if (isPlayerWon)
        {
            duelWonCount++;
            if (duelWonCount >= showAdsPerDuelWin)
            {
                loadingAdText.text = "load int. sw";
                loadingAdText.color = Color.green;
                loadingAdText.DOFade(1, 0.01f);
                loadingAdText.DOFade(0, 0.5f).SetDelay(2);
                Debug.Log("IGAD : OnSinglePlLevelFinished duelWon trig : " + (duelWonCount).ToString());

                duelWonCount = 0;
                CheckAndShowInterstitial();
            }
        }
        else
        {
            duelLostCount++;
            // With a limit of 2, losses count 1 and then 2; on the second loss the counter resets
            // and an ad is tried.
            if (duelLostCount >= showAdsPerDuelLose)
            {
                loadingAdText.text = "load int. sl";
                loadingAdText.color = Color.green;
                loadingAdText.DOFade(1, 0.01f);
                loadingAdText.DOFade(0, 0.5f).SetDelay(2);
                Debug.Log("IGAD : OnSinglePlLevelFinished duelLost trig : " + (duelLostCount).ToString());

                duelLostCount = 0;
                CheckAndShowInterstitial();
            }
        }
    }

    /// <summary>
    /// Counts every main-menu opening and ignores the end type.
    /// </summary>
    void MainMenuLoading(Lanterio_gameEvents.levelEndType endType)
    {
        turnedBackToMainMenuCount++;
        if (turnedBackToMainMenuCount >= showAdsPerLoadMainMenu)
        {
            loadingAdText.text = "load int. me";
            loadingAdText.color = Color.green;
            loadingAdText.DOFade(1, 0.01f);
            loadingAdText.DOFade(0, 0.5f).SetDelay(2);

            turnedBackToMainMenuCount = 0;
            CheckAndShowInterstitial();
        }
    }

    /// <summary>
    /// Called directly rather than through an event subscription; with a limit of 2, every second
    /// call tries an ad.
    /// </summary>
    public void LevelRestarting()
    {
        levelRestartedCount++;
        if (levelRestartedCount >= showAdsPerRestartingGame)
        {
            loadingAdText.text = "load int. rst";
            loadingAdText.color = Color.green;
            loadingAdText.DOFade(1, 0.01f);
            loadingAdText.DOFade(0, 0.5f).SetDelay(2);
            levelRestartedCount = 0;
            CheckAndShowInterstitial();
        }
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {

    }

    #endregion

    #region pangle display method

    /// <summary>
    /// Every ad load and show goes through this reference, so it must be assigned before any level
    /// start or trigger, or those calls fail.
    /// </summary>
    public Example pangleAdsSdkManager;
   
    #endregion
}
