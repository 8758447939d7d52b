/*
 * One level's tile in the selection grid: LevelController fills in its text, levelId and
 * _myLevelData, then calls LevelButtonLocked or LevelButtonUnlocked. Its lock state lives in
 * isButtonLocked and, once unlocked, in a PlayerPrefs key named after the level, which the
 * controller checks on the next refresh. A click hands the tile to MultiplayerHandler for solo
 * play or to the room list manager for a multiplayer room. The reward button passes this tile to
 * the rewarded video component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LevelButton : MonoBehaviour
{
    public Text Text;
    public Text ScoreText;
    public Button RewardUnlockButton;
    public Button _myLevelButton;
    public CanvasGroup RewardUnlockButtonCG;

    public int levelId;

    public LevelData _myLevelData;
    bool isEnabled = false;
    bool activeAlready = false;
    public bool isButtonLocked = false;

    private void Awake()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(LevelButtonPressed);
        gameObject.name = levelId + "_Button_" + _myLevelData.levelName;
    }

    public void SetText(string text, string score)
    {
        Text.text = text;
        ScoreText.text = "总分： " + score;
    }

    public void RewardUnlockButtonPressed()
    {
        FindObjectOfType<AdRewardedVideo>().ShowRewardedVideo(this);
    }

    IEnumerator UpdateActual()
    {
        yield break;
    }

    public void LevelButtonUnlocked()
    {
        isButtonLocked = false;

        _myLevelButton.interactable = true;

        RewardUnlockButtonCG.alpha = 0;
        RewardUnlockButtonCG.interactable = false;
        RewardUnlockButtonCG.blocksRaycasts = false;

        // Writing the level name as a PlayerPrefs key makes AddLevelItems treat this level as
        // unlocked on every later refresh, whatever its completion state.
        PlayerPrefs.SetInt(_myLevelData.levelName, 1);
        PlayerPrefs.Save();
    }
    public void LevelButtonLocked()
    {
        // Only the level button is disabled; the reward button's CanvasGroup is left as it is, and
        // EnableRewardAdButton decides which tile shows it.
        isButtonLocked = true;
        _myLevelButton.interactable = false;
    }

    public void EnableRewardAdButton()
    {
        //one reward button at a time: the first locked level's
        foreach (LevelButton item in LevelController.Instance.levelButtonsLst)
        {
            // Every tile's reward button is hidden first, so after this call only this tile's one
            // is visible and clickable.
            item.RewardUnlockButtonCG.alpha = 0;
            item.RewardUnlockButtonCG.interactable = false;
            item.RewardUnlockButtonCG.blocksRaycasts = false;
        }
        RewardUnlockButtonCG.alpha = 1;
        RewardUnlockButtonCG.interactable = true;
        RewardUnlockButtonCG.blocksRaycasts = true;
    }

    public void LevelButtonPressed()
    {
        if (MultiplayerHandler.instance._isSinglePlayer == true)
        {
            //play it
            MultiplayerHandler.instance.PlayLevel(this);
        }
        else
        {

            //create a custom room properties
            Lanterio_MultiplayerListManager.instance.CreateSpecialRoomActual(this);
        }

    }
}
