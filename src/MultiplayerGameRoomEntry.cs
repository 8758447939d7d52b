/*
 * Fills one room-list row from a RoomInfo's custom properties and passes a click on to the list
 * manager's password prompt; _myRoomInf must be set before StartRoomEntry reads it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerGameRoomEntry : MonoBehaviour
{
    public Text GameNameTxt, GameLevelTxt;

    public RoomInfo _myRoomInf;

    public bool isOpenGame;

    public GameObject lockSymbolGo;

    string currGameName = "nan";

    public int _myLevelNumber = -1;

    public void StartRoomEntry(bool isOpen) 
    {
        isOpenGame = isOpen;
        lockSymbolGo.SetActive(!isOpen);

        string myLevelInt = "-1213"; 
         

        // Key "l" supplies the level and "rn" the display name; if "rn" is absent, the name stays
        // "nan".
        foreach (System.Collections.DictionaryEntry game in _myRoomInf.CustomProperties)
        {
            if(game.Key.ToString() == "l")
            {
                myLevelInt = game.Value.ToString();
            }

            if (game.Key.ToString() == "rn")
            {
                currGameName = game.Value.ToString();
            }
        }

        // If "l" is missing, the default string parses to -1213; if "l" holds a non-integer value,
        // TryParse fails and leaves 0.
        int.TryParse(myLevelInt, out _myLevelNumber);

        GameNameTxt.text = currGameName;

        GameLevelTxt.text = "Level  " + _myLevelNumber.ToString();
    }    

    public void EnterGameRoom() 
    {
        Lanterio_MultiplayerListManager.instance.AskPasswordForRoom(_myRoomInf, isOpenGame);
    }
}
