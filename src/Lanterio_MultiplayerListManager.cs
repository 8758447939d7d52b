/*
 * Drives the Photon multiplayer lobby UI. On enable it restores the saved room name and password,
 * connects through PhotonRunner and starts a coroutine that rebuilds the room list every 35
 * seconds. Each rebuild destroys the old entries, waits half a second, then spawns a
 * MultiplayerGameRoomEntry for each room with fewer than two players and picks a quick-connect
 * room. Creating, quick joining and password joining all go through PhotonRunner, and the string
 * -1234 is the password value used for open rooms both when creating and when reading the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine.UI;
using MoreMountains.Tools;

public class Lanterio_MultiplayerListManager : Photon.MonoBehaviour {

    /// <summary>
    /// Set by the first instance's Awake; later instances leave it unchanged.
    /// </summary>
    public static Lanterio_MultiplayerListManager instance;
        
    /// <summary>
    /// Rooms shown in the current list, filled in step with roomEntryLst; both lists are cleared at
    /// the start of each rebuild.
    /// </summary>
    public List<RoomInfo> currentOnlineRooms = new List<RoomInfo>();
    public List<MultiplayerGameRoomEntry> roomEntryLst = new List<MultiplayerGameRoomEntry>();
    
    /// <summary>
    /// Name and password used when creating a room; the password is used only while the room is
    /// locked.
    /// </summary>
    public string currPhotonGameName, currPhotonGamePassword;
    public int currPhotonGameLevel;

    public GameObject roomEntryUiPrefab;
    public Transform roomEntryParentTrns;

    public GameObject askPasswordPanel;
    public Text askPasswordRoomNameTxt;

    public GameObject searchingForGameTextGo;

    public GameObject createGamePanel;
    public Button createGameButton;
    public Text levelNumberTxt;
    public InputField roomNameInFld, roomPasswordInFld;

    public CanvasGroup passwordInputCg;


    /// <summary>
    /// Follows the private toggle through LockOpenGameRoom and decides whether creation uses the
    /// saved password or -1234.
    /// </summary>
    bool isCreatedRoomLocked;

    public Button quickConnectButton;


    /// <summary>
    /// The room picked by the last rebuild for JoinQuickGame; when null, JoinQuickGame creates a
    /// room instead.
    /// </summary>
    private RoomInfo quickConnectSelectRoom;

    private RoomInfo currSelectedRoom;
    
    /// <summary>
    /// Level shown in the create panel, cycled through 1..38 by GoNextPrevLevelNumber.
    /// </summary>
    private int currLevNumber = 1;
    /// <summary>
    /// True while a CheckOnlineRooms pass is running; only the auto refresh checks it before
    /// starting another.
    /// </summary>
    bool refreshingList;

    

    private string currInputPassword = "";
    private string currRoomPassword = "";

    public Toggle isPrivateToggle;

    public bool isMultiplayerActive;

    public GameObject connectingToServerScreen;
    public Text searchingPeerScreenMessageText;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void OnEnable()
    {

        isMultiplayerActive = true;

        // Brings the lock state and the look of the password field in line with the toggle as it
        // stands now.
        LockOpenGameRoom(isPrivateToggle.isOn);

        // Resets the fields, then overrides them with the values ChangeRoomName and
        // ChangeRoomPassword saved in PlayerPrefs, if there are any.
        currPhotonGameName = currPhotonGamePassword = "";
        currPhotonGameLevel = 1;

        roomNameInFld.text = "";
        roomPasswordInFld.text = "";

        if (PlayerPrefs.HasKey("PrivateRoomName"))
        {
            currPhotonGameName = PlayerPrefs.GetString("PrivateRoomName");
        }

        if (PlayerPrefs.HasKey("PrivateRoomPassword"))
        {
            currPhotonGamePassword = PlayerPrefs.GetString("PrivateRoomPassword");
        }

        
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("RefreshRoomListAuto");
        StartCoroutine("UnhideQuickConnectButton");

        PhotonRunner.instance.ConnectToPhotonServer();
        
        // Hidden again by OnConnectedToMaster or by the polling in Update, whichever comes first.
        connectingToServerScreen.SetActive(true);
    }

    void OnDisable()
    {
        isMultiplayerActive = false;
        quickConnectButton.interactable = false;
        StopCoroutine("RefreshRoomListAuto");
        // Disabling stops a listing that was waiting too, so the next auto refresh may list again.
        refreshingList = false;
    }

    public void DisconnectMultiplayerServerAndDeactivate() {

        // Deactivating the object afterwards runs OnDisable, which stops the auto refresh.
        PhotonRunner.instance.Disconnect(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps quick connect disabled for two seconds after enable; the room list callback
    /// OnReceivedRoomListUpdate can enable it sooner.
    /// </summary>
    IEnumerator UnhideQuickConnectButton(){
        quickConnectButton.interactable = false;
        yield return new WaitForSeconds(2f);
        quickConnectButton.interactable = true;

    }

    void OnConnectedToMaster() {
        connectingToServerScreen.SetActive(false);
    }

    /// <summary>
    /// Only opens level selection; the room itself is created by CreateSpecialRoomActual, which
    /// takes the chosen LevelButton.
    /// </summary>
    public void CreateSpecialRoom() {

        LevelController.Instance.RefreshLevelItems();
        LevelController.Instance.LevelSelectionScreen.SetActive(true);
    }

    public void CreateSpecialRoomActual(LevelButton thisLevelButton) {
        // An empty or null name falls back to the player's nickname followed by "'s Room".
        if (currPhotonGameName == "" || currPhotonGameName == null)
        {
            currPhotonGameName = PhotonNetwork.player.NickName + "'s Room";
        }

        searchingPeerScreenMessageText.text = "加载中，请等待";

        // An unlocked room gets -1234, the same value CheckOnlineRooms treats as having no
        // password.
        if (isCreatedRoomLocked)
        {
            PhotonRunner.instance.CreatePrivateRoom(currPhotonGameName, currPhotonGamePassword, thisLevelButton);
        }
        else {
            PhotonRunner.instance.CreatePrivateRoom(currPhotonGameName, "-1234", thisLevelButton);
        }
        createGamePanel.SetActive(false);
    }


    /// <summary>
    /// Saved right away so the next OnEnable restores it.
    /// </summary>
    public void ChangeRoomName(string roomNameInput)
    {
        PlayerPrefs.SetString("PrivateRoomName", roomNameInput);

        currPhotonGameName = roomNameInput;

        PlayerPrefs.Save();
    }

    public void ChangeRoomPassword(string roomPasswordInput)
    {
        PlayerPrefs.SetString("PrivateRoomPassword", roomPasswordInput);

        currPhotonGamePassword = roomPasswordInput;
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Wraps around: going right from 38 gives 1, and going left from 1 gives 38.
    /// </summary>
    public void GoNextPrevLevelNumber(bool isRightButton) {

        if (isRightButton)
        {
            currLevNumber++;
            if (currLevNumber > 38)
            {
                currLevNumber = 1;
            }

        }
        else {
            currLevNumber--;

            if (currLevNumber < 1)
            {
                currLevNumber = 38;
            }

        }

        
        ChangeRoomLevel(currLevNumber);
    }

    void ChangeRoomLevel(int levelNumberInput)
    {
        // Keeps the label and currPhotonGameLevel in step.
        levelNumberTxt.text = levelNumberInput.ToString();

        currPhotonGameLevel = levelNumberInput;
    }

    

    /// <summary>
    /// While the connecting screen is up, polls every frame and hides it once Photon reports
    /// connected and ready.
    /// </summary>
    void Update() {

        if (connectingToServerScreen.activeSelf)
        {
            if (PhotonNetwork.connectedAndReady == true)
            {
                connectingToServerScreen.SetActive(false);
            }
        }
    }

    void OnReceivedRoomListUpdate()
    {
        quickConnectButton.interactable = true;
    }

    /// <summary>
    /// Leaves the game through MultiplayerHandler and resets the name, password and level fields;
    /// the values saved in PlayerPrefs stay.
    /// </summary>
    public void CloseCreateGamePanel() {
        MultiplayerHandler.instance.DisconnectFromGame(false);
        createGamePanel.SetActive(false);

        currPhotonGameName = currPhotonGamePassword = "";
        currPhotonGameLevel = 1;
    }

    /// <summary>
    /// A manual refresh doesn't check refreshingList, so it can run alongside an auto refresh pass.
    /// </summary>
    public void RefreshRoomList()
    {
        StartCoroutine(CheckOnlineRooms());
    }

    /// <summary>
    /// Runs until stopped; each pass starts a rebuild unless one is already running, then waits 35
    /// seconds plus one frame.
    /// </summary>
    IEnumerator RefreshRoomListAuto() {

        while (true)
        {

            if (refreshingList == false)
            {
                StartCoroutine(CheckOnlineRooms());
            }

            yield return new WaitForSeconds(35f);

            yield return null;
        }
    }

    IEnumerator CheckOnlineRooms()
    {

        // Cleared first, so a rebuild that finds no suitable room leaves JoinQuickGame creating a
        // new room.
        quickConnectSelectRoom = null;

        refreshingList = true;
        
        searchingForGameTextGo.SetActive(true);

        // The null check skips entries whose objects are already gone.
        foreach (MultiplayerGameRoomEntry roomEntry in roomEntryLst)
        {
            if (roomEntry != null)
            {
                Destroy(roomEntry.gameObject);
            }
        }

        currentOnlineRooms.Clear();
        roomEntryLst.Clear();

        yield return new WaitForSeconds(0.5f);

        Debug.Log("CheckOnlineRooms  "+PhotonNetwork.GetRoomList().Length + " "+ PhotonNetwork.insideLobby);


        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            Debug.Log("RoomInfo name : " + room.Name + " player count :  " + room.PlayerCount);

            GameObject newRoomEntryObj = Instantiate(roomEntryUiPrefab, roomEntryParentTrns);
            MultiplayerGameRoomEntry roomEntryClass = newRoomEntryObj.GetComponent<MultiplayerGameRoomEntry>();
            // A prefab without the entry component ends the whole rebuild here, which leaves the
            // rest of the list unbuilt and refreshingList true until OnDisable resets it.
            if (roomEntryClass == null)
            {
                Destroy(newRoomEntryObj);
                yield break;

            }


            // Rooms with two or more players are left out, and the coroutine waits one frame
            // before the next room.
            if (room.PlayerCount >= 2)
            {
                Destroy(newRoomEntryObj);
                yield return null;
            }
            else
            {

                // The room counts as open unless its pw property holds another value.
                string roomPasswordToCheck = "-1234";

                foreach (DictionaryEntry property in room.CustomProperties)
                {

                    if (property.Key.ToString() == "pw")
                    {
                        roomPasswordToCheck = property.Value.ToString();
                    }

                    // The first room whose l property is "1" and whose pw is missing or -1234
                    // becomes the quick-connect choice, and later rooms can't replace it.
                    if (quickConnectSelectRoom == null && property.Key.ToString() == "l" && property.Value.ToString() == "1" && (room.CustomProperties["pw"] ?? "-1234").ToString() == "-1234")
                    {
                        quickConnectSelectRoom = room;
                    }

                }

                roomEntryLst.Add(roomEntryClass);
                roomEntryClass._myRoomInf = room;
                currentOnlineRooms.Add(room);
                
                // The entry is started with true only when the room's pw is absent or -1234.
                if (roomPasswordToCheck == "-1234")
                {
                    roomEntryClass.StartRoomEntry(true);
                }
                else
                {
                    roomEntryClass.StartRoomEntry(false);
                }


            }

        }

        // With no listed rooms, the searching text stays visible and quickConnectSelectRoom stays
        // null.
        if (roomEntryLst.Count > 0)
        {
            searchingForGameTextGo.SetActive(false);

            // Fallback when no matching level-1 room was found: the open entry with the lowest
            // _myLevelNumber below 1000 is picked. Because the test is strictly less, ties keep
            // the earlier entry, so entries at levels 5, 3, 3 pick the first 3.
            int roomEntryLastLevelNumber = 1000;

            if (quickConnectSelectRoom == null)
            {

                foreach (MultiplayerGameRoomEntry entry in roomEntryLst)
                {
                    if (entry.isOpenGame)
                    {
                        if (entry._myLevelNumber < roomEntryLastLevelNumber)
                        {
                            quickConnectSelectRoom = entry._myRoomInf;
                            roomEntryLastLevelNumber = entry._myLevelNumber;
                        }
                    }
                }
            }

            
        }

        refreshingList = false;

    }

    public void JoinQuickGame()
    {

        // With no candidate room, creates an open room named after the player, using the level
        // button LevelController returns for 1.
        if (quickConnectSelectRoom == null)
        {

            //NO OPEN ROOM. Create new room instead
            PhotonRunner.instance.CreatePrivateRoom(PhotonNetwork.player.NickName, "-1234",LevelController.Instance.GetLevelButtonWithLevelName(1));

            searchingPeerScreenMessageText.text = "加载中，请等待";

            return;
        }

        // Passing true makes AskPasswordForRoom join directly without showing the password panel.
        AskPasswordForRoom(quickConnectSelectRoom, true);

        searchingPeerScreenMessageText.text = "加载中，请等待 & \n 加载对等数据";
    }

    public void AskPasswordForRoom(RoomInfo thisRoom, bool isOpenRoom)
    {
        searchingPeerScreenMessageText.text = "加载中，请等待 & \n 加载对等数据";
        // An open room is joined at once, with a popup if the join fails; the panel path below
        // runs only for locked rooms.
        if (isOpenRoom)
        {
            bool didJoin = PhotonRunner.instance.JoinOpenRoom(thisRoom);
            if (didJoin)
            {
                Debug.Log(". Entering the room  ");
            }
            else
            {
                GlobalPopup.SimplePopupInstance("Error", "关卡失败！");
            }
            return;
        }

        // Kept for CheckPasswordAndJoinRoom, which joins with it and the last recorded password
        // input.
        currSelectedRoom = thisRoom;

        foreach (DictionaryEntry property in thisRoom.CustomProperties)
        {
            
            // Shows the rn property as the room name; if the property is absent, the label keeps
            // its previous text.
            if (property.Key.ToString() == "rn")
            {
                askPasswordRoomNameTxt.text = property.Value.ToString();
            }
                                
        }

        askPasswordPanel.SetActive(true);
    }

    /// <summary>
    /// Stores the field text as typed; it is checked only when CheckPasswordAndJoinRoom hands it to
    /// PhotonRunner.
    /// </summary>
    public void RecordPasswordInput(string inputPassword)
    {
        currInputPassword = inputPassword;
    }

    public void CheckPasswordAndJoinRoom()
    {

        
        // Either outcome closes the panel, which clears the input and the selected room, so a
        // retry has to start again from AskPasswordForRoom.
        bool didJoin = PhotonRunner.instance.JoinPrivateRoom(currSelectedRoom, currInputPassword);
        if (didJoin)
        {
            Debug.Log("Password Correct. Entering the room  ");
            ClosePasswordPanel();
        }
        else
        {
            GlobalPopup.SimplePopupInstance("Error", "The password is invalid. Please try again!");
            ClosePasswordPanel();
        }
    }

    public void ClosePasswordPanel()
    {
        askPasswordPanel.SetActive(false);
        currRoomPassword = currInputPassword = "";
        currSelectedRoom = null;

    }

    /// <summary>
    /// When locked, the password field is fully shown and takes input; when unlocked, it is dimmed
    /// to 0.7 alpha and ignores input through interactable and blocksRaycasts.
    /// </summary>
    public void LockOpenGameRoom(bool isRoomLocked)
    {

        isCreatedRoomLocked = isRoomLocked;

        if (isRoomLocked)
        {
            passwordInputCg.alpha = 1f;
            passwordInputCg.interactable = passwordInputCg.blocksRaycasts = true;
        }
        else
        {
            passwordInputCg.alpha = 0.7f;
            passwordInputCg.interactable = passwordInputCg.blocksRaycasts = false;
        }
    }

}
