// The host: does what the Unity player does around the game's scripts. It registers the scenes,
// runs the frame loop, turns typed commands into taps, keys and mouse moves, and prints the logs
// and what the game asks of it (quit, open a URL, load a scene).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each Host resets Engine and subscribes to its events in its constructor, so a new Host starts a
/// new run. Commands go through Do, which runs one command and then reports what the local player
/// sent.
/// </summary>
public class Host
{
    /// <summary>
    /// The foreach variable is fresh on each pass, so each registered lambda builds the scene with
    /// its own name.
    /// </summary>
    public static readonly List<string> SceneNames = new List<string> { "Splash", "Game", "SME_MainMenu2D", "SME_MapEditor2D", "SME_PlayScene2D", "SME_MainMenu", "SME_MapEditor", "Demo2DJumpAndRun" };
    readonly Action<string> output;
    public bool Quit { get; private set; }
    /// <summary>
    /// Every printed line is kept here, whether or not an output callback was given.
    /// </summary>
    public readonly List<string> Lines = new List<string>();

    /// <summary>A fresh player. The data folder is Application.persistentDataPath (kept if set before).</summary>
    public Host(Action<string> output = null)
    {
        this.output = output;
        // Reset runs before the scene builders and event handlers are added.
        Engine.Reset();
        foreach (var name in SceneNames) Engine.Scenes[name] = () => Scenes.Build(name);
        Engine.LogWritten += Print;
        Engine.QuitRequested += () => { Quit = true; Print("host: quit"); };
        Engine.UrlOpened += url => Print("host: open url " + url);
        Engine.SceneLoading += name => Print("host: load scene " + name);
        // Layers and the collision matrix are set before any scene loads, so the ProjectSettings
        // layer indices are ready when the scene builders read them.
        ProjectSettings.Apply();
    }

    void Print(string s) { Lines.Add(s); output?.Invoke(s); }

    public void Start(string scene) => Engine.LoadSceneNow(scene);
    public void End() => PlayerPrefs.Save();

    /// <summary>Runs one command line.</summary>
    public void Do(string line)
    {
        // Everything after # is ignored: "click Play # start" runs "click Play". Blank lines do
        // nothing. ReportSent sits in finally, so messages sent before a failing command are still
        // printed before the exception leaves Do.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        if (line.Length == 0) return;
        try { Command(line); }
        finally { ReportSent(); }
    }

    void Command(string line)
    {
        // Only cmd is lowercased; rest is cut from the original line after cmd's length, so names
        // keep their case: "Click New Map" gives cmd click and rest "New Map".
        string cmd = line.Split(' ')[0].ToLowerInvariant();
        string rest = line.Substring(cmd.Length).Trim();
        switch (cmd)
        {
            case "wait": Engine.Run(F(rest)); break;
            case "click": Click(rest); break;
            // press and release look up the target when the command runs, then queue the pointer
            // event for the next Step. Only press reports a tap that missed its target.
            case "press": { var target = Find(rest); Engine.QueueInput(() => Report(target, rest, EventSystem.PointerDown(Centre(target)))); Engine.Step(); break; }
            case "release": { var target = Find(rest); Engine.QueueInput(() => EventSystem.PointerUp(Centre(target))); Engine.Step(); break; }
            // key holds the key down for one Step and then releases it; keydown and keyup split
            // those two halves so a key can stay held across other commands.
            case "key": Input.PressKey(Key(rest)); Engine.Step(); Input.ReleaseKey(Key(rest)); Engine.Step(); break;
            case "keydown": Input.PressKey(Key(rest)); Engine.Step(); break;
            case "keyup": Input.ReleaseKey(Key(rest)); Engine.Step(); break;
            // mouse X Y sets the pointer's screen position; only the first two words are read.
            case "mouse": { var p = rest.Split(' '); Input.SetMousePosition(new Vector3(F(p[0]), F(p[1]), 0)); Engine.Step(); break; }
            case "mousedown": Input.SetMouseButton(int.Parse(rest), true); Engine.Step(); break;
            case "mouseup": Input.SetMouseButton(int.Parse(rest), false); Engine.Step(); break;
            case "scroll": Input.Scroll(F(rest)); Engine.Step(); break;
            // The field is found by its longest matching name. Text goes in only if Typable
            // passes, and Leave after another Step ends the edit.
            case "type": { var (go, text) = Named(rest); if (!Typable(go)) break; var f = go.GetComponent<InputField>(); f.Type(text); Engine.Step(); f.Leave(); Engine.Step(); break; }
            // slide sets the value directly, without the raycast that click and type go through.
            case "slide": { var (go, v) = Named(rest); go.GetComponent<Slider>().value = F(v); Engine.Step(); break; }
            case "gui": GUILayout.Click(rest); Engine.Step(); break;
            case "show": Print(Show()); break;
            case "peer": Peer(rest); break;
            case "buy": UnityEngine.Purchasing.Store.Purchase(rest); Engine.Step(); break;
            // An unknown command throws, and Do still reports the messages sent before it.
            default: throw new ArgumentException("unknown command: " + cmd);
        }
    }

    /// <summary>
    /// reported counts the Remote.Received entries that ReportSent has already printed.
    /// </summary>
    int reported;
    /// <summary>The simulated remote player: open LEVEL [NAME [PASSWORD]], full LEVEL, join, leave, send ..., chat MESSAGE.</summary>
    void Peer(string rest)
    {
        // "open 3 Room secret" passes level 3, the name Room and the password secret; any missing
        // name or password is passed as null.
        var a = rest.Split(' ');
        switch (a[0])
        {
            case "open": PhotonNetwork.Remote.OpenRoom(int.Parse(a[1]), a.Length > 2 ? a[2] : null, a.Length > 3 ? a[3] : null); break;
            case "full": PhotonNetwork.Remote.OpenFullRoom(int.Parse(a[1])); break;
            case "join": PhotonNetwork.Remote.JoinLocalRoom(); break;
            case "leave": PhotonNetwork.Remote.Leave(); break;
            // The message type name is parsed ignoring case and passed to ShowMessage as its int
            // value.
            case "chat": PhotonNetwork.Remote.Rpc("ShowMessage", (int)Enum.Parse(typeof(BubbleMessageType), a[1], true)); break;
            // The words after send become a PeerMessage, which is raised as event code 0.
            case "send": PhotonNetwork.Remote.RaiseEvent(0, Message(a.Skip(1).ToArray()).Serialize()); break;
            default: throw new ArgumentException("peer open|full|join|leave|send|chat");
        }
        // Every peer command is followed by one Step.
        Engine.Step();
    }

    /// <summary>A PeerMessage: motion X Y [VX VY [SCALEX]], object NAME X Y, rot NAME Z, action TYPE NAME, level TYPE [VALUE].</summary>
    public static PeerMessage Message(string[] a)
    {
        // Words are read by position, so too few words for a type throw: "object Box 1" has no Y.
        switch (a[0])
        {
            // "motion 1 2" gives position (1, 2, 0), zero speed and a scale of 1. The speed needs
            // both VX and VY, and the scale needs a sixth word. The peer is always marked grounded
            // and stamped with the current Time.time.
            case "motion":
                return new PeerMessage((byte)PeerMessage.PeerMessageType.PlayerMotion)
                {
                    peerPosition = new Vector3(F(a[1]), F(a[2]), 0), peerSpeed = a.Length > 4 ? new Vector2(F(a[3]), F(a[4])) : Vector2.zero,
                    peerScaleX = a.Length > 5 ? F(a[5]) : 1, isPeerGrounded = true, Time = Time.time
                };
            case "object": return new PeerMessage((byte)PeerMessage.PeerMessageType.ObjectMotion) { objectMessage = new MovingObjectMessage(a[1], new Vector3(F(a[2]), F(a[3]), 0)) };
            case "rot": return new PeerMessage((byte)PeerMessage.PeerMessageType.RotObject) { rotObjectMessage = new RotatingObjectMessage(a[1], F(a[2])) };
            // action and level parse the type name ignoring case and narrow it to a byte; level's
            // value defaults to 0.
            case "action": return new PeerMessage((byte)PeerMessage.PeerMessageType.Action) { actionMessage = new ActionMessage((byte)Enum.Parse(typeof(ActionMessage.ActionMessageType), a[1], true), a[2]) };
            case "level": return new PeerMessage((byte)PeerMessage.PeerMessageType.Level) { levelMessage = new LevelMessage((byte)Enum.Parse(typeof(LevelMessage.LevelMessageType), a[1], true), a.Length > 2 ? byte.Parse(a[2]) : (byte)0) };
            default: throw new ArgumentException("motion|object|rot|action|level");
        }
    }

    // What the local player sent the remote one since the last command (motion is counted, not listed).
    void ReportSent()
    {
        // Only the entries after reported are read, so each message is printed once across
        // commands. Type 1, motion, is only counted; types 2 to 5 are printed by kind; any other
        // type is skipped.
        var sent = PhotonNetwork.Remote.Received;
        int motion = 0;
        for (; reported < sent.Count; reported++)
        {
            // Each message's content is taken as a byte array for Deserialize.
            var m = PeerMessage.Deserialize(sent[reported].content as byte[]);
            switch (m.messageType)
            {
                case 1: motion++; break;
                case 3: Print($"sent: action {(ActionMessage.ActionMessageType)m.actionMessage.messagetype} {m.actionMessage.message}"); break;
                case 4: Print($"sent: level {(LevelMessage.LevelMessageType)m.levelMessage.messagetype} {m.levelMessage.message}"); break;
                case 2: Print($"sent: object {m.objectMessage.Name} {P(m.objectMessage.Position)}"); break;
                case 5: Print($"sent: rot {m.rotObjectMessage.Name} {m.rotObjectMessage.zRotation:F1}"); break;
            }
        }
        // For example, twelve motion messages since the last command print the single line "sent:
        // 12 motion messages".
        if (motion > 0) Print($"sent: {motion} motion messages");
        // RPCs use their own counter, rpcsReported, kept in the same way.
        foreach (var r in PhotonNetwork.Remote.Rpcs.Skip(rpcsReported)) Print($"sent: rpc {r.method} {string.Join(" ", r.args)}");
        rpcsReported = PhotonNetwork.Remote.Rpcs.Count;
    }
    int rpcsReported;

    /// <summary>
    /// Parsing with the invariant culture reads "1.5" the same under any system locale, including
    /// one that uses a decimal comma.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// KeyCode names are parsed ignoring case: "space" gives KeyCode.Space.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

    // "NAME VALUE": the longest prefix that names an active object.
    (GameObject, string) Named(string rest)
    {
        // The longest prefix is tried first, always leaving at least one word as the value. "Map
        // Name My Map" tries "Map Name My", then "Map Name", which matches and leaves "My Map". A
        // single word matches nothing and throws.
        var words = rest.Split(' ');
        for (int n = words.Length - 1; n >= 1; n--)
        {
            var go = FindOrNull(string.Join(" ", words.Take(n)));
            if (go != null) return (go, string.Join(" ", words.Skip(n)));
        }
        throw new ArgumentException("no active object named in: " + rest);
    }

    /// <summary>The active UI object with this name, or the active button whose label reads it.</summary>
    public static GameObject FindOrNull(string name)
    {
        // Only objects that are active in the hierarchy and not hidden by a CanvasGroup count. A
        // name match prefers an object with a Selectable, so a button beats a label with the same
        // name. Failing that, a Selectable whose child Text reads the name matches, so "click
        // Create" finds a button by its label.
        var active = Engine.AllSceneObjects().Where(g => g.activeInHierarchy && Visible(g.transform)).ToList();
        var byName = active.Where(g => g.name == name).ToList();
        var sel = byName.FirstOrDefault(g => g.GetComponent<Selectable>() != null) ?? byName.FirstOrDefault();
        if (sel != null) return sel;
        return active.FirstOrDefault(g => g.GetComponent<Selectable>() != null && g.GetComponentsInChildren<Text>().Any(t => t.text == name));
    }
    static bool Visible(Transform t)
    {
        // The walk goes from the object up to its root; a CanvasGroup with alpha 0 or less on any
        // of them hides the object.
        for (; t != null; t = t.parent) { var cg = t.GetComponent<CanvasGroup>(); if (cg != null && cg.alpha <= 0) return false; }
        return true;
    }
    public static GameObject Find(string name) => FindOrNull(name) ?? throw new ArgumentException("no active object named " + name);
    static Vector2 Centre(GameObject go)
    {
        // Non-UI objects go through Camera.main to screen pixels. UI objects use the midpoint of
        // the bottom-left and top-right world corners: corners (100, 50) and (300, 110) give (200,
        // 80).
        if (!(go.transform is RectTransform rt)) return Camera.main.WorldToScreenPoint(go.transform.position);
        var c = new Vector3[4];
        rt.GetWorldCorners(c);
        return (c[0] + c[2]) / 2;
    }

    // like a tap, typing reaches only an interactable field that a tap on it would reach
    bool Typable(GameObject go)
    {
        // The field is typable only if it is interactable and the topmost hit at its centre is the
        // field itself or one of its children.
        var hit = EventSystem.RaycastTop(Centre(go));
        if (go.GetComponent<Selectable>().IsInteractable() && hit != null && hit.transform.IsChildOf(go.transform)) return true;
        Print("host: the field " + go.name + " takes no typing");
        return false;
    }

    void Click(string name)
    {
        var target = Find(name);
        // The tap is queued and happens during the Step; Report then says whether it reached
        // nothing or landed outside the target.
        Engine.QueueInput(() => Report(target, name, EventSystem.Tap(Centre(target))));
        Engine.Step();
    }
    void Report(GameObject target, string name, GameObject hit)
    {
        // A hit on a child of the target, such as its label, counts as reaching it, and then
        // nothing is printed.
        if (hit == null) Print("host: the tap on " + name + " reached nothing");
        else if (hit != target && !hit.transform.IsChildOf(target.transform)) Print("host: the tap on " + name + " went to " + hit.name);
    }

    /// <summary>What the screen shows: active panels, texts and buttons, IMGUI labels, characters and level objects.</summary>
    public static string Show()
    {
        // The lines come in a fixed order: scene and time, the UI under each active root canvas,
        // IMGUI lines, the camera, root objects tagged Player, the grid size, the editor's current
        // object, pieces under MapRoot, root Rigidbody2D bodies, mirrors and light rays.
        var sb = new StringBuilder();
        sb.AppendLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}, time {Time.time:F2}");
        foreach (var canvas in Engine.AllSceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<Canvas>() != null && g.transform.parent == null))
            foreach (Transform panel in canvas.transform)
                ShowUi(panel, 0, sb);
        foreach (var l in GUILayout.Screen) sb.AppendLine("gui " + l);
        var cam = Camera.main;
        // depth is set before any P or Angles call below and switches them to 3D output; the UI
        // listing above does not use them.
        depth = cam != null && !cam.orthographic;
        if (cam != null) sb.AppendLine($"camera at {P(cam.transform.position)} " + (depth ? $"turned {Angles(cam.transform)}" : $"size {cam.orthographicSize:F2}"));
        foreach (var p in Engine.AllSceneObjects().Where(g => g.activeInHierarchy && g.tag == "Player" && g.transform.parent == null))
            sb.AppendLine($"character {p.name} at {P(p.transform.position)}");
        var grid = UnityEngine.Object.FindObjectOfType<SME.Grid2D>();
        // The 2D and 3D grids are each checked, and a size prints only while that grid's picture
        // is active.
        if (grid != null && grid.grid.activeSelf) sb.AppendLine($"grid {grid.GetGridSize().x} x {grid.GetGridSize().y}");
        var grid3D = UnityEngine.Object.FindObjectOfType<SME.Grid>();
        if (grid3D != null && grid3D.grid.activeSelf) sb.AppendLine($"grid {grid3D.GetGridSize().x} x {grid3D.GetGridSize().y}");
        var editor = UnityEngine.Object.FindObjectOfType<SnappyMapEditor>();
        // The simple controller is read while it is active and enabled, and its object is shown as
        // "placing"; otherwise the advanced controller's object is shown as "selected".
        var current = editor == null ? null : editor.simpleObjectPlacementController.isActiveAndEnabled ? editor.simpleObjectPlacementController.GetCurrentObject() : editor.advancedObjectPlacementController.GetCurrentObject();
        if (current != null) sb.AppendLine($"{(editor.simpleObjectPlacementController.isActiveAndEnabled ? "placing" : "selected")} {current.name} at {P(current.transform.position)} turned {Angles(current.transform)}");
        var root = GameObject.Find("MapRoot");
        if (root != null)
            foreach (Transform t in root.transform)
                if (t.gameObject.activeSelf && t.gameObject != current) sb.AppendLine($"level {t.name} at {P(t.position)}{(t.eulerAngles != Vector3.zero ? $" turned {Angles(t)}" : "")}");
        // Only root bodies not tagged Player are listed, because players already appear as
        // characters.
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.transform.parent == null && b.tag != "Player"))
            sb.AppendLine($"body {b.name} at {P(b.position)}");
        foreach (var m in UnityEngine.Object.FindObjectsOfType<SliderMirrorController>()) sb.AppendLine($"mirror {m.name} turned {Angles(m.rotatableMirrorTrns)}");
        // A ray whose first two points are equal is left out.
        foreach (var r in UnityEngine.Object.FindObjectsOfType<LightRay>()) { var line = r.GetComponent<LineRenderer>(); if (line.GetPosition(0) != line.GetPosition(1)) sb.AppendLine($"light ray from {P(line.GetPosition(0))} to {P(line.GetPosition(1))}"); }
        return sb.ToString().TrimEnd();
    }
    static bool depth; // a perspective camera: positions in 3D, turns about each axis
    static string P(Vector3 v) => depth ? $"({v.x:F2}, {v.y:F2}, {v.z:F2})" : $"({v.x:F2}, {v.y:F2})";
    static string Angles(Transform t) => depth ? $"({A(t.eulerAngles.x)}, {A(t.eulerAngles.y)}, {A(t.eulerAngles.z)})" : A(t.eulerAngles.z);
    /// <summary>
    /// The angle is rounded to whole degrees and folded into 0 to 359: -90 gives (-90 % 360 + 360)
    /// % 360 = 270, and 359.6 rounds to 360, which gives 0.
    /// </summary>
    static string A(float degrees) => (Math.Round(degrees) % 360 + 360) % 360 + "";
    /// <summary>
    /// The depth parameter is the indent level and hides the static depth field inside this method.
    /// </summary>
    static void ShowUi(Transform t, int depth, StringBuilder sb)
    {
        var go = t.gameObject;
        // An inactive or fully transparent object is skipped along with all its children.
        if (!go.activeSelf) return;
        var cg = go.GetComponent<CanvasGroup>();
        if (cg != null && cg.alpha <= 0) return;
        string pad = new string(' ', depth * 2);
        var sel = go.GetComponent<Selectable>();
        var text = go.GetComponent<Text>();
        if (sel is Button b)
        {
            var label = go.GetComponentInChildren<Text>()?.text;
            var top = EventSystem.RaycastTop(Centre(go));
            // A button shows "(locked)" when it is not interactable, or "(covered by NAME)" when
            // the topmost hit at its centre lies outside it. Its label prints only when it differs
            // from the name, and its children are not listed.
            string state = !b.IsInteractable() ? " (locked)" : top != null && !top.transform.IsChildOf(t) ? " (covered by " + top.name + ")" : "";
            sb.AppendLine($"{pad}button {go.name}{(label != null && label != go.name ? " \"" + label + "\"" : "")}{state}");
            return;
        }
        else if (sel is Toggle tg)
        {
            var label = go.GetComponentInChildren<Text>()?.text;
            // A toggle prints its label the same way a button does, followed by on or off.
            sb.AppendLine($"{pad}toggle {go.name}{(label != null && label != go.name ? " \"" + label + "\"" : "")} {(tg.isOn ? "on" : "off")}");
            return;
        }
        else if (sel is Slider sl) sb.AppendLine($"{pad}slider {go.name} {sl.value:F2}");
        else if (sel is InputField f) { sb.AppendLine($"{pad}input {go.name} \"{f.text}\""); return; }
        else if (text != null) { if (text.enabled && text.text.Length > 0) sb.AppendLine($"{pad}text {go.name}: {text.text}"); return; }
        else if (go.GetComponent<EventTrigger>() != null) sb.AppendLine($"{pad}hold {go.name}");
        else if (t.childCount > 0 && depth == 0) sb.AppendLine($"{pad}panel {go.name}");
        // Children get one more step of indent under the top level and under a Selectable; below
        // the top level, other containers add no indent, so their contents line up with them.
        foreach (Transform c in t) ShowUi(c, depth + (sel != null || depth == 0 ? 1 : 0), sb);
    }
}
