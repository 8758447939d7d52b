// Stand-in for Photon PUN classic and its cloud, which can't be had here: an in-process cloud with
// regions, a lobby room list, rooms with custom properties, players and a master client, events
// and RPCs, PUN's callbacks sent by name to every behaviour, and one simulated remote player
// (PhotonNetwork.Remote) that the host and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: its entries enumerate as DictionaryEntry.</summary>
    public class Hashtable : System.Collections.Hashtable
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }
        public new object this[object key] { get => ContainsKey(key) ? base[key] : null; set => base[key] = value; }
    }
}

namespace Photon
{
    /// <summary>PUN's MonoBehaviour: gives the object's PhotonView.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView view;
        /// <summary>
        /// A missing PhotonView is added to the object here, where PUN's getter gives null when the
        /// object has none.
        /// </summary>
        public PhotonView photonView => view != null ? view : (view = GetComponent<PhotonView>() ?? gameObject.AddComponent<PhotonView>());
    }
}

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, none = 4 }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum ClientState { Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver, QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster, ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer, Authenticating }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }

public class TypedLobby
{
    public string Name = "";
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true, IsOpen = true;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();
}

public class PhotonPlayer
{
    public int ID { get; }
    public bool IsLocal { get; }
    public string NickName { get; set; } = "";
    public string name { get => NickName; set => NickName = value; }
    public string UserId { get; set; } = "";
    public PhotonPlayer(bool isLocal, int id, string name) { IsLocal = isLocal; ID = id; NickName = name; }
    public override string ToString() => $"#{ID:00} '{NickName}'";
}

public class RoomInfo
{
    public string Name { get; internal set; }
    public string name => Name;
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; } = new ExitGames.Client.Photon.Hashtable();
    public byte MaxPlayers { get; internal set; }
    public bool IsOpen { get; internal set; } = true;
    public bool IsVisible { get; internal set; } = true;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    public int PlayerCount => players.Count;
    public int playerCount => players.Count;
}

public class Room : RoomInfo
{
    internal int masterId;
    public int masterClientId => masterId;
}

public struct PhotonMessageInfo
{
    public PhotonPlayer sender { get; }
    public int timestamp { get; }
    public PhotonView photonView { get; }
    public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view) { sender = player; this.timestamp = timestamp; photonView = view; }
}

public class PhotonView : Photon.MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters) => PhotonNetwork.SendRpc(this, methodName, target, parameters);

    // Runs a [PunRPC] method of this object's behaviours, with the PhotonMessageInfo as last argument when it takes one.
    internal void Execute(string methodName, object[] parameters, PhotonPlayer sender)
    {
        foreach (var b in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (var m in b.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                var ps = m.GetParameters();
                var args = parameters.ToList();
                if (ps.Length == args.Count + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) args.Add(new PhotonMessageInfo(sender, PhotonNetwork.ServerTimestamp, this));
                // A name or argument count that matches no [PunRPC] method is skipped without a
                // message, where PUN logs an error.
                if (ps.Length == args.Count) m.Invoke(b, args.ToArray());
            }
    }
}

/// <summary>PUN's settings: the best region is remembered in PlayerPrefs.</summary>
public class ServerSettings : ScriptableObject
{
    public const string KeyBestRegion = "PUNCloudBestRegion";
    public static void ResetBestRegionCodeInPreferences() => PlayerPrefs.DeleteKey(KeyBestRegion);
}

/// <summary>PUN's support logger component.</summary>
public class SupportLogging : UnityEngine.MonoBehaviour
{
    public bool LogTrafficStats;
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);
    static EventCallback onEventCall;
    public static event EventCallback OnEventCall { add { Check(); onEventCall += value; } remove { Check(); onEventCall -= value; } }

    static int generation = -1;
    static PhotonPlayer localPlayer;
    static Room currentRoom;
    static bool connected, inLobby;
    static CloudRegionCode region = CloudRegionCode.none;
    static readonly List<Room> cloudRooms = new List<Room>();
    static readonly Queue<Action> pending = new Queue<Action>();
    static int serverTimeOffset;

    static void Check()
    {
        if (generation == UnityEngine.Engine.Generation) return;
        generation = UnityEngine.Engine.Generation;
        localPlayer = new PhotonPlayer(true, 1, "");
        currentRoom = null; connected = inLobby = false; region = CloudRegionCode.none;
        cloudRooms.Clear(); pending.Clear(); onEventCall = null; serverTimeOffset = 0;
        Remote.Reset();
    }
    // Callbacks arrive on later frames, as from a server, through a hidden dispatcher object.
    static void Later(Action a)
    {
        pending.Enqueue(a);
        if (GameObject.Find("PhotonMono") == null)
        {
            var go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<PhotonDispatcher>();
        }
    }
    internal static void Dispatch()
    {
        Check();
        int n = pending.Count;
        for (int i = 0; i < n && pending.Count > 0; i++) pending.Dequeue()();
    }
    static void Callback(string name, params object[] args) => UnityEngine.Engine.SendToAll(name, args);

    public static PhotonPlayer player { get { Check(); return localPlayer; } }
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static Room room { get { Check(); return currentRoom; } }
    public static PhotonPlayer[] playerList => room == null ? new PhotonPlayer[0] : room.players.ToArray();
    public static int playerCount => room?.PlayerCount ?? 0;
    public static bool connectedAndReady { get { Check(); return connected; } }
    public static bool inRoom => room != null;
    public static bool insideLobby { get { Check(); return inLobby; } }
    public static bool isMasterClient => room != null && room.masterClientId == localPlayer.ID;
    public static CloudRegionCode CloudRegion { get { Check(); return connected ? region : CloudRegionCode.none; } }
    /// <summary>
    /// Only Connected or Disconnected is reported: while a connect waits for its callback on a
    /// later frame this says Disconnected, where PUN says Connecting.
    /// </summary>
    public static ConnectionState connectionState { get { Check(); return connected ? ConnectionState.Connected : ConnectionState.Disconnected; } }
    public static ClientState connectionStateDetailed { get { Check(); return !connected ? ClientState.PeerCreated : currentRoom != null ? ClientState.Joined : inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster; } }
    /// <summary>The server's clock: this machine's tick count plus the offset learnt at connect or fetch.</summary>
    public static int ServerTimestamp { get { Check(); return Environment.TickCount + serverTimeOffset; } }
    /// <summary>The cloud's clock runs this far ahead of the machine's (ms).</summary>
    public const int CloudClockOffset = 1500;
    public static void FetchServerTimestamp() { Check(); if (connected) serverTimeOffset = CloudClockOffset; }
    /// <summary>The rooms the lobby lists (visible ones).</summary>
    public static RoomInfo[] GetRoomList() { Check(); return inLobby ? cloudRooms.Where(r => r.IsVisible).Cast<RoomInfo>().ToArray() : new RoomInfo[0]; }

    /// <summary>
    /// No region is pinged: the region saved under KeyBestRegion, or eu when none is saved, is used
    /// and saved again, where PUN pings the regions to find the best one when none is saved.
    /// </summary>
    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        Check();
        var best = PlayerPrefs.HasKey(ServerSettings.KeyBestRegion) ? (CloudRegionCode)PlayerPrefs.GetInt(ServerSettings.KeyBestRegion) : CloudRegionCode.eu;
        PlayerPrefs.SetInt(ServerSettings.KeyBestRegion, (int)best);
        return Connect(best);
    }
    public static bool ConnectToRegion(CloudRegionCode code, string gameVersion) { Check(); return Connect(code); }
    static bool Connect(CloudRegionCode code)
    {
        if (connected) return false;
        Later(() =>
        {
            connected = true; region = code; serverTimeOffset = CloudClockOffset;
            Callback("OnConnectedToMaster");
            inLobby = true; Callback("OnJoinedLobby"); Callback("OnReceivedRoomListUpdate");
        });
        return true;
    }
    public static void Disconnect()
    {
        Check();
        if (!connected) return;
        if (currentRoom != null) LeaveRoom(false);
        connected = false; inLobby = false;
        Later(() => Callback("OnDisconnectedFromPhoton"));
    }

    public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        Check();
        if (!connected || currentRoom != null) return false;
        if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString("N").Substring(0, 8);
        if (cloudRooms.Any(r => r.Name == roomName)) return true; // a taken name: refused (PUN says so in a callback the game has no handler for)
        var r = new Room { Name = roomName, MaxPlayers = options?.MaxPlayers ?? 0, IsVisible = options?.IsVisible ?? true, IsOpen = options?.IsOpen ?? true, masterId = localPlayer.ID };
        // CustomRoomPropertiesForLobby is ignored, so GetRoomList and JoinRandomRoom see every
        // custom property, where PUN shows and matches in the lobby only the keys listed there.
        if (options?.CustomRoomProperties != null) foreach (DictionaryEntry e in options.CustomRoomProperties) r.CustomProperties[e.Key] = e.Value;
        r.players.Add(localPlayer);
        cloudRooms.Add(r);
        // The room, inRoom and isMasterClient take effect at once, before OnCreatedRoom and
        // OnJoinedRoom arrive on a later frame (Enter does the same for joins), where PUN sets
        // them only when the server answers.
        currentRoom = r; inLobby = false;
        Later(() => { Callback("OnCreatedRoom"); Callback("OnJoinedRoom"); });
        return true;
    }
    public static bool JoinRoom(string roomName)
    {
        Check();
        if (!connected || currentRoom != null) return false;
        var r = cloudRooms.FirstOrDefault(x => x.Name == roomName);
        if (r == null || !r.IsOpen || (r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers)) return true; // gone or full: refused, as above
        Enter(r);
        return true;
    }
    public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        Check();
        if (!connected || currentRoom != null) return false;
        var r = cloudRooms.FirstOrDefault(x => x.IsOpen && x.IsVisible && (x.MaxPlayers == 0 || x.PlayerCount < x.MaxPlayers) && (expectedMaxPlayers == 0 || x.MaxPlayers == expectedMaxPlayers)
            && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.Cast<DictionaryEntry>().All(e => Equals(x.CustomProperties[e.Key]?.ToString(), e.Value?.ToString()))));
        if (r == null) { Later(() => Callback("OnPhotonRandomJoinFailed")); return true; }
        Enter(r);
        return true;
    }
    static void Enter(Room r)
    {
        r.players.Add(localPlayer);
        currentRoom = r; inLobby = false;
        Later(() => Callback("OnJoinedRoom"));
    }
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        Check();
        if (currentRoom == null) return false;
        var r = currentRoom;
        r.players.Remove(localPlayer);
        if (r.PlayerCount == 0) cloudRooms.Remove(r);
        else if (r.masterId == localPlayer.ID) r.masterId = r.players[0].ID;
        currentRoom = null;
        // becomeInactive is ignored, and no OnLeftRoom is sent: only OnJoinedLobby follows on a
        // later frame if still connected, where PUN calls OnLeftRoom.
        Later(() => { if (connected) { inLobby = true; Callback("OnJoinedLobby"); } });
        return true;
    }

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        Check();
        if (currentRoom == null) return false;
        Remote.received.Add((eventCode, eventContent));
        return true;
    }
    internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        Check();
        Remote.rpcs.Add((method, args));
        // Buffered targets act like their plain ones: nothing is kept for players who join later,
        // where PUN replays buffered RPCs to them.
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        if (target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer) Later(() => { if (view) view.Execute(method, args, localPlayer); });
        else view.Execute(method, args, localPlayer);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        Check();
        if (!isMasterClient) return null;
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
        // The prefab is instantiated only on this machine, with group and data unused and no
        // PhotonView IDs set, where PUN creates it for every player in the room.
        return UnityEngine.Object.Instantiate(prefab, position, rotation);
    }

    /// <summary>The one simulated remote player: the host and the tests drive it.</summary>
    public static class Remote
    {
        internal static PhotonPlayer me;
        internal static readonly List<(byte code, object content)> received = new List<(byte, object)>();
        internal static readonly List<(string method, object[] args)> rpcs = new List<(string, object[])>();
        /// <summary>What the local player raised, oldest first.</summary>
        public static IReadOnlyList<(byte code, object content)> Received { get { Check(); return received; } }
        /// <summary>The RPCs the local player sent.</summary>
        public static IReadOnlyList<(string method, object[] args)> Rpcs { get { Check(); return rpcs; } }
        public static PhotonPlayer Player { get { Check(); return me; } }
        internal static void Reset() { me = new PhotonPlayer(false, 2, "Partner"); received.Clear(); rpcs.Clear(); }

        /// <summary>The remote player opens a room in the lobby, with the custom properties the game sets.</summary>
        public static Room OpenRoom(int level, string roomName = null, string password = null, bool visible = true)
        {
            Check();
            var r = new Room { Name = Guid.NewGuid().ToString("N").Substring(0, 8), MaxPlayers = 2, IsVisible = visible, masterId = me.ID };
            r.CustomProperties["l"] = level;
            r.CustomProperties["hostPlayerName"] = me.NickName;
            if (roomName != null) r.CustomProperties["rn"] = roomName;
            if (roomName != null || password != null) r.CustomProperties["pw"] = password ?? "-1234";
            r.players.Add(me);
            cloudRooms.Add(r);
            if (inLobby) Later(() => Callback("OnReceivedRoomListUpdate"));
            return r;
        }
        /// <summary>A room in the lobby that is full (two players of other people).</summary>
        public static Room OpenFullRoom(int level)
        {
            var r = OpenRoom(level, "Full Room");
            r.players.Add(new PhotonPlayer(false, 3, "Other"));
            return r;
        }
        /// <summary>The remote player joins the local player's room.</summary>
        public static bool JoinLocalRoom()
        {
            Check();
            if (currentRoom == null || currentRoom.players.Contains(me)) return false;
            currentRoom.players.Add(me);
            Later(() => Callback("OnPhotonPlayerConnected", me));
            return true;
        }
        /// <summary>The remote player leaves the room it is in.</summary>
        public static void Leave()
        {
            Check();
            foreach (var r in cloudRooms.ToList())
            {
                if (!r.players.Remove(me)) continue;
                // When the remote player was master, the master role passes on with no
                // OnMasterClientSwitched callback, which PUN sends to the players who remain.
                if (r.PlayerCount == 0) cloudRooms.Remove(r);
                else if (r.masterId == me.ID) r.masterId = r.players[0].ID;
                if (r == currentRoom) Later(() => Callback("OnPhotonPlayerDisconnected", me));
            }
        }
        /// <summary>The remote player raises an event to the local player's room.</summary>
        public static void RaiseEvent(byte code, object content)
        {
            Check();
            if (currentRoom == null || !currentRoom.players.Contains(me)) return;
            Later(() => onEventCall?.Invoke(code, content, me.ID));
        }
        /// <summary>The remote player sends an RPC to every view.</summary>
        public static void Rpc(string method, params object[] args)
        {
            Check();
            if (currentRoom == null || !currentRoom.players.Contains(me)) return;
            Later(() => { foreach (var v in UnityEngine.Object.FindObjectsOfType<PhotonView>()) v.Execute(method, args, me); });
        }
    }
}

/// <summary>PUN's hidden dispatcher object: delivers what the cloud answered, once a frame.</summary>
public class PhotonDispatcher : UnityEngine.MonoBehaviour
{
    void Update() => PhotonNetwork.Dispatch();
}
