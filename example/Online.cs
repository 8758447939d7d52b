// The online part of the Game scene: the online panel and its room list, the region panel,
// PhotonRunner and the PUN helpers, the chat bubbles; and the Photon demo's own scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Twelve region codes. Each code's position sets where its toggle lands in the four-column
    /// grid built below.
    /// </summary>
    static readonly CloudRegionCode[] Regions = { CloudRegionCode.asia, CloudRegionCode.au, CloudRegionCode.cae, CloudRegionCode.eu, CloudRegionCode.@in, CloudRegionCode.jp, CloudRegionCode.ru, CloudRegionCode.rue, CloudRegionCode.sa, CloudRegionCode.kr, CloudRegionCode.us, CloudRegionCode.usw };

    /// <summary>
    /// Needs canvas to hold "HUD" and "MainMenu" children, which Find looks up by name. It also
    /// needs mh's PlayButton and PlayWithFriendButton already set, because their click lists get
    /// listeners here.
    /// </summary>
    static void Online(Transform canvas, MultiplayerHandler mh, LevelController levels, GameObject connecting, PretextChatManager chat)
    {
        var runner = Go("PhotonRunner").AddComponent<PhotonRunner>();
        // The connection status label goes on the HUD rather than on the online panel.
        runner.connectionText = Label("Connection", canvas.Find("HUD"), -400, 280, "", 500);
        Go("SupportLogger").AddComponent<SupportLogger>();

        GameObject entryPrefab;
        // The room entry is built inside the asset scope with no parent, as the list manager's
        // prefab. Its button calls EnterGameRoom on that same entry component.
        using (Engine.AssetScope())
        {
            entryPrefab = Ui("RoomEntry", null, 0, 0, 600, 60);
            var entry = entryPrefab.AddComponent<MultiplayerGameRoomEntry>();
            entry.GameNameTxt = Label("RoomName", entryPrefab.transform, -150, 0, "", 250);
            entry.GameLevelTxt = Label("RoomLevel", entryPrefab.transform, 120, 0, "", 150);
            entry.lockSymbolGo = Ui("Lock", entryPrefab.transform, 260, 0, 40, 40, false);
            entryPrefab.AddComponent<Button>().onClick.AddPersistentListener(entry, "EnterGameRoom");
        }

        var online = Panel("OnlinePanel", canvas.Find("MainMenu"), false);
        mh.PlayWithFriendMenu = online; // the panel that DisconnectFromGame closes
        var list = online.AddComponent<Lanterio_MultiplayerListManager>();
        online.AddComponent<ShowStatusWhenConnecting>();
        online.AddComponent<ServerTime>();
        var name = Label("PlayerName", online.transform, -400, 300);
        name.gameObject.AddComponent<PlayerNameText>();
        var nameField = Ui("Player Name", online.transform, -400, 240, 300, 50).AddComponent<InputField>();
        // Ending an edit in the name field calls PhotonRunner.ChangePlayerName.
        nameField.onEndEdit.AddPersistentListener(runner, "ChangePlayerName");
        // The list manager gets the entry prefab and this parent, whose layout stacks entries
        // vertically 10 apart.
        var rooms = Ui("Rooms", online.transform, 0, 0, 600, 400, false);
        rooms.AddComponent<VerticalLayoutGroup>().spacing = 10;
        list.roomEntryUiPrefab = entryPrefab;
        list.roomEntryParentTrns = rooms.transform;
        list.searchingForGameTextGo = Label("Searching", online.transform, 0, 220, "Searching for games").gameObject;
        list.searchingPeerScreenMessageText = Label("SearchingMessage", online.transform, 0, -250, "", 600);
        // This is the same panel Game gives MultiplayerHandler as connectingToServerPanel, so both
        // components hold one object.
        list.connectingToServerScreen = connecting;
        list.quickConnectButton = Button("Quick Connect", online.transform, 450, 200, 220, 60, null, Call(list, "JoinQuickGame"));
        Button("Refresh", online.transform, 450, 120, 220, 60, null, Call(list, "RefreshRoomList"));
        Button("Close Online", online.transform, 560, 300, 160, 60, "Close", Call(list, "DisconnectMultiplayerServerAndDeactivate"));

        // The password prompt sits inside the online panel and starts hidden. Ending an edit
        // records the password; Join calls CheckPasswordAndJoinRoom.
        var ask = Panel("AskPassword", online.transform, false);
        list.askPasswordPanel = ask;
        list.askPasswordRoomNameTxt = Label("AskRoomName", ask.transform, 0, 150);
        Ui("Password", ask.transform, 0, 50, 300, 50).AddComponent<InputField>().onEndEdit.AddPersistentListener(list, "RecordPasswordInput");
        Button("Join Room", ask.transform, -150, -100, 200, 70, "Join", Call(list, "CheckPasswordAndJoinRoom"));
        Button("Cancel Password", ask.transform, 150, -100, 200, 70, "Cancel", Call(list, "ClosePasswordPanel"));

        var create = Panel("CreateGame", online.transform, false);
        // Create Game shows the create panel directly through SetActive(true), while closing it
        // goes through the list manager's CloseCreateGamePanel.
        Button("Open Create", online.transform, 450, 40, 220, 60, "Create Game", Call(create, "SetActive", true));
        list.createGamePanel = create;
        list.levelNumberTxt = Label("RoomLevelNumber", create.transform, 0, 200, "1");
        // The bool picks the direction: false steps to the previous level number, true to the
        // next. The label starts at "1".
        Button("Previous Level", create.transform, -150, 200, 100, 60, "<", Call(list, "GoNextPrevLevelNumber", false));
        Button("Next Level", create.transform, 150, 200, 100, 60, ">", Call(list, "GoNextPrevLevelNumber", true));
        list.roomNameInFld = Ui("Room Name", create.transform, 0, 100, 300, 50).AddComponent<InputField>();
        list.roomNameInFld.onEndEdit.AddPersistentListener(list, "ChangeRoomName");
        var passwordGroup = Ui("PasswordGroup", create.transform, 0, 20, 320, 70, false);
        // The CanvasGroup wraps the password field so the list manager can act on the whole group
        // at once.
        list.passwordInputCg = passwordGroup.AddComponent<CanvasGroup>();
        list.roomPasswordInFld = Ui("Room Password", passwordGroup.transform, 0, 0, 300, 50).AddComponent<InputField>();
        list.roomPasswordInFld.onEndEdit.AddPersistentListener(list, "ChangeRoomPassword");
        list.isPrivateToggle = Ui("Private", create.transform, 0, -60, 60, 60).AddComponent<Toggle>();
        list.isPrivateToggle.onValueChanged.AddPersistentListener(list, "LockOpenGameRoom");
        list.createGameButton = Button("Create", create.transform, -150, -200, 200, 70, null, Call(list, "CreateSpecialRoom"));
        Button("Close Create", create.transform, 150, -200, 200, 70, "Close", Call(list, "CloseCreateGamePanel"));

        // Play and Play With Friend open the online panel as well as what MultiplayerHandler does
        mh.PlayButton.onClick.AddPersistentListener(online, "SetActive", true);
        mh.PlayWithFriendButton.onClick.AddPersistentListener(online, "SetActive", true);

        // regions
        var regionPanel = Panel("RegionPanel", online.transform, false);
        var regions = Go("ServerRegionManager").AddComponent<ServerRegionManager>();
        regions.regionSelectPanelGo = regionPanel;
        regions.dropDownLstGo = Ui("RegionList", regionPanel.transform, 0, 0, 800, 500, false);
        regions.currentRegionLabelTxt = Label("CurrentRegion", online.transform, -400, 180);
        regions.selectedEntryRegionLabelTxt = Label("SelectedRegion", regionPanel.transform, 0, 300);
        var group = regions.dropDownLstGo.AddComponent<ToggleGroup>();
        // ToArray runs the lazy Select at once, so every toggle and ServerRegionEntry exists
        // before the array is stored. All toggles share one ToggleGroup, so only one region can be
        // on at a time.
        regions.regionEntriesArr = Regions.Select((code, i) =>
        {
            // Column is i % 4 and row is i / 4, spaced 200 and 100 apart. Index 5, jp, lands in
            // column 1, row 1, at x -100 and y 50.
            var t = Ui("Region " + code, regions.dropDownLstGo.transform, -300 + (i % 4) * 200, 150 - (i / 4) * 100, 180, 60).AddComponent<Toggle>();
            Label("Label", t.transform, 0, 0, code.ToString(), 180, 60);
            t.group = group;
            var entry = t.gameObject.AddComponent<ServerRegionEntry>();
            entry._myRegionCode = code;
            return entry;
        }).ToArray();
        Button("Regions", online.transform, 450, -40, 220, 60, null, Call(regions, "OpenServerRegionPanel", true));
        // Connect runs ConnectActual first and then closes the region panel; Close only closes it.
        Button("Connect Region", regionPanel.transform, -150, -280, 220, 60, "Connect", Call(regions, "ConnectActual"), Call(regions, "OpenServerRegionPanel", false));
        Button("Close Regions", regionPanel.transform, 150, -280, 220, 60, "Close", Call(regions, "OpenServerRegionPanel", false));

        connecting.transform.SetParent(online.transform, false); // the connecting screen belongs to the online panel, over all of it

        // chat bubbles
        Button("Chat", chat.transform, 560, -180, 120, 60, null, Call(chat.pretextChatMEssageGrid, "SetActive", true));
        // One bubble button per BubbleMessageType value, in enum order, 100 apart starting at x
        // -250; the fourth, i = 3, sits at x 50.
        var types = (BubbleMessageType[])Enum.GetValues(typeof(BubbleMessageType));
        for (int i = 0; i < types.Length; i++)
        {
            var b = Ui("Bubble " + i, chat.pretextChatMEssageGrid.transform, -250 + i * 100, 0, 90, 60);
            // Pressing any bubble hides the message grid that the Chat button opens.
            b.AddComponent<Button>().onClick.AddPersistentListener(chat.pretextChatMEssageGrid, "SetActive", false);
            var bubble = b.AddComponent<BubbleMessageButton>();
            bubble._myMessageType = types[i];
            bubble._myText = Label("Label", b.transform, 0, 0, "", 90, 60);
        }
    }

    /// <summary>The Photon demo's scene: a floor, a camera, Demo2DJumpAndRun and the "Physics Box" prefab it names.</summary>
    static void Demo2DJumpAndRun()
    {
        // "Physics Box" is registered under its bare name, with no group prefix, unlike the level
        // pieces.
        using (Engine.AssetScope())
        {
            var box = new GameObject("Physics Box");
            Box(box, 1, 1);
            box.AddComponent<Rigidbody2D>().freezeRotation = true;
            box.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Physics Box");
            Resources.Register("Physics Box", box);
        }
        var camera = Go("Main Camera");
        // The camera sits at y 3 and looks toward the scene from z -10.
        camera.transform.position = new Vector3(0, 3, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 5;
        // A floor centred at y -0.5 with height 1 has its top at y 0, if its box is centred on the
        // object.
        var floor = Go("Floor", null, 0, -0.5f);
        Box(floor, 20, 1);
        floor.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Floor");
        Go("Demo2DJumpAndRun").AddComponent<Demo2DJumpAndRun>();
        Go("ConnectAndCreateRoom").AddComponent<DemoConnect>();
    }
}

/// <summary>The host's part of the demo, as a demo's connect script does it: connect, then create a room.</summary>
public class DemoConnect : MonoBehaviour
{
    /// <summary>
    /// Connects to the Photon cloud region with the best ping, using "1.0" as the game version.
    /// </summary>
    void Start() => PhotonNetwork.ConnectToBestCloudServer("1.0");
    /// <summary>
    /// A null room name lets the Photon server pick one, and the room holds at most four players.
    /// </summary>
    void OnJoinedLobby() => PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 4 }, TypedLobby.Default);
}
