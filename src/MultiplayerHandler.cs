/*
 * Runs a level session for one local player or for two players over Photon. The menu buttons pick
 * a mode and a level. In online play, FixedUpdate waits until the room holds two players, then
 * loads the level, assigns characters and runs a ready handshake with the other client. During
 * play, local ticks, object moves and level events are serialized as PeerMessage and raised as
 * Photon event 0. HandleActionDataReceived decodes incoming events and routes them to the peer
 * avatar, GameManager or the shared flags. Update polls those flags each frame for scoring,
 * finishing and votes, and ClearLevelStuff and DisconnectFromGame reset them.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class MultiplayerHandler : Photon.MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever handler awoke last; other classes reach this
    /// object through it.
    /// </summary>
    static public MultiplayerHandler instance;


    /// <summary>
    /// Overwritten in Awake with Application.version, so any value set in the Inspector does not
    /// survive.
    /// </summary>
    public string GameVersion;

    /// <summary>
    /// The single-player button sets this true and both online buttons set it false. It selects the
    /// scoring rate, the spawn layout, how votes resolve, and whether finishing and dying notify a
    /// peer.
    /// </summary>
    public bool _isSinglePlayer;
    
    public AudioClip DeadSound;

    public AudioClip LevelFailedSound;

    public AudioClip LevelSuccessSound;

    public GameObject MainMenu;

    public GameObject UpdateScreen;

    public GameObject LevelScreen;

    public GameObject SlowConnectionScreen;

    public GameObject noInternetWarning;

    public GameObject PlayWithFriendMenu;

    public GameObject SearchingPeerScreen;

    public List<string> LevelFiles;

    [HideInInspector]
    public List<LevelData> UserGameData;

    /// <summary>
    /// Index of the first LevelData whose isCompleted is false, or -1 from FindIndex when every
    /// level is completed.
    /// </summary>
    public int playerLastLevel;

    public Button PlayButton;

    public Button PlaySingleButton;

    public Button PlayWithFriendButton;

    public Button SwitchCharacterButton;

    public Sprite SwitchCharacterFireboy;

    public Sprite SwitchCharacterWatergirl;

    public GameObject ArrowGroup;

    public GameObject ButtonGroup;

    /// <summary>
    /// Indexed by character id. The remote avatar always uses PeerPrefabs[(myCharacter + 1) % 2],
    /// so id 0 pairs with peer prefab 1 and id 1 pairs with peer prefab 0.
    /// </summary>
    public GameObject[] PlayerPrefabs;

    public GameObject[] PeerPrefabs;

    public CorgiController ThisPlayer;

    public CorgiControllerMultiplayer PeerCorgiMpCntrl;

    /// <summary>
    /// A single motion message is reused for every send; ThisPlayer_Tick overwrites only its speed,
    /// position and scaleX.
    /// </summary>
    public PeerMessage messageToSend;

    /// <summary>
    /// Time of the newest accepted motion message; older ones are dropped in
    /// HandleActionDataReceived. ClearLevelStuff resets it to 0 for each level.
    /// </summary>
    private float lastRecievedDataTime;

    public Text PeerNameLabel;

    public Text ScoreLabel;

    /// <summary>
    /// Found by name in Awake; LevelLoadComplete moves these markers onto each level's spawn
    /// points, and ReplacePeer spawns at levelStart1.
    /// </summary>
    Transform levelStart0;

    Transform levelStart1;

    /// <summary>
    /// levelId of the selected level; it is handed to PhotonRunner when joining or creating a room.
    /// </summary>
    public int currentLevel;

    /// <summary>
    /// Index into PlayerPrefabs, 0 or 1. Online, the master client takes 0 and the other client
    /// takes 1.
    /// </summary>
    public int myCharacter;

    /// <summary>
    /// The ready handshake uses three flags. IAmReady sets iAmReady and waitingForReady, and a
    /// received ReadyToStart sets peerReady. Update starts the level only when all three are true,
    /// then clears them.
    /// </summary>
    public bool iAmReady;

    public bool peerReady;

    public bool waitingForReady;

    /// <summary>
    /// SendData raises nothing unless this is true, so single-player sessions send no network
    /// traffic. HandleActionMatchStarted sets it and DisconnectFromGame clears it.
    /// </summary>
    public bool isConnected;

    /// <summary>
    /// While true, ThisPlayer_Tick broadcasts local motion.
    /// </summary>
    public bool hasLevelStarted;

    /// <summary>
    /// Tick counter that throttles motion sends: the first send happens on the fourth tick, then
    /// every third tick after that.
    /// </summary>
    private int waitCount;

    /// <summary>
    /// Both gate flags are set from outside this class. When both are true, Update treats the local
    /// side as finished and clears them, so the finish fires once.
    /// </summary>
    public bool RedGateOpened;

    public bool BlueGateOpened;

    /// <summary>
    /// Online, LevelFinished runs only after both IAmFinished and PeerFinished are true; the peer
    /// flag arrives as a LevelFinished message.
    /// </summary>
    public bool IAmFinished;

    public bool PeerFinished;

    /// <summary>
    /// ClearLevelStuff sets this to 100 for each level. While countTime is on it loses 1 point
    /// every second online, or every 2 seconds solo, and LevelFinished adds 100. Nothing clamps it,
    /// so it can go negative.
    /// </summary>
    public int currentScore;

    public int totalScore;

    bool countTime;

    /// <summary>
    /// Accumulates deltaTime and is zeroed after each point is deducted.
    /// </summary>
    float passedTime;

    /// <summary>
    /// While true, FixedUpdate shows the searching screen and polls the room's player count.
    /// </summary>
    public bool searchingForPeer;

    public bool peerFound;

    /// <summary>
    /// The other player in the room. It is set on join or connect and cleared on disconnect, and
    /// its name is shown in results, so online result code expects it to be non-null.
    /// </summary>
    PhotonPlayer peer;

    public GameObject singlePlayerRestartButton;

    public GameObject multiplayerRestartButton;

    public Text[] titleTextArr;

    /// <summary>
    /// Set only by the friend button; PlayFriendLevel starts polling without calling
    /// JoinRandomRoom.
    /// </summary>
    public bool isPlayWithFriendGame;

    public bool waitingForRestart;

    public bool waitingForNextLevel;

    /// <summary>
    /// Vote state shared by the next-level and restart prompts. PlayerVote and the Vote message
    /// fill it, and ResetVoteFlags clears it after each decision.
    /// </summary>
    bool hasPlayerVoted;

    bool hasPeerVoted;

    bool playerVote;

    bool peerVote;


    /// <summary>
    /// Looked up again by name in every ResetPlayer call.
    /// </summary>
    public GameObject levelStart;


    public GameObject peerStart;

    public GameObject connectingToServerPanel;


    /// <summary>
    /// When true, each spawn parents darknessRingTrns to the new local player so the ring follows
    /// it.
    /// </summary>
    public bool darknessRingActive;

    public Transform darknessRingTrns;

    /// <summary>
    /// Current level file name. ChangeLevelNameTitles uses its length to cut the last four
    /// characters off for display.
    /// </summary>
    public string currLevelNameStr;

    /// <summary>
    /// Button of the level in play; RestartLevel, NextLevel, StartLevelThingies and LevelFinished
    /// read its level data.
    /// </summary>
    LevelButton currentLevelButton;




    #region Firebase

    /// <summary>
    /// Returns the authenticated social user name unless it equals the literal compared below;
    /// otherwise it returns the Photon player name. The setter writes only the Photon name, so the
    /// getter can still return the social name afterwards.
    /// </summary>
    private string LocalUserName
    {
        get
        {
            if (Social.localUser.authenticated)
            {
                if (Social.localUser.userName != "LERPZ")
                {
                    return Social.localUser.userName;
                }
                else
                {
                    return PhotonNetwork.playerName;
                }
            }
            else
            {
                return PhotonNetwork.playerName;
            }


        }

        set
        {
            PhotonNetwork.playerName = value;
        }
    }

    #endregion Firebase

    /// <summary>
    /// Tracks which character solo mode currently controls for SwitchCharacterPressed. It is reset
    /// to true whenever a solo player is spawned or a solo level starts.
    /// </summary>
    bool _isCurrentFireboy = true;

    void Awake()
    {
        instance = this;

        GameVersion = Application.version;


        GameCenterInitActions();


        // Subscribes to every Photon event, whatever its code. OnDestroy removes the handler so a
        // destroyed object is not called back.
        PhotonNetwork.OnEventCall += this.HandleActionDataReceived;
        UpdateScreen.SetActive(true);
        MainMenu.SetActive(true);
        LevelScreen.SetActive(false);
        SlowConnectionScreen.SetActive(false);
        // Leaves any pause state left over from the GUI manager before the menu is shown.
        if (Singleton<GUIManager>.Instance.PauseScreen.activeInHierarchy)
        {
            Singleton<GUIManager>.Instance.SetPause(false);
        }
        // Both start markers must exist when Awake runs, because ClearLevel and ResetPlayer use
        // them immediately.
        levelStart0 = GameObject.Find("LevelStart0").transform;
        levelStart1 = GameObject.Find("LevelStart1").transform;
        // ClearLevel spawns a player and then hides its Head and Body, leaving a character hidden
        // behind the menu.
        ClearLevel();
        PlayButton.onClick.AddListener(PlayButtonPressed);
        PlaySingleButton.onClick.AddListener(PlaySingleButtonPressed);
        PlayWithFriendButton.onClick.AddListener(PlayWithFriendButtonPressed);
        // Must be created before any tick can reach ThisPlayer_Tick, which writes into it.
        messageToSend = new PeerMessage((byte)PeerMessage.PeerMessageType.PlayerMotion);
        // In the Playground scene, the hidden player is destroyed and replaced with a freshly
        // spawned one.
        if (SceneManager.GetActiveScene().name == "Playground")
        {
            ResetPlayer();
        }
    }

    void OnDestroy()
    {
        PhotonNetwork.OnEventCall -= this.HandleActionDataReceived;
    }


    void Start()
    {

    }

    void InitializeFirebase()
    {

    }

    #region EndlessMode


    public void CountTime()
    {
        countTime = true;
    }

    public void DontCountTime()
    {
        countTime = false;
    }

    #endregion EndlessMode



    /// <summary>
    /// Destroys the loaded level, resets all per-level flags, and respawns and hides the local
    /// player, in that order.
    /// </summary>
    void ClearLevel()
    {

        GameObject.Find("LevelStart0").transform.position = levelStart0.transform.position;
        GameObject.Find("LevelStart1").transform.position = levelStart1.transform.position;
        PersistentSingleton<LevelController>.Instance.DestroyLevel();
        ClearLevelStuff();
        ResetPlayer();
        // Hides the Head and Body children of the player that ResetPlayer just spawned.
        StopPlayer();
    }

    /// <summary>
    /// Matchmaking is detected by polling here rather than in a Photon callback. The first physics
    /// step that sees two players clears searchingForPeer, so the match starts only once.
    /// </summary>
    void FixedUpdate()
    {
        if (searchingForPeer)
        {
            SearchingPeerScreen.SetActive(true);
            // The room is null until the join completes, so polling keeps going until then.
            if (PhotonNetwork.room != null)
            {
                if (PhotonNetwork.room.PlayerCount == 2)
                {
                    Debug.Log("MultiHandler : OnJoinedRoom PhotonNetwork.playerCount = 2  ");
                    searchingForPeer = false;
                    peerFound = true;
                    SearchingPeerScreen.SetActive(false);
                    HandleActionMatchStarted();
                }
            }
        }
    }

    void OnCreatedRoom()
    {
        Debug.Log("MultiHandler : OnCreatedRoom ");
    }

    /// <summary>
    /// Picks any listed player whose ID differs from the local one. In a room of two that is the
    /// peer; if the local player is alone, peer keeps its previous value.
    /// </summary>
    void OnJoinedRoom()
    {
        Debug.Log("MultiHandler : OnJoinedRoom ");

        if (PhotonNetwork.room != null)
        {
            Debug.Log("MultiHandler : OnJoinedRoom PhotonNetwork.playerList  " + PhotonNetwork.playerList.Length);
            foreach (var player in PhotonNetwork.playerList)
            {
                if (player.ID != PhotonNetwork.player.ID)
                {
                    peer = player;
                }
            }
        }       
    }

    /// <summary>
    /// When no room can be joined at random, a new room is created through PhotonRunner using
    /// currentLevel, and this client waits in it.
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("MultiHandler : OnPhotonRandomJoinFailed ");
        PhotonRunner.instance.CreateRoom(currentLevel);
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("MultiHandler : OnPhotonPlayerConnected ");
        peer = player;
    }

    /// <summary>
    /// Losing the other player ends the session with a popup and a full teardown through
    /// PeerDisconnected.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("MultiHandler : OnPhotonPlayerDisconnected ");
        peer = null;
        PeerDisconnected();
    }


    void Update()
    {
        // Pressing P sets the global time scale to 0, which freezes deltaTime-based motion and
        // WaitForSeconds coroutines.
        if (Input.GetKeyUp(KeyCode.P))
        {
            UnityEngine.Time.timeScale = 0;
        }
        // The handshake is complete: scoring starts, motion broadcasting is enabled and the peer's
        // name is shown.
        if (waitingForReady && iAmReady && peerReady)
        {
            waitingForReady = false;
            iAmReady = false;
            peerReady = false;
            hasLevelStarted = true;
            countTime = true;
            PeerNameLabel.text = peer.name;
            PersistentSingleton<LevelController>.Instance.ResetSplashes();
        }
            
        // Example online: after 3.5 seconds of play the score drops from 100 to 97. passedTime is
        // set to 0 rather than reduced by the interval, so any overshoot is discarded and at most
        // one point is lost per frame.
        if (countTime)
        {
            passedTime += UnityEngine.Time.deltaTime;
            if (_isSinglePlayer)
            {
                if (passedTime >= 2f)
                {
                    currentScore -= 1;
                    passedTime = 0f;
                }
            }
            else
            {
                if (passedTime >= 1f)
                {
                    currentScore -= 1;
                    passedTime = 0f;
                }
            }
        }
        ScoreLabel.text = currentScore.ToString();
        // Online, the local finish is recorded and announced to the peer. Solo, the level finishes
        // immediately.
        if (RedGateOpened && BlueGateOpened)
        {
            RedGateOpened = false;
            BlueGateOpened = false;
            if (!_isSinglePlayer)
            {
                IAmFinished = true;                
                SendLevelFinished();
            }
            else
            {
                LevelFinished();
            }           
        }
            

        if (IAmFinished && PeerFinished)
        {
            IAmFinished = false;
            PeerFinished = false;
            LevelFinished();
        }

        // Online, each side's tick or cross is shown as soon as that side has voted. Once both
        // have voted, two yes votes load the next level after 3 seconds and anything else
        // disconnects.
        if (waitingForNextLevel)
        {
            if (!_isSinglePlayer)
            {
                if (hasPlayerVoted)
                {
                    PersistentSingleton<LevelController>.Instance.PlayerOk.SetActive(playerVote);
                    PersistentSingleton<LevelController>.Instance.PlayerNotOk.SetActive(!playerVote);
                }
                if (hasPeerVoted)
                {
                    PersistentSingleton<LevelController>.Instance.PeerOk.SetActive(peerVote);
                    PersistentSingleton<LevelController>.Instance.PeerNotOk.SetActive(!peerVote);
                }
            }          
            if (hasPeerVoted && hasPlayerVoted)
            {
                if (peerVote && playerVote)
                {
                    StartCoroutine(NextLevelCo());
                }
                else
                {
                    DisconnectFromGame(true);
                }
                // Also clears waitingForNextLevel and waitingForRestart, so this decision runs
                // only once.
                ResetVoteFlags();
            }
        }

        // Restart voting works the same way as next-level voting, but with a 1-second delay before
        // the level reloads.
        if (waitingForRestart)
        {
            if (!_isSinglePlayer)
            {
                if (hasPlayerVoted)
                {
                    PersistentSingleton<LevelController>.Instance.PlayerRestartOk.SetActive(playerVote);
                    PersistentSingleton<LevelController>.Instance.PlayerRestartNotOk.SetActive(!playerVote);
                }
                if (hasPeerVoted)
                {
                    PersistentSingleton<LevelController>.Instance.PeerRestartOk.SetActive(peerVote);
                    PersistentSingleton<LevelController>.Instance.PeerRestartNotOk.SetActive(!peerVote);
                }
            }
            if (hasPeerVoted && hasPlayerVoted)
            {
                Debug.Log("peerVote RestartLevelCo "+hasPeerVoted.ToString()+"   "+ hasPlayerVoted.ToString());
                if (peerVote && playerVote)
                {
                    StartCoroutine(RestartLevelCo());
                }
                else
                {
                    DisconnectFromGame(true);
                }
                ResetVoteFlags();
            }
        }
    }

    public void ResetVoteFlags()
    {
        waitingForRestart = false;
        waitingForNextLevel = false;
        hasPlayerVoted = false;
        hasPeerVoted = false;
        playerVote = false;
        peerVote = false;
    }

    /// <summary>
    /// Online, the vote is recorded and sent as 1 for yes or 0 for no. Solo, only a yes counts, and
    /// it fills both sides so Update proceeds at once; a no changes nothing and the prompt keeps
    /// waiting.
    /// </summary>
    public void PlayerVote(bool vote)
    {
        if (!_isSinglePlayer)
        {
            hasPlayerVoted = true;
            playerVote = vote;
            SendVote((vote) ? (byte)1 : (byte)0);
        }
        else
        {
            if (vote)
            {
                hasPlayerVoted = true;
                hasPeerVoted = true;
                playerVote = true;
                peerVote = true;
            }

        }
    }

    /// <summary>
    /// Destroys the current local player and spawns fresh local and peer avatars. Solo always uses
    /// character 0 at LevelStart0 with peer prefab 1 at LevelStart1. Online, character 0 spawns at
    /// LevelStart0 with the peer at LevelStart1, and character 1 uses the reverse positions.
    /// </summary>
    public void ResetPlayer()
    {
        if (ThisPlayer != null)
        {
            Destroy(ThisPlayer.gameObject);
        }
        levelStart = GameObject.Find("LevelStart0");
        peerStart = GameObject.Find("LevelStart1");
        if (_isSinglePlayer)
        {
            // Solo always restarts as character 0, so the switch button shows the boy portrait
            // again.
            SwitchCharacterButton.image.sprite = CharacterSkinManager.instance.currentBoySkinClass.characterPortraitSprite;

            myCharacter = 0;
            _isCurrentFireboy = true;
            ThisPlayer = Instantiate(PlayerPrefabs[myCharacter], levelStart.transform.position, levelStart.transform.rotation).GetComponent<CorgiController>();
            // Every new CorgiController needs this subscription, or its motion is never sent.
            ThisPlayer.Tick += ThisPlayer_Tick;
            GameManager.Instance.Player = ThisPlayer.gameObject.GetComponent<CharacterBehavior>();
            if (darknessRingActive)
            {
                darknessRingTrns.parent = ThisPlayer.gameObject.transform;
                darknessRingTrns.localPosition = Vector3.zero;
            }
            if (PeerCorgiMpCntrl != null)
            {
                Destroy(PeerCorgiMpCntrl.gameObject);
            }
            // (myCharacter + 1) % 2 maps 0 to 1 and 1 to 0, so the peer avatar is always the other
            // character.
            PeerCorgiMpCntrl = Instantiate(PeerPrefabs[((myCharacter + 1) % 2)], peerStart.transform.position, peerStart.transform.rotation).GetComponent<CorgiControllerMultiplayer>();
            // Stamps the new avatar with the current time as its last data time.
            PeerCorgiMpCntrl.lastDataTime = UnityEngine.Time.time;
        }
        else
        {
            if (myCharacter == 0)
            {

                ThisPlayer = Instantiate(PlayerPrefabs[myCharacter], levelStart.transform.position, levelStart.transform.rotation).GetComponent<CorgiController>();
                ThisPlayer.Tick += ThisPlayer_Tick;
                GameManager.Instance.Player = ThisPlayer.gameObject.GetComponent<CharacterBehavior>();
                if (darknessRingActive)
                {
                    darknessRingTrns.parent = ThisPlayer.gameObject.transform;
                    darknessRingTrns.localPosition = Vector3.zero;
                }
                if (PeerCorgiMpCntrl != null)
                {
                    Destroy(PeerCorgiMpCntrl.gameObject);
                }
                PeerCorgiMpCntrl = Instantiate(PeerPrefabs[((myCharacter + 1) % 2)], peerStart.transform.position, peerStart.transform.rotation).GetComponent<CorgiControllerMultiplayer>();
                PeerCorgiMpCntrl.lastDataTime = UnityEngine.Time.time;

                // Both interpolation endpoints are set to the spawn point, so the remote avatar
                // stays put until its first motion message arrives.
                PeerCorgiMpCntrl._beforePos = peerStart.transform.position;
                PeerCorgiMpCntrl._destPos = peerStart.transform.position;
                PeerCorgiMpCntrl._hasControllerStarted = true;
            }
            else
            {
                ThisPlayer = Instantiate(PlayerPrefabs[myCharacter], peerStart.transform.position, peerStart.transform.rotation).GetComponent<CorgiController>();
                ThisPlayer.Tick += ThisPlayer_Tick;
                GameManager.Instance.Player = ThisPlayer.gameObject.GetComponent<CharacterBehavior>();
                if (darknessRingActive)
                {
                    darknessRingTrns.parent = ThisPlayer.gameObject.transform;
                    darknessRingTrns.localPosition = Vector3.zero;
                }
                if (PeerCorgiMpCntrl != null)
                {
                    Destroy(PeerCorgiMpCntrl.gameObject);
                }
                PeerCorgiMpCntrl = Instantiate(PeerPrefabs[((myCharacter + 1) % 2)], levelStart.transform.position, levelStart.transform.rotation).GetComponent<CorgiControllerMultiplayer>();
                PeerCorgiMpCntrl.lastDataTime = UnityEngine.Time.time;

                PeerCorgiMpCntrl._beforePos = levelStart.transform.position;
                PeerCorgiMpCntrl._destPos = levelStart.transform.position;
                PeerCorgiMpCntrl._hasControllerStarted = true;
            }
        }

        
        
    }

    

    void StopPlayer()
    {
        ThisPlayer.gameObject.transform.Find("Head").gameObject.SetActive(false);
        ThisPlayer.gameObject.transform.Find("Body").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets gravity to -15, makes the body non-kinematic and shows Head and Body, reversing the
    /// hiding done by StopPlayer.
    /// </summary>
    void StartPlayer()
    {
        ThisPlayer.Parameters.Gravity = -15f;
        ThisPlayer.GetComponent<Rigidbody2D>().isKinematic = false;
        ThisPlayer.gameObject.transform.Find("Head").gameObject.SetActive(true);
        ThisPlayer.gameObject.transform.Find("Body").gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends nothing until the level has started; after that, motion goes out unreliably at most
    /// once every three ticks through the shared messageToSend.
    /// </summary>
    private void ThisPlayer_Tick(Vector3 position, Vector2 speed, float scaleX, CorgiControllerState state)
    {
        if (hasLevelStarted)
        {
            if (waitCount == 3)
            {
                waitCount = 0;
                messageToSend.peerSpeed = speed;
                messageToSend.peerPosition = position;
                messageToSend.peerScaleX = scaleX;
                SendData(messageToSend);
            }
            waitCount++;
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so temp can still be read to place the
    /// new prefab where the old one stood. The peer is then told to swap its copy.
    /// </summary>
    void ReplacePlayer(byte id)
    {
        Debug.Log("REPLACE PLAYER");
        Transform temp = ThisPlayer.gameObject.transform;
        Destroy(ThisPlayer.gameObject);
        ThisPlayer = Instantiate(PlayerPrefabs[id], temp.position, temp.rotation).GetComponent<CorgiController>();
        ThisPlayer.Tick += ThisPlayer_Tick;
        GameManager.Instance.Player = ThisPlayer.gameObject.GetComponent<CharacterBehavior>();
        SendPlayerChange(id);
    }

    /// <summary>
    /// Ids outside PeerPrefabs are ignored. The replacement always spawns at levelStart1, whatever
    /// character it is.
    /// </summary>
    void ReplacePeer(byte id)
    {
        Debug.Log("REPLACE PeEEEEER");
        Debug.Log("Received id: " + id.ToString());
        if (id >= PeerPrefabs.Length)
        {
            return;
        }
        Destroy(PeerCorgiMpCntrl.gameObject);
        PeerCorgiMpCntrl = Instantiate(PeerPrefabs[id], levelStart1.transform.position, levelStart1.transform.rotation).GetComponent<CorgiControllerMultiplayer>();
        Debug.Log("Generated Peer Name: " + PeerCorgiMpCntrl.name);
    }

    /// <summary>
    /// Respawns first so both clients start from the spawn points, then marks local readiness,
    /// shows the sync indicator and sends ReadyToStart.
    /// </summary>
    void IAmReady()
    {
        ResetPlayer();

        iAmReady = true;
        waitingForReady = true;
        PersistentSingleton<LevelController>.Instance.WaitingForSyncIndicator.SetActive(true);
        SendPlayerReady();

    }

    /// <summary>
    /// Online, the peer is told first so both clients show the failure screen with both names.
    /// Solo, the screen gets empty names.
    /// </summary>
    public void IAmDead()
    {
        if (!_isSinglePlayer)
        {
            SendPlayerDead();
            gameObject.GetComponent<AudioSource>().PlayOneShot(DeadSound);
            StartCoroutine(LevelFailedPlaySound());
            PersistentSingleton<LevelController>.Instance.LevelFailed(PhotonNetwork.playerName, peer.NickName);
        }
        else
        {
            gameObject.GetComponent<AudioSource>().PlayOneShot(DeadSound);
            StartCoroutine(LevelFailedPlaySound());
            PersistentSingleton<LevelController>.Instance.LevelFailed("","");
        }


    }

    public void PeerHasDead()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(DeadSound);

        StartCoroutine(LevelFailedPlaySound());
        PersistentSingleton<LevelController>.Instance.LevelFailed(PhotonNetwork.playerName, peer.NickName);
    }

    /// <summary>
    /// Reports the loss for the current mode, then plays the failure sound one second after the
    /// death sound.
    /// </summary>
    IEnumerator LevelFailedPlaySound()
    {
        if (!_isSinglePlayer)
        {
            Lanterio_gameEvents.LanterioEventEndGameLevel(levelEndType.multiplayerLostGame);
        }
        else
        {
            Lanterio_gameEvents.LanterioEventEndGameLevel(levelEndType.localPlayerLostGame);
        }
        yield return new WaitForSeconds(1f);
        gameObject.GetComponent<AudioSource>().PlayOneShot(LevelFailedSound);
    }

    IEnumerator LevelSuccessPlaySound()
    {
        yield return new WaitForSeconds(1f);
        gameObject.GetComponent<AudioSource>().PlayOneShot(LevelSuccessSound);
    }

    public void PeerLevelFinished()
    {
        PeerFinished = true;
    }

    /// <summary>
    /// Answers a peer's ready with our own. Trace: the master sends DetermineCharacter 0, and the
    /// other client sets myCharacter to 1 and sends ready. The master's PeerReady then calls
    /// IAmReady, whose ready reply sets peerReady on the other client, so both satisfy Update's
    /// start condition.
    /// </summary>
    void PeerReady()
    {
        peerReady = true;
        if (!iAmReady)
        {
            IAmReady();
        }
    }

    /// <summary>
    /// Returns to the main menu from any state. It clears the level and every session flag, closes
    /// all result and loading splashes, and online also leaves Photon, forwarding the argument, and
    /// stops chat.
    /// </summary>
    public void DisconnectFromGame(bool isDisconnectFromServer)
    {
        isConnected = false;
        hasLevelStarted = false;
        waitingForReady = false;
        iAmReady = false;
        peerReady = false;
        ClearLevel();
        ResetVoteFlags();
        SearchingPeerScreen.SetActive(false);
        searchingForPeer = false;
        peerFound = false;
        PersistentSingleton<LevelController>.Instance.ContinueSplash.SetActive(false);
        PersistentSingleton<LevelController>.Instance.GameCompleteSplash.SetActive(false);
        PersistentSingleton<LevelController>.Instance.RestartSplash.SetActive(false);
        PersistentSingleton<LevelController>.Instance.LoadingScreen.SetActive(false);
        PersistentSingleton<LevelController>.Instance.CloseLevelMenu();
        MainMenu.SetActive(true);
        PlayWithFriendMenu.SetActive(false);
        Lanterio_gameEvents.LanterioEventMainMenuOpened(levelEndType.noWinner);

        if (!_isSinglePlayer)
        {
            PhotonRunner.instance.Disconnect(isDisconnectFromServer);
            PretextChatManager.instance.StopMessagingSystem();
        }
    }

    void PeerDisconnected()
    {
        GlobalPopup.SimplePopupInstance("Connection Lost", "Other player has disconnected.");
        DisconnectFromGame(true);
    }

    /// <summary>
    /// Each Level-type sender wraps one LevelMessage with a byte payload and sends it reliably; the
    /// receiving side dispatches on the message type in HandleActionDataReceived.
    /// </summary>
    void SendPlayerChange(byte id)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.ChangePlayer, id);
        SendData(message, true);
    }

    void SendDetermineCharacter(byte character)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.DetermineCharacter, character);
        SendData(message, true);
    }

    void SendPlayerReady()
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.ReadyToStart, 0);
        SendData(message, true);
    }

    void SendPlayerDead()
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.PlayerDead, 0);
        SendData(message, true);
    }

    void SendLevelFinished()
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.LevelFinished, 0);
        SendData(message, true);
    }

    void SendVote(byte vote)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.Vote, vote);
        SendData(message, true);
    }

    void SendDisconnected()
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Level);
        message.levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.Disconnected, 0);
        SendData(message, true);
    }

    /// <summary>
    /// The moved object is identified to the peer only by its GameObject name and world position.
    /// Sends are unreliable unless the caller asks otherwise.
    /// </summary>
    public void ObjectMoved(GameObject go, bool SendReliable = false)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.ObjectMotion);
        message.objectMessage = new MovingObjectMessage(go.name, go.transform.position);
        SendData(message, SendReliable);
    }

    /// <summary>
    /// Only the z Euler angle is sent, which is enough for rotation in the 2D plane.
    /// </summary>
    public void ObjectRotated(GameObject go, bool SendReliable = false)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.RotObject);
        message.rotObjectMessage = new RotatingObjectMessage(go.name, go.transform.rotation.eulerAngles.z);
        SendData(message, SendReliable);
    }

    /// <summary>
    /// Action messages carry a color or object name string and are always sent reliably.
    /// </summary>
    public void SendActivateObjectsWithColor(string color)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Action);
        message.actionMessage = new ActionMessage((byte)ActionMessage.ActionMessageType.ActivateObjectsWithColor, color);
        SendData(message, true);
    }

    public void SendDeactivateObjectsWithColor(string color)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Action);
        message.actionMessage = new ActionMessage((byte)ActionMessage.ActionMessageType.DeactivateObjectsWithColor, color);
        SendData(message, true);
    }

    public void SendGateOpened(string color)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Action);
        message.actionMessage = new ActionMessage((byte)ActionMessage.ActionMessageType.GateOpened, color);
        SendData(message, true);
    }

    public void SendGateClosed(string color)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Action);
        message.actionMessage = new ActionMessage((byte)ActionMessage.ActionMessageType.GateClosed, color);
        SendData(message, true);
    }

    public void SendCollectedDiamond(string gameobjectName)
    {
        PeerMessage message = new PeerMessage((byte)PeerMessage.PeerMessageType.Action);
        message.actionMessage = new ActionMessage((byte)ActionMessage.ActionMessageType.CollectedDiamond, gameobjectName);
        SendData(message, true);
    }

    /// <summary>
    /// Takes the character the peer did not pick, for example 0 becomes 1, then starts the ready
    /// handshake.
    /// </summary>
    void PeerDeterminedCharacter(byte character)
    {
        Debug.Log("peerdetermined    " + character.ToString());
        myCharacter = ((character + 1) % 2);
        IAmReady();
    }

    /// <summary>
    /// Only the master client announces its choice. The other client sets 1 here but becomes ready
    /// only when the DetermineCharacter message arrives. PhotonNetwork.room must be non-null.
    /// </summary>
    void DetermineMyCharacter()
    {
        if (PhotonNetwork.room.masterClientId == PhotonNetwork.player.ID)
        {
            Debug.Log("I Am the big boy!");
            myCharacter = 0;
            Debug.Log("My Character: " + myCharacter.ToString());
            SendDetermineCharacter((byte)myCharacter);
            Debug.Log("Sent Determined Character!!!" + myCharacter.ToString());
        }
        else
        {
            Debug.Log("I Am the cheeeeiiildd!");
            myCharacter = 1;
        }
    }

    /// <summary>
    /// Formats each byte as two lowercase hex digits, for example {0x0A, 0xFF} gives "0aff".
    /// </summary>
    public static string ByteArrayToString(byte[] ba)
    {
        StringBuilder hex = new StringBuilder(ba.Length * 2);
        foreach (byte b in ba)
            hex.AppendFormat("{0:x2}", b);
        return hex.ToString();
    }

    /// <summary>
    /// Every message goes out as event code 0 with default options. When isConnected is false the
    /// message is dropped without error.
    /// </summary>
    void SendData(PeerMessage message, bool isReliable = false)
    {
        if (isConnected)
        {
            var options = RaiseEventOptions.Default;
            PhotonNetwork.RaiseEvent(0, message.Serialize(), isReliable, options);
        }
    }

    public IEnumerator RestartLevelCo()
    {
        PersistentSingleton<LevelController>.Instance.RestartLoading.SetActive(true);
        yield return new WaitForSeconds(1f);
        RestartLevel();
    }

    public IEnumerator NextLevelCo()
    {
        PersistentSingleton<LevelController>.Instance.NextLevelLoading.SetActive(true);
        yield return new WaitForSeconds(3f);
        NextLevel();
    }

    public void UpdateComplete()
    {
        GetLastLevel();
    }

    /// <summary>
    /// FindIndex returns the first matching index, so this is the earliest uncompleted level.
    /// </summary>
    public void GetLastLevel()
    {
        playerLastLevel = UserGameData.FindIndex(delegate (LevelData a) {
            return (a.isCompleted == false);
        });
    }

    /// <summary>
    /// Moves the shared start markers onto the loaded level's spawn markers and destroys those
    /// markers' parent objects. This has to happen before ResetPlayer so the spawns use the new
    /// positions.
    /// </summary>
    public void LevelLoadComplete()
    {
        if (GameObject.Find("Levelstart_Fireboy") != null)
        {
            GameObject.Find("LevelStart0").transform.position = (GameObject.Find("Levelstart_Fireboy").transform.position);
            Destroy(GameObject.Find("Levelstart_Fireboy").transform.parent.gameObject);
        }
        else
        {
            Debug.Log("LevelStart_Fireboy_New not found!!!");
        }
        if (GameObject.Find("Levelstart_Watergirl") != null)
        {
            GameObject.Find("LevelStart1").transform.position = (GameObject.Find("Levelstart_Watergirl").transform.position);
            Destroy(GameObject.Find("Levelstart_Watergirl").transform.parent.gameObject);
        }
        else
        {
            Debug.Log("LevelStart_Watergirl_New not found!!!");
        }

        if (!_isSinglePlayer)
        {
            // Online, the character must be decided before ResetPlayer, because myCharacter picks
            // the spawn point and prefab.
            DetermineMyCharacter();
            PersistentSingleton<LevelController>.Instance.LoadingPeerDataIndicator.SetActive(true);
            ResetPlayer();
        }
        else
        {
            LevelScreen.SetActive(false);
            MainMenu.SetActive(false);
            PersistentSingleton<LevelController>.Instance.LoadingScreen.SetActive(false);
            CountTime();
            ResetPlayer();
        }
    }

    /// <summary>
    /// Turning darkness off also detaches the ring, so it is not destroyed along with a later
    /// destroyed player.
    /// </summary>
    public void DarkLevelActivate(bool isDarknessActive)
    {
        darknessRingActive = isDarknessActive;
        darknessRingTrns.gameObject.SetActive(isDarknessActive);
        if (!isDarknessActive)
        {
            darknessRingTrns.parent = null;
        }
    }

    /// <summary>
    /// Adds the 100-point completion bonus, so finishing with 62 left reports 162, then reports the
    /// win with both names online or empty names solo.
    /// </summary>
    void LevelFinished()
    {
        currentScore += 100;
        StartCoroutine(LevelSuccessPlaySound());
        if (!_isSinglePlayer)
        {
            Lanterio_gameEvents.LanterioEventEndGameLevel(levelEndType.multiplayerWonGame);
            PersistentSingleton<LevelController>.Instance.LevelFinished(currentLevelButton._myLevelData.levelName, PhotonNetwork.playerName, peer.name, currentScore);
        }
        else
        {
            Lanterio_gameEvents.LanterioEventEndGameLevel(levelEndType.localPlayerWonGame);
            PersistentSingleton<LevelController>.Instance.LevelFinished(currentLevelButton._myLevelData.levelName, "", "", currentScore);
        }        
    }

    /// <summary>
    /// Resets all per-level flags. It sets the score to 100 and recalculates totalScore as the sum
    /// of every LevelData score.
    /// </summary>
    void ClearLevelStuff()
    {
        iAmReady = false;
        peerReady = false;
        waitingForReady = false;
        hasLevelStarted = false;
        waitCount = 0;
        lastRecievedDataTime = 0;
        RedGateOpened = false;
        BlueGateOpened = false;
        IAmFinished = false;
        PeerFinished = false;

        waitingForRestart = false;
        waitingForNextLevel = false;
        hasPlayerVoted = false;
        hasPeerVoted = false;
        playerVote = false;
        peerVote = false;

        countTime = false;
        currentScore = 100;
        totalScore = UserGameData.Sum(a => a.score);
        PeerNameLabel.text = "";
        SlowConnectionScreen.SetActive(false);
        ResetVoteFlags();
    }

    /// <summary>
    /// Reloads the current level with fresh state; the title is updated first because
    /// ChangeLevelNameTitles needs currLevelNameStr.
    /// </summary>
    public void RestartLevel()
    {
        Debug.Log(" 1 RestartLevel   :  " + currentLevelButton._myLevelData.levelName);
        currLevelNameStr = currentLevelButton._myLevelData.levelName;
        ChangeLevelNameTitles(currLevelNameStr);
        ClearLevelStuff();
        PersistentSingleton<LevelController>.Instance.ResetSplashes();
        PersistentSingleton<LevelController>.Instance.LoadLevel(currentLevelButton._myLevelData.levelName);
    }

    /// <summary>
    /// When LevelController returns no following button, the current level loads again, and
    /// currentLevelButton changes only when a next button exists.
    /// </summary>
    public void NextLevel()
    {
        LevelButton nextButton = PersistentSingleton<LevelController>.Instance.GetNextLevelsButton(currentLevelButton);
        string nextLevelName;
        if (nextButton == null)
        {
            nextButton = currentLevelButton;
        }
        else
        {
            currentLevelButton = nextButton;
        }
        nextLevelName = nextButton._myLevelData.levelName;
        currLevelNameStr = nextLevelName;
        ChangeLevelNameTitles(currLevelNameStr);
        Debug.Log("Load NextLevel  :  " + nextLevelName);
        ClearLevelStuff();
        currentLevel = nextButton.levelId;
        PersistentSingleton<LevelController>.Instance.LoadLevel(nextLevelName);
    }





    #region Button Callback

    /// <summary>
    /// Sets up an online random match and hides the character-switch control, which is used only in
    /// solo. The level list is refreshed for the selection that follows.
    /// </summary>
    void PlayButtonPressed()
    {
               

        isPlayWithFriendGame = false;
        _isSinglePlayer = false;

        SwitchCharacterButton.transform.parent.gameObject.SetActive(false);
        Lanterio_gameEvents.LanterioEventStartNewMultiplayerSession(levelEndType.noWinner);

        PersistentSingleton<LevelController>.Instance.RefreshLevelItems();
    }

    void PlayWithFriendButtonPressed()
    {
               
        
        isPlayWithFriendGame = true;
        _isSinglePlayer = false;

        SwitchCharacterButton.transform.parent.gameObject.SetActive(false);

        Lanterio_gameEvents.LanterioEventStartNewMultiplayerSession(levelEndType.noWinner);

        PersistentSingleton<LevelController>.Instance.RefreshLevelItems();
    }

    /// <summary>
    /// Only logs the disconnect; no reconnect attempt is made here.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        Debug.Log("WARN : ! Photon disconnected. Trying to reconnect to server");
    }

    void OnJoinedLobby()
    {
        connectingToServerPanel.SetActive(false);
    }

    /// <summary>
    /// Solo mode stops chat, shows the switch control and opens the level list directly.
    /// </summary>
    void PlaySingleButtonPressed()
    {
               
        
        isPlayWithFriendGame = false;
        _isSinglePlayer = true;
        SwitchCharacterButton.transform.parent.gameObject.SetActive(true);
        PretextChatManager.instance.StopMessagingSystem();

        singlePlayerRestartButton.SetActive(false);
        multiplayerRestartButton.SetActive(true);

        PersistentSingleton<LevelController>.Instance.RefreshLevelItems();
        LevelScreen.SetActive(true);
    }

    /// <summary>
    /// No room is joined here; this only records the level and starts the FixedUpdate poll, which
    /// starts the match once the room holds two players.
    /// </summary>
    public void PlayFriendLevel(LevelButton levelButton)
    {
        singlePlayerRestartButton.SetActive(false);
        multiplayerRestartButton.SetActive(true);


        LevelScreen.SetActive(false);
        currentLevelButton = levelButton;
        currentLevel = currentLevelButton.levelId;
        searchingForPeer = true;
        peerFound = false;
    }

    /// <summary>
    /// Online, a failed JoinRandomRoom shows an error popup and no search starts. Solo, the level
    /// loads at once with the boy as the controlled character.
    /// </summary>
    public void PlayLevel(LevelButton levelButton)
    {
        singlePlayerRestartButton.SetActive(false);
        multiplayerRestartButton.SetActive(true);

        currentLevel = levelButton.levelId;
        currentLevelButton = levelButton;

        if (!_isSinglePlayer)
        {
            LevelScreen.SetActive(false);
            if (PhotonRunner.instance.JoinRandomRoom(levelButton.levelId))
            {
                searchingForPeer = true;
                peerFound = false;
            }
            else
            {
                GlobalPopup.SimplePopupInstance("Error", "There was an error while connecting to the main server. Please wait a while, then try again.");
            }
        }
        else
        {
            SwitchCharacterButton.image.sprite = CharacterSkinManager.instance.currentBoySkinClass.characterPortraitSprite;
            _isCurrentFireboy = true;
            myCharacter = 0;
            StartLevelThingies();
            LevelScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Solo only: the two characters trade places. For example, with the boy at (2,1) and the
    /// companion at (8,3), the local player becomes character 1 at (8,3) and the companion becomes
    /// prefab 0 at (2,1), both with z forced to 0. Both avatars must exist.
    /// </summary>
    public void SwitchCharacterPressed()
    {
        int switchTo1 = -1;
        int switchTo2 = -1;
        Transform thisPlayerTrns = ThisPlayer.gameObject.transform;
        Transform peerTrns = PeerCorgiMpCntrl.gameObject.transform;
        if (_isCurrentFireboy)
        {
            SwitchCharacterButton.image.sprite = CharacterSkinManager.instance.currentGirlSkinClass.characterPortraitSprite;
            switchTo1 = 1;
            switchTo2 = 0;
            _isCurrentFireboy = false;
        }
        else
        {
            SwitchCharacterButton.image.sprite = CharacterSkinManager.instance.currentBoySkinClass.characterPortraitSprite;
            switchTo1 = 0;
            switchTo2 = 1;
            _isCurrentFireboy = true;
        }
        Destroy(ThisPlayer.gameObject);
        Destroy(PeerCorgiMpCntrl.gameObject);
        ThisPlayer = Instantiate(PlayerPrefabs[switchTo1], new Vector3(peerTrns.position.x, peerTrns.position.y, 0), peerTrns.rotation).GetComponent<CorgiController>();
        ThisPlayer.Tick += ThisPlayer_Tick;
        GameManager.Instance.Player = ThisPlayer.gameObject.GetComponent<CharacterBehavior>();
        myCharacter = switchTo1;
        if (darknessRingActive)
        {
            darknessRingTrns.parent = ThisPlayer.gameObject.transform;
            darknessRingTrns.localPosition = Vector3.zero;
        }
        PeerCorgiMpCntrl = Instantiate(PeerPrefabs[switchTo2], new Vector3(thisPlayerTrns.position.x, thisPlayerTrns.position.y, 0), thisPlayerTrns.rotation).GetComponent<CorgiControllerMultiplayer>();
    }

    #endregion

    public void OpenRateUs()
    {
        Application.OpenURL("market://details?id=com.eltevel.firegirlWaterboy");
    }

    public void OpenLeaderboards()
    {
            
        }

    void GameCenterInitActions()
    {
        
    }

    void OnApplicationFocus(bool pauseStatus)
    {

    }

    /// <summary>
    /// Enables sending before loading, so messages produced during the load are not dropped.
    /// </summary>
    void HandleActionMatchStarted()
    {
        isConnected = true;
        Debug.Log(" 2a HandleActionMatchStarted   :  ");
        StartLevelThingies();
    }

    /// <summary>
    /// Cuts from index currLevelNameStr.Length - 4, so callers must set currLevelNameStr to the
    /// same string first. A 10-character name keeps 6 characters, and names under 4 characters
    /// throw.
    /// </summary>
    void ChangeLevelNameTitles(string name)
    {
        name = name.Remove((currLevelNameStr.Length - 4));
        for (int i = 0; i < titleTextArr.Length; i++)
        {
            titleTextArr[i].text = name;
        }
    }

    /// <summary>
    /// Shows the loading screens, hides the menus and asks LevelController to load the level;
    /// online, the chat system is started too.
    /// </summary>
    void StartLevelThingies()
    {
        currLevelNameStr = currentLevelButton._myLevelData.levelName;
        ChangeLevelNameTitles(currLevelNameStr);
        PersistentSingleton<LevelController>.Instance.LoadingScreen.SetActive(true);
        PersistentSingleton<LevelController>.Instance.LoadingLevelIndicator.SetActive(true);
        MainMenu.SetActive(false);
        LevelScreen.SetActive(false);
        Debug.Log(" 2a StartLevelThingies   :  " + currLevelNameStr);
        PersistentSingleton<LevelController>.Instance.LoadLevel(currentLevelButton._myLevelData.levelName);
        if (!_isSinglePlayer)
        {
            PretextChatManager.instance.StartMessagingSystem();
        }
    }

    /// <summary>
    /// Handles every Photon event regardless of event code. Content is cast directly to byte[], and
    /// messages that fail validation are ignored.
    /// </summary>
    void HandleActionDataReceived(byte eventcode, object content, int senderid)
    {
        byte[] receivedBytes = (byte[])content;
        if (receivedBytes != null)
        {
            PeerMessage message = PeerMessage.Deserialize(receivedBytes);
            if (message.isValid)
            {
                switch (message.messageType)
                {
                    case (byte)PeerMessage.PeerMessageType.PlayerMotion:
                        // Out-of-order motion is discarded: with the last accepted time at 5.2, a
                        // message stamped 5.1 is dropped, while one stamped 5.2 is accepted.
                        if (lastRecievedDataTime <= message.Time)
                        {
                            lastRecievedDataTime = message.Time;
                            PeerCorgiMpCntrl.HandleMessage(message);
                        }
                        break;
                    case (byte)PeerMessage.PeerMessageType.ObjectMotion:
                        GameManager.Instance.PeerObjectMoved(message.objectMessage);
                        break;
                    case (byte)PeerMessage.PeerMessageType.Action:
                        switch (message.actionMessage.messagetype)
                        {
                            case (byte)ActionMessage.ActionMessageType.ActivateObjectsWithColor:
                                GameManager.Instance.PeerLeverActivated(message.actionMessage.message);
                                break;
                            case (byte)ActionMessage.ActionMessageType.DeactivateObjectsWithColor:
                                GameManager.Instance.PeerLeverDeactivated(message.actionMessage.message);
                                break;
                            case (byte)ActionMessage.ActionMessageType.GateOpened:
                                GameManager.Instance.PeerGateOpened(message.actionMessage.message);
                                break;
                            case (byte)ActionMessage.ActionMessageType.GateClosed:
                                GameManager.Instance.PeerGateClosed(message.actionMessage.message);
                                break;
                            case (byte)ActionMessage.ActionMessageType.CollectedDiamond:
                                GameManager.Instance.PeerCollectedDiamond(message.actionMessage.message);
                                break;
                        }
                        break;
                    case (byte)PeerMessage.PeerMessageType.Level:
                        switch (message.levelMessage.messagetype)
                        {
                            case (byte)LevelMessage.LevelMessageType.ChangePlayer:
                                ReplacePeer(message.levelMessage.message);
                                break;
                            case (byte)LevelMessage.LevelMessageType.DetermineCharacter:
                                PeerDeterminedCharacter(message.levelMessage.message);
                                break;
                            case (byte)LevelMessage.LevelMessageType.ReadyToStart:
                                PeerReady();
                                break;
                            case (byte)LevelMessage.LevelMessageType.PlayerDead:
                                PeerHasDead();
                                break;
                            case (byte)LevelMessage.LevelMessageType.LevelFinished:
                                PeerLevelFinished();
                                break;
                            case (byte)LevelMessage.LevelMessageType.Vote:
                                hasPeerVoted = true;
                                // Any payload other than 1 counts as a no vote.
                                peerVote = message.levelMessage.message == 1;
                                break;
                            case (byte)LevelMessage.LevelMessageType.Disconnected:
                                PeerDisconnected();
                                break;
                        }
                        break;
                    case (byte)PeerMessage.PeerMessageType.RotObject:
                        // Rotation messages go to the PeerObjectMoved overload that takes a
                        // RotatingObjectMessage.
                        GameManager.Instance.PeerObjectMoved(message.rotObjectMessage);
                        break;
                }
            }
        }
    }

    public void Time()
    {
            
    }

}
