/*
 * Builds the level selection grid from MultiplayerHandler.instance.UserGameData and drives the
 * in-game splash screens around loading, failing and finishing a level. On start it creates one
 * LevelButton per level in the order given by NumericComparer, locking or unlocking each from
 * PlayerPrefs keys, completion state and the player's last level. LoadLevel clears the previous
 * map and asks the map editor to load the new one; OnDoneLoading then resets the splashes and
 * tells MultiplayerHandler the level is ready. LevelFinished records completion and best score,
 * shows the continue or game-complete splash and writes UserGameData to a binary file under
 * persistentDataPath.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using SME;
using System;
using MoreMountains.CorgiEngine;
using UnityEngine.SceneManagement;

public class LevelController : PersistentSingleton<LevelController>
{
    [HideInInspector]
    public bool isLevelPlaying;

    [Header("Level GRID Settings")]
    public GameObject LevelSelectionScreen;
    public RectTransform ScrollView;
    public RectTransform LevelContainer;
    public GameObject ButtonPrefab;
    public float SpacingX = 25;
    public float SpacingY = 25;
    float buttonWidth;
    float buttonHeight;
    float ScrollViewWidth;

    [Header("Splashes")]
    public GameObject LoadingScreen;
    public GameObject LoadingLevelIndicator;
    public GameObject LoadingPeerDataIndicator;
    public GameObject WaitingForSyncIndicator;
    //losing screen
    public GameObject RestartSplash;
    public Text PlayerRestartText;
    public Text PeerRestartText;
    public GameObject PlayerRestartOk;
    public GameObject PlayerRestartNotOk;
    public GameObject PeerRestartOk;
    public GameObject PeerRestartNotOk;
    public GameObject RestartLoading;
    //winning screen
    public GameObject ContinueSplash;
    public Text Score;
    public Text TotalScore;
    public Text PlayerText;
    public Text PeerText;
    public GameObject PlayerOk;
    public GameObject PlayerNotOk;
    public GameObject PeerOk;
    public GameObject PeerNotOk;
    public GameObject NextLevelLoading;

    public GameObject GameCompleteSplash;
    public Text CompleteScore;
    public Text CompleteTotalScore;

    LevelButton currentLevelButton;

    string UserGameDataFilePath = "";

    public List<LevelButton> levelButtonsLst = new List<LevelButton>();
    
    public bool isDebugMode=false;
    
    void Awake()
    {
    	base.Awake();
    	
    	// In the scene named Playground the splashes and file path are left untouched; Start
    	// returns early there too.
    	if(SceneManager.GetActiveScene().name == "Playground") return;
    	
        // SaveLevelData overwrites this same file each time a level is finished.
        UserGameDataFilePath = Path.Combine(Application.persistentDataPath, "user.data");

        //disable all spelashes
        LoadingScreen.SetActive(false);
        LoadingLevelIndicator.SetActive(false);
        LoadingPeerDataIndicator.SetActive(false);
        WaitingForSyncIndicator.SetActive(false);
        RestartSplash.SetActive(false);
        ContinueSplash.SetActive(false);
        GameCompleteSplash.SetActive(false);
    }
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "Playground") return;
        
       RefreshLevelItems();
        ScrollViewWidth = ScrollView.rect.width;

        // eg 1080 / 4 = 270
        buttonWidth = ScrollView.rect.width / 4;
        buttonHeight = ScrollView.rect.height / 4;

        // Three button widths plus four equal gaps fill the width: with 1080 wide, (1080 - 810) /
        // 4 = 67.5. Vertically 20 units are held back first: with 1600 high, (1600 - 1200 - 20) /
        // 4 = 95.
        SpacingX = (ScrollView.rect.width - (buttonWidth * 3)) / 4;
        SpacingY = (ScrollView.rect.height - (buttonHeight * 3) - 20) / 4;
    }

    void Update()
    {
    }

    public void LevelFailed(string playerName, string peerName)
    {
        // Resets the local player, marks MultiplayerHandler as waiting for a restart vote and
        // shows the restart splash with both names; the level then stops counting as playing.
        PlayerRestartText.text = playerName;
        PeerRestartText.text = peerName;

        //levelFailed
        MultiplayerHandler.instance.ResetPlayer();
        MultiplayerHandler.instance.waitingForRestart = true;
        RestartSplash.SetActive(true);

        isLevelPlaying = false;
    }
    public void LevelFinished(string levelName, string playerName, string peerName, int score)
    {
        MultiplayerHandler.instance.ResetPlayer();
        //get level index
        int currentLevelId = -1;

        // Linear search for the finished level's index in UserGameData; the indexing below needs
        // levelName to be present in that list.
        for (int i = 0; i < MultiplayerHandler.instance.UserGameData.Count; i++)
        {
            if (levelName == MultiplayerHandler.instance.UserGameData[i].levelName)
            {
                currentLevelId = i;
                break;
            }
        }

        Debug.Log("Level finished. Unlocking : " + levelName + " at index " + currentLevelId + "  named  " + MultiplayerHandler.instance.UserGameData[currentLevelId].levelName);

        //record completion

        if (!MultiplayerHandler.instance.UserGameData[currentLevelId].isCompleted)
        {
            MultiplayerHandler.instance.UserGameData[currentLevelId].isCompleted = true;
            MultiplayerHandler.instance.UserGameData[currentLevelId].score = score;
        }
        else
        {
            //higher score?
            if (score > MultiplayerHandler.instance.UserGameData[currentLevelId].score)
            {
                MultiplayerHandler.instance.UserGameData[currentLevelId].score = score;
            }
        }

        //first time playing?
        MultiplayerHandler.instance.GetLastLevel();

        // The total is the sum of stored best scores over all levels, taken after the update
        // above, so it already includes this run's improvement.
        int totalScore = MultiplayerHandler.instance.UserGameData.Sum(a => a.score);

        PlayerText.text = playerName;
        PeerText.text = peerName;

        Score.text = score + "";
        TotalScore.text = totalScore + "";

        CompleteScore.text = score + "";
        CompleteTotalScore.text = totalScore + "";

        //is next lvl available? 
        CheckNextLevel(currentLevelId);
        SaveLevelData();
        isLevelPlaying = false;
    }

    void CheckNextLevel(int currentLevelId)
    {
        // Another level exists only when the index is below the last one: with 10 levels, index 8
        // shows the continue splash and index 9 the game-complete splash.
        if (MultiplayerHandler.instance.UserGameData.Count - 1 > currentLevelId)
        {
            ContinueSplash.SetActive(true);
            MultiplayerHandler.instance.waitingForNextLevel = true;
        }
        else
        {
            GameCompleteSplash.SetActive(true);
        }
    }

    void SaveLevelData()
    {
        // File.Create truncates any existing file, and BinaryFormatter writes the whole list, so
        // LevelData and its fields must be serializable.
        FileStream fileData = File.Create(UserGameDataFilePath);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(fileData, MultiplayerHandler.instance.UserGameData);
        fileData.Close();
    }

    //////All Buttons cick-----------------------------

    public void CloseLevelMenu()
    {
        // Hides the menu and, if no button is locked, records the UnlockAllLevelsUpgrade key; with
        // that key set, AddLevelItems unlocks every level and no longer places the reward ad
        // button.
        LevelSelectionScreen.SetActive(false);


        foreach (LevelButton item in levelButtonsLst)
        {
            Debug.Log("--levelButtonsLst[l] = " + levelButtonsLst.IndexOf(item) + " : " + item.name + " lcok =  " + item.isButtonLocked);
            if (item.isButtonLocked)
            {
                Debug.Log("levelButtonsLst[l].d.  exiting debMod = " + levelButtonsLst.IndexOf(item) + " : " + item.name + " lcok =  " + item.isButtonLocked);

                // One locked button is enough to leave without recording anything.
                return;
            }
        }

        if (!PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"))
        {
            Debug.Log("Recording iap unlock.To hide IAP button. All LEvels are already unlocked. debMod = " + isDebugMode + " upg =  " + PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"));
            PlayerPrefs.SetInt("UnlockAllLevelsUpgrade", 1);
            PlayerPrefs.Save();
        }
    }

    public void RefreshLevelItems()
    {
        // Old tiles are destroyed before new ones are made, so a refresh replaces the whole grid.
        ClearLevelItems();
        AddLevelItems();
    }

    void ClearLevelItems()
    {

        //clear buttons
        foreach (RectTransform item in LevelContainer.GetComponentsInChildren<RectTransform>(true))
        {
            // GetComponentsInChildren with true also returns inactive children and the container
            // itself; the container is skipped so only its descendants are destroyed.
            if (item.gameObject != LevelContainer.gameObject)
                Destroy(item.gameObject);
        }
    }

    void AddLevelItems()
    {
        // The list is rebuilt to match the new tiles; its old entries point at objects being
        // destroyed.
        levelButtonsLst.Clear();

        //create a container
        float containerWidth = Mathf.Ceil(MultiplayerHandler.instance.UserGameData.Count / 9f) * ScrollView.rect.width;

        LevelContainer.sizeDelta = new Vector2(containerWidth, ScrollView.rect.height);





        List<LevelData> myTmplevelDataLst = new List<LevelData>();

        // Names are sorted on their own, then the nested loops pick LevelData entries in that
        // order; a name held by two entries adds both of them once for each occurrence.
        String[] strArr = new String[MultiplayerHandler.instance.UserGameData.Count];
        for (int i = 0; i < MultiplayerHandler.instance.UserGameData.Count; i++)
        {
            strArr[i] = MultiplayerHandler.instance.UserGameData[i].levelName;
            myTmplevelDataLst.Add(MultiplayerHandler.instance.UserGameData[i]);
        }


        ns.NumericComparer numComp = new ns.NumericComparer();
        Array.Sort(strArr, numComp);

        List<LevelData> _myLevelDataLst = new List<LevelData>();
        //add them in correct order
        for (int i = 0; i < strArr.Length; i++)
        {
            for (int j = 0; j < strArr.Length; j++)
            {
                if (myTmplevelDataLst[j].levelName == strArr[i])
                {
                    _myLevelDataLst.Add(myTmplevelDataLst[j]);
                }
            }
        }


        for (int i = 0; i < _myLevelDataLst.Count; i++)
        {
            //create levl buttons
            GameObject newItem = Instantiate(ButtonPrefab, LevelContainer.transform) as GameObject;

            currentLevelButton = newItem.GetComponent<LevelButton>();
            // Keeps only the digits of the level name, in order: both "Level12" and "A1B2" give
            // "12", which becomes the tile text and the levelId.
            string levelNumberText = string.Join("", (_myLevelDataLst[i].levelName.Where(c => char.IsDigit(c)).Select(c => c.ToString()).ToArray()));
            currentLevelButton.SetText(levelNumberText, _myLevelDataLst[i].score.ToString());


            //parse the levek id: it's in the name
            int levelNumber;

            // A name with no digits gives an empty string, and a digit run too long for int also
            // fails to parse; both fall back to id 1, so several tiles can share it.
            if (!int.TryParse(levelNumberText, out levelNumber))
                levelNumber = 1;

            currentLevelButton.levelId = levelNumber;
            currentLevelButton._myLevelData = _myLevelDataLst[i];


            levelButtonsLst.Add(currentLevelButton);

            //region all level buttonsare locked. Last finished is unlocked



            if (!PlayerPrefs.HasKey(_myLevelDataLst[i].levelName))
            {
                if (_myLevelDataLst[i].isCompleted || i == MultiplayerHandler.instance.playerLastLevel)
                {
                    currentLevelButton.LevelButtonUnlocked();
                }
                else
                {
                    if (isDebugMode || PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"))
                    {
                        Debug.Log("Unlocking all buttons. debMod = " + isDebugMode + " upg =  " + PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"));
                        currentLevelButton.LevelButtonUnlocked();
                    }
                    else
                    {
                        Debug.Log("LOCKING all buttons. debMod = " + isDebugMode + " upg =  " + PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"));
                        currentLevelButton.LevelButtonLocked();
                    }
                }
            }
            else
            {
                currentLevelButton.LevelButtonUnlocked();
            }
        }


        // With the upgrade key absent, the first locked tile in sorted order gets the reward ad
        // button.
        if (!PlayerPrefs.HasKey("UnlockAllLevelsUpgrade"))
        {
            GetFirstLockedButtonToEnableAds();
        }

    }

    public void GetFirstLockedButtonToEnableAds()
    {

        // Stays -1 when every button is unlocked, in which case no reward button is shown.
        int indexOfFirstLocked = -1;
        for (int i = 0; i < levelButtonsLst.Count; i++)
        {
            if (levelButtonsLst[i].isButtonLocked)
            {
                indexOfFirstLocked = i;
                break;
            }
        }

        if (indexOfFirstLocked != -1)
        {
            levelButtonsLst[indexOfFirstLocked].EnableRewardAdButton();
        }
    }

    public LevelButton GetLevelButtonWithLevelName(int levelId)
    {
        // Despite the method name it matches levelId. With no match it returns currentLevelButton,
        // the last tile AddLevelItems created; with several matches the last one wins.
        LevelButton levelButton = currentLevelButton;

        for (int i = 0; i < levelButtonsLst.Count; i++)
        {
            if (levelButtonsLst[i].levelId == levelId)
            {
                levelButton = levelButtonsLst[i];
            }
        }

        Debug.Log("GetLevelButtonWithLevelName name : " + levelId + " button found :  " + levelButton.levelId);

        return levelButton;
    }
    public LevelButton GetNextLevelsButton(LevelButton currentLevelButton)
    {
        // The parameter hides the field of the same name. The result is the button after the match
        // in list order; for the last tile, or when no tile has that levelId, the given button
        // itself comes back.
        LevelButton buttonToReturn = currentLevelButton;

        int currentLButton = 0;
        for (int i = 0; i < levelButtonsLst.Count; i++)
        {
            if (levelButtonsLst[i].levelId == currentLevelButton.levelId)
            {
                currentLButton = i;
                currentLButton++;

                if (currentLButton < levelButtonsLst.Count)
                {
                    buttonToReturn = levelButtonsLst[currentLButton];
                }
                else
                {
                    buttonToReturn = currentLevelButton;
                }



            }
        }
        return buttonToReturn;
    }


    public void ResetSplashes()
    {
        // Hides every loading indicator and result splash and clears the score labels, leaving the
        // player name texts as they are.
        LoadingScreen.SetActive(false);
        LoadingLevelIndicator.SetActive(false);
        LoadingPeerDataIndicator.SetActive(false);
        WaitingForSyncIndicator.SetActive(false);

        //winning screen
        ContinueSplash.SetActive(false);

        //losing screen

        RestartSplash.SetActive(false);

        GameCompleteSplash.SetActive(false);

        PeerRestartOk.SetActive(false);
        PeerRestartNotOk.SetActive(false);
        PlayerRestartOk.SetActive(false);
        PlayerRestartNotOk.SetActive(false);

        PlayerOk.SetActive(false);
        PlayerNotOk.SetActive(false);
        PeerOk.SetActive(false);
        PeerNotOk.SetActive(false);

        Score.text = "";
        TotalScore.text = "";

        CompleteScore.text = "";
        CompleteTotalScore.text = "";
    }

    public void LoadLevel(string LevelName)
    {
        // The old map root is removed before loading, and a PlayerPrefs key under LevelName is
        // written, the same kind of key AddLevelItems checks to keep a tile unlocked.
        DestroyLevel();
        Debug.Log(" 2 LoadLevel   :  " + LevelName);
        //record playerrefs
        PlayerPrefs.SetInt(LevelName, 1);
        PlayerPrefs.Save();
        // Loading finishes in OnDoneLoading, which the map manager calls back.
        SnappyMapEditor.Instance.mapManager.LoadMap(LevelName, true, OnDoneLoading);

    }

    public void DestroyLevel()
    {
        Debug.Log(" 3 DestroyLevel   :  " + SnappyMapEditor.Instance.mapManager.GetMapRoot().name);
        GameObject currLevelObj = SnappyMapEditor.Instance.mapManager.GetMapRoot();

        if (currLevelObj)
        {
            // Destroyed at once rather than at frame end, so the old root is gone before LoadMap
            // runs in the same call.
            DestroyImmediate(currLevelObj, true);
        }
    }

    public void DoLevelStuff()
    {
        //reset UI 
        Score.text = "";
        TotalScore.text = "";

        PlayerText.text = "";
        PeerText.text = "";

        PlayerOk.SetActive(false);
        PlayerNotOk.SetActive(false);

        PeerOk.SetActive(false);
        PeerNotOk.SetActive(false);

        PlayerRestartText.text = "";
        PeerRestartText.text = "";

        PlayerRestartOk.SetActive(false);
        PlayerRestartNotOk.SetActive(false);

        PeerRestartOk.SetActive(false);
        PeerRestartNotOk.SetActive(false);


        RestartLoading.SetActive(false);
        NextLevelLoading.SetActive(false);

        ContinueSplash.SetActive(false);
        RestartSplash.SetActive(false);

        GameCompleteSplash.SetActive(false);

        // Besides clearing the UI above, the vote flags in MultiplayerHandler are reset, so a new
        // level starts with none set.
        MultiplayerHandler.instance.ResetVoteFlags();
    }

    private void OnDoneLoading(bool success, string msg)
    {
        // Play mode and a clean UI come first; only then is MultiplayerHandler told the level is
        // loaded, the start event raised with levelEndType.noWinner, and isLevelPlaying set.
        Debug.Log("Map loaded: " + success + "   " + msg);

        SnappyMapEditor.Instance.SwitchToPlayMode();

        DoLevelStuff();

        GameManager.Instance.ClearTriggerableObjects();

        MultiplayerHandler.instance.LevelLoadComplete();

        Lanterio_gameEvents.LanterioEventStartGameLevel(levelEndType.noWinner);

        isLevelPlaying = true;

    }
}
