/*
 * Runs the online mode through scripted input, with "peer ..." commands acting for the partner and
 * for other rooms, and checks both what the game shows and what it sends. Online opens the menu,
 * waits for the first start and opens the online panel; Together goes on into a room with a
 * partner who has chosen a character and is ready, so level tests start from a running two-player
 * level. Sent decodes every event the other side received into PeerMessage values, and SentLevel
 * narrows these to level messages of one kind. Tests use them to check both what was sent and what
 * must not be.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    static Play Online(string data = null, System.Action before = null)
    {
        // data carries the saved state of an earlier session, and before lets a test set state,
        // such as a saved region, for the new session.
        var p = new Play(data: data, before: before);
        // The 2.5 s wait lets the first start finish before Play opens the online panel, and the
        // last 0.5 s gives it time to connect.
        return p.Do("wait 2.5", "click Play", "wait 0.5");
    }
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Each event's content is read as the raw bytes of one PeerMessage; the list is rebuilt on
    /// every call, so counts taken at two moments can be subtracted.
    /// </summary>
    static PeerMessage[] Sent() => PhotonNetwork.Remote.Received.Select(e => PeerMessage.Deserialize((byte[])e.content)).ToArray();
    /// <summary>
    /// Only messages of type 4 have their levelMessage read, and its messagetype byte is compared
    /// with the wanted kind.
    /// </summary>
    static bool SentLevel(LevelMessage.LevelMessageType t) => Sent().Any(m => m.messageType == 4 && m.levelMessage.messagetype == (byte)t);

    /// <summary>Online, in a room for level 1 that the partner joins; both ready, the level running.</summary>
    static Play Together(int level = 1)
    {
        var p = Online();
        // The partner opens a room at the given level; Refresh and a 1 s wait fill the list before
        // the entry labelled nan is tapped to join.
        p.Do("peer open " + level, "click Refresh", "wait 1", "click nan", "wait 0.2");
        Assert.NotNull(PhotonNetwork.room);
        // The partner then sends its character choice and its readiness, with a short wait after
        // each so it is handled before the next.
        p.Do("wait 0.5", "peer send level DetermineCharacter 0", "wait 0.2", "peer send level ReadyToStart", "wait 0.2");
        return p;
    }

    [Fact]
    public void OpeningTheOnlinePanelConnectsToTheSavedOrBestRegion()
    {
        using var p = new Play();
        p.Do("wait 2.5", "click Play");
        // While connecting, the ConnectingToServer screen shows; 0.2 s later it is gone, the lobby
        // is joined and, with no saved region, the region shown is eu.
        Assert.NotNull(Play.Active("ConnectingToServer"));
        p.Do("wait 0.2");
        Assert.Null(Play.Active("ConnectingToServer"));
        Assert.Equal("Connected region :  eu", Text("Connection"));
        Assert.Contains("Status: JoinedLobby", GUILayout.Screen);
        // 1499 and 1501 in the screen lines are read as 1500 before the offset line is looked for,
        // so an offset shown one off either way still matches.
        Assert.Contains("Time Offset: " + PhotonNetwork.CloudClockOffset, GUILayout.Screen.Select(l => l.Replace("1499", "1500").Replace("1501", "1500")));

        // A saved region id of 7 set before the session makes it connect to jp instead.
        using var saved = Online(before: () => PlayerPrefs.SetInt("CurrentSelectedRegionId", 7));
        Assert.Equal(CloudRegionCode.jp, PhotonNetwork.CloudRegion);
        saved.Do("click Regions");
        Assert.True(GameObject.Find("Region jp").GetComponent<Toggle>().isOn); // the region connected to
        // Connecting from the region panel without a new pick keeps the saved id.
        saved.Do("click Connect", "wait 0.2");
        Assert.Equal(7, PlayerPrefs.GetInt("CurrentSelectedRegionId"));
    }

    [Fact]
    public void APlayerNameIsMadeSavedAndChanged()
    {
        using var p = Online();
        string made = PhotonNetwork.playerName;
        // A made name is Player followed by four digits from 5000 to 8999.
        Assert.Matches("^Player[5-8][0-9]{3}$", made);
        Assert.Equal(made, Text("PlayerName"));
        // The typed name is kept in this session's data, which the next session, started with
        // p.Data, reads back as its name.
        p.Do("type Player Name Zed");
        using var next = Online(data: p.Data);
        Assert.Equal("Zed", PhotonNetwork.playerName);
        Assert.Equal("Zed", Text("PlayerName"));
    }

    [Fact]
    public void TheRoomListShowsOpenAndLockedRoomsButNotFullOnes()
    {
        using var p = Online();
        // Three rooms are offered: an open one at level 4, a locked one at level 3 named Alice and
        // a full one; only the first two are listed.
        p.Do("peer open 4", "peer open 3 Alice secret", "peer full 2", "click Refresh", "wait 1");
        var entries = Lanterio_MultiplayerListManager.instance.roomEntryLst;
        Assert.Equal(2, entries.Count);
        var alice = entries.Single(e => e.GameNameTxt.text == "Alice");
        Assert.Equal("Level  3", alice.GameLevelTxt.text);
        Assert.True(alice.lockSymbolGo.activeSelf);
        Assert.False(entries.Single(e => e != alice).lockSymbolGo.activeSelf);
    }

    [Fact]
    public void QuickConnectPicksALevelOneRoomThenTheLowestOpenOneElseCreatesOne()
    {
        using var p = Online();
        // With rooms at levels 5, 1 and 2, Quick Connect joins the level-one room.
        p.Do("peer open 5", "peer open 1", "peer open 2", "click Refresh", "wait 1", "click Quick Connect", "wait 0.2");
        Assert.Equal(1, (int)PhotonNetwork.room.CustomProperties["l"]);
        using var lowest = Online();
        // Without a level-one room, the lowest level open wins: 2 rather than 5.
        lowest.Do("peer open 5", "peer open 2", "click Refresh", "wait 1", "click Quick Connect", "wait 0.2");
        Assert.Equal(2, (int)PhotonNetwork.room.CustomProperties["l"]);
        using var locked = Online();
        locked.Do("peer open 1 Alice secret", "peer open 2", "click Refresh", "wait 1", "click Quick Connect", "wait 0.2");
        Assert.Equal(2, (int)PhotonNetwork.room.CustomProperties["l"]); // not the locked level-one room
        using var none = Online();
        // With no rooms listed, Quick Connect creates a level-one room and waits for a partner,
        // with no demo boxes made.
        none.Do("click Refresh", "wait 1", "click Quick Connect", "wait 0.2");
        Assert.Equal(1, (int)PhotonNetwork.room.CustomProperties["l"]);
        Assert.Equal("-1234", PhotonNetwork.room.CustomProperties["pw"]);
        Assert.True(Play.Handler.searchingForPeer);
        Assert.Empty(Object.FindObjectsOfType<Lanterio_physicsBlocks>()); // no demo boxes in the game
    }

    [Fact]
    public void CreatingARoomUsesTheSavedNameAndPasswordAndTheLevelTapped()
    {
        using var p = Online();
        // The room's name and password are typed with Private on; one tap of < shows level 38 in
        // the picker.
        p.Do("click Create Game", "type Room Name Den", "click Private", "type Room Password pw1", "click <");
        Assert.Equal("38", Text("RoomLevelNumber"));
        // The room's level comes from the level tapped, 1, not from the 38 shown in the picker.
        p.Do("click Create", "click 1", "wait 0.2");
        var room = PhotonNetwork.room;
        Assert.Equal("Den", room.CustomProperties["rn"]);
        Assert.Equal("pw1", room.CustomProperties["pw"]);
        Assert.Equal(1, room.CustomProperties["l"]);
        Assert.True(Play.Handler.searchingForPeer);
        Assert.NotNull(Play.Active("SearchingPeerScreen"));

        // A later session keeps the saved name and password, but with Private off the password
        // field takes no typing and the room does not get the saved password.
        using var next = Online(data: p.Data);
        next.Do("click Create Game", "type Room Password other");
        Assert.True(next.Logged("host: the field Room Password takes no typing")); // the private toggle is off
        Assert.Equal("pw1", PlayerPrefs.GetString("PrivateRoomPassword"));
        next.Do("click Create", "click 1", "wait 0.2");
        Assert.Equal("Den", PhotonNetwork.room.CustomProperties["rn"]);
        Assert.Equal("-1234", PhotonNetwork.room.CustomProperties["pw"]); // the private toggle is off
    }

    [Fact]
    public void JoiningAnOpenRoomIsImmediateALockedOneAsksThePassword()
    {
        using var p = Online();
        p.Do("peer open 2 Alice secret", "click Refresh", "wait 1", "click Alice");
        // A locked room opens a password prompt that names the room.
        Assert.Equal("Alice", Text("AskRoomName"));
        p.Do("type Password wrong", "click Join", "wait 0.4");
        // A wrong password joins no room and shows the error popup; after closing it the player
        // can tap the room again and join with the right password.
        Assert.Null(PhotonNetwork.room);
        Assert.Equal("The password is invalid. Please try again!", Text("Popup Description"));
        p.Do("click Close Popup", "wait 0.4", "click Alice", "type Password secret", "click Join", "wait 0.2");
        Assert.NotNull(PhotonNetwork.room);
        // Joining takes the level from the room, 2 here.
        Assert.Equal(2, Play.Handler.currentLevel);
    }

    [Fact]
    public void ARegionChoiceIsSavedDisconnectsAndTheNextConnectGoesThere()
    {
        using var p = Online();
        p.Do("click Regions");
        Assert.True(GameObject.Find("Region eu").GetComponent<Toggle>().isOn);
        Assert.Equal("Europe", Text("SelectedRegion"));
        // Picking kr and Connect saves its id, 11, and disconnects; reopening the online panel
        // then connects to kr.
        p.Do("click Region kr", "click Connect", "wait 0.2");
        Assert.Equal(11, PlayerPrefs.GetInt("CurrentSelectedRegionId"));
        Assert.False(PhotonNetwork.connectedAndReady);
        p.Do("click Close Online", "wait 0.2", "click Play", "wait 0.3");
        Assert.Equal(CloudRegionCode.kr, PhotonNetwork.CloudRegion);

        var manager = ServerRegionManager.instance;
        // Every region code must come back unchanged from its id, so the two lookups stay each
        // other's inverse.
        foreach (CloudRegionCode code in System.Enum.GetValues(typeof(CloudRegionCode)))
            Assert.Equal(code, manager.RegionIdToCode(manager.CodeToRegionId(code)));
    }

    [Fact]
    public void ATwoPlayerLevelStartsAfterTheHandshakeAndMotionGoesBothWays()
    {
        using var p = Together();
        Assert.False(SentLevel(LevelMessage.LevelMessageType.DetermineCharacter)); // the partner is the master client
        Assert.True(SentLevel(LevelMessage.LevelMessageType.ReadyToStart));
        // After the partner's ReadyToStart the level runs, and this side plays character 1,
        // WaterGirl, with the partner's name shown.
        Assert.True(Play.Handler.hasLevelStarted);
        Assert.DoesNotContain(GUILayout.Screen, l => l.StartsWith("Connecting")); // in a room: no more status
        Assert.Equal(1, Play.Handler.myCharacter);
        Assert.Equal(CharacterType.WaterGirl, Play.Handler.ThisPlayer.GetComponent<Lanterio_characterType>().thisCharacterType);
        Assert.Equal("Partner", Text("Peer Name"));
        // Counting before and after the wait counts only the type-1 messages sent during those 0.8
        // s.
        int before = Sent().Count(m => m.messageType == 1);
        p.Do("wait 0.8");
        Assert.InRange(Sent().Count(m => m.messageType == 1) - before, 12, 15); // every third tick
        // The message gives position -5, -2.9 and speed 3, 0; the partner, starting at -8, moves
        // towards -5 over several frames instead of jumping there.
        p.Do("peer send motion -5 -2.9 3 0", "wait 0.08");
        var partner = Play.Handler.PeerCorgiMpCntrl.transform;
        Assert.InRange(partner.position.x, -7.9f, -5.1f); // on its way from -8
        p.Do("wait 0.2");
        Assert.True(partner.position.x > -5);                // beyond: extrapolating with its speed
        var sprite = partner.GetComponent<PeerMovementController>().characterFlipableSpriteArr[0];
        Assert.False(sprite.flipX);
        // A negative speed turns the partner round, which flips its sprite.
        p.Do("peer send motion -6 -2.9 -3 0", "wait 0.3");
        Assert.True(sprite.flipX);                             // it turned round
        p.Do("wait 3");
        Assert.True(partner.position.x > -8.5f);               // no more messages: it slows to a stop
    }

    [Fact]
    public void ThePartnersDiamondsAndGatesActHere()
    {
        using var p = Together();
        // The partner collecting diamond R33 removes it here too, leaving two, and adds to this
        // side's score.
        p.Do("peer send action CollectedDiamond R33", "wait 0.1");
        Assert.Equal(2, GameObject.Find("MapRoot").GetComponentsInChildren<Diamond>().Count());
        Assert.True(Play.Handler.currentScore >= 199);
        // A gate the partner opens is marked open on this side as well.
        p.Do("peer send action GateOpened Gates_GateBlue", "wait 0.1");
        Assert.True(Play.Handler.BlueGateOpened);
    }

    [Fact]
    public void ThePartnersLeversButtonsMovesAndTurnsActHere()
    {
        using var p = Together(2);
        var root = GameObject.Find("MapRoot").transform;
        Transform Named(string n) => root.GetComponentsInChildren<Transform>().First(t => t.name == n);
        // Both activations come from the partner, and after 4 s they have raised both doors here.
        p.Do("peer send action ActivateObjectsWithColor Lever_1", "peer send action ActivateObjectsWithColor Button_2", "wait 4");
        Assert.Equal(2f, Named("Door_1").position.y, 1);
        Assert.Equal(2f, Named("Door_2").position.y, 1);
        Assert.False(SentLevel(LevelMessage.LevelMessageType.Vote) || Sent().Any(m => m.messageType == 3)); // not sent back
        // A deactivation from the partner releases Button_2 here and lowers Door_2 again.
        p.Do("peer send action DeactivateObjectsWithColor Button_2", "wait 4"); // the partner steps off the button
        Assert.False(Named("Button_2").GetComponent<PushoverController>().activated);
        Assert.Equal(-2f, Named("Door_2").position.y, 1);
        var box = root.GetComponentInChildren<MovableObject>();
        // Object positions and rotations from the partner are applied to the piece with the same
        // name, so names must match on both sides.
        p.Do($"peer send object {box.name} 8.5 -3", "wait 0.1");
        Assert.Equal(8.5f, box.transform.position.x, 1);
        var pivot = root.GetComponentInChildren<RotatableObject>();
        p.Do($"peer send rot {pivot.name} 30", "wait 0.1");
        Assert.Equal(30f, pivot.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void FinishingTogetherNeedsBothVotesToContinue()
    {
        using var p = Together();
        p.Do("peer send action GateOpened Gates_GateRed").WalkTo(8).Do("wait 0.3"); // the partner at the red gate, this player at the blue one
        // Reaching a gate sends LevelFinished at once, but Continue appears only once the
        // partner's LevelFinished has arrived too.
        Assert.True(SentLevel(LevelMessage.LevelMessageType.LevelFinished));
        Assert.Null(Play.Active("Continue"));
        p.Do("peer send level LevelFinished", "wait 0.1");
        Assert.NotNull(Play.Active("Continue"));
        Assert.Equal(1, Object.FindObjectOfType<Example>().ShowCount); // an online win shows an interstitial
        p.Do("click Continue", "wait 0.1");
        // Continue sends this side's vote and shows PlayerOk; the partner's yes, then about 3.3 s,
        // bring up level 2.
        Assert.True(SentLevel(LevelMessage.LevelMessageType.Vote));
        Assert.True(GameObject.Find("PlayerOk").activeSelf);
        p.Do("peer send level Vote 1", "wait 3.3");
        Assert.Equal("Level 2", Text("Level Title"));


        using var no = Together();
        // The same finish, but the partner votes 0.
        no.Do("peer send action GateOpened Gates_GateRed").WalkTo(8).Do("wait 0.3", "peer send level LevelFinished", "wait 0.1", "click Continue", "peer send level Vote 0", "wait 0.2", "click Play Single");
        Assert.NotNull(Play.Active("Close Levels")); // a no from either goes back to the menu
    }

    [Fact]
    public void ThePartnerDyingFailsTheLevelLeavingEndsTheGame()
    {
        using var p = Together();
        // The partner's death fails the level here, offering Restart Online and sending the
        // partner back to its start.
        p.Do("peer send level PlayerDead", "wait 0.5");
        Assert.NotNull(Play.Active("Restart Online"));
        Assert.Equal(-8f, Play.Handler.PeerCorgiMpCntrl.transform.position.x, 2); // the partner back at its own start
        // The partner leaving drops the room and shows Connection Lost.
        p.Do("peer leave", "wait 0.1");
        Assert.Equal("Connection Lost", Text("Popup Title"));
        Assert.Null(PhotonNetwork.room);
        p.Do("click Close Popup", "wait 0.4", "click Play Single");
        // After closing the popup, Play Single must lead to the level list without any host line
        // about a tap.
        Assert.DoesNotContain(p.Host.Lines, l => l.StartsWith("host: the tap"));
        Assert.NotNull(Play.Active("Close Levels"));
    }

    [Fact]
    public void ChatBubblesShowOverTheSenderOnBothSidesAndGo()
    {
        using var p = Together();
        p.Do("click Chat", "wait 0.1", "click Good Job", "wait 0.1");
        // A chat pick goes out as a ShowMessage RPC and shows a bubble following this player's
        // character.
        Assert.Equal("ShowMessage", PhotonNetwork.Remote.Rpcs.Last().method);
        var bubble = Object.FindObjectOfType<MessageTextEntry>();
        Assert.Equal("Good Job", bubble.GetComponentInChildren<Text>().text);
        Assert.Same(Play.Handler.ThisPlayer.transform, bubble.characterToFollowTrns);
        // A partner's chat shows over the partner's character; all bubbles are gone within 3.5 s.
        p.Do("peer chat Hello", "wait 0.1");
        var theirs = Object.FindObjectsOfType<MessageTextEntry>().Single(b => b.GetComponentInChildren<Text>().text == "Hello");
        Assert.Same(Play.Handler.PeerCorgiMpCntrl.transform, theirs.characterToFollowTrns);
        p.Do("wait 3.5");
        Assert.Empty(Object.FindObjectsOfType<MessageTextEntry>());
    }

    [Fact]
    public void PushedObjectsAndTheTurnedMirrorAreSentToThePartner()
    {
        using var p = Together(2);
        Play.Put(new Vector3(0.9f, -2.9f, 0));
        // Pushing the slider from x 0.9 must send a RotObject message with the pivot's name and
        // its current angle.
        p.Do("press Right", "wait 2", "release Right", "wait 0.3");
        var pivot = GameObject.Find("MapRoot").GetComponentInChildren<RotatableObject>().transform;
        var rotation = Sent().Last(m => m.messageType == (byte)PeerMessage.PeerMessageType.RotObject);
        Assert.Equal(pivot.name, rotation.rotObjectMessage.Name);
        Assert.Equal(pivot.eulerAngles.z, rotation.rotObjectMessage.zRotation, 1);
        Play.Put(new Vector3(8.4f, -2.9f, 0));
        // Pushing the box from 8.4 sends ObjectMotion messages, the last of which has the box's
        // name and final x.
        p.Do("press Right", "wait 1", "release Right", "wait 0.3");
        var box = GameObject.Find("MapRoot").GetComponentInChildren<MovableObject>();
        var motion = Sent().Last(m => m.messageType == (byte)PeerMessage.PeerMessageType.ObjectMotion);
        Assert.Equal(box.name, motion.objectMessage.Name);
        Assert.Equal(box.transform.position.x, motion.objectMessage.Position.x, 2);
    }

    [Fact]
    public void TheDemosMasterClientCreatesSixPhysicsBoxesOnJoining()
    {
        using var p = new Play("Demo2DJumpAndRun");
        p.Do("wait 3");
        // Show lists one line per body with its position; the demo's master client must have made
        // six boxes after 3 s.
        var boxes = p.Show().Split('\n').Where(l => l.StartsWith("body Physics Box(Clone)")).ToArray();
        Assert.Equal(6, boxes.Length);
        Assert.Equal(2, boxes.Count(l => l.EndsWith(", 0.50)"))); // resting on the floor, three high
    }
}
