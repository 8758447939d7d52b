// The map editor scenes: SME_MapEditor2D and SME_MapEditor (the editor with its panels, in 2D over the
// game's level pieces and in 3D over plain shapes), SME_PlayScene2D (a saved map played with the
// example player) and SME_MainMenu. Blank placeholder art.
using System.Collections.Generic;
using System.Reflection;
using SME;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>A value the scene keeps in a serialized field that the script does not make public.</summary>
    static void Serialized(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

    /// <summary>The grid: an Obstruction2D of the default map size with the tiled grid picture as its child.</summary>
    static GameObject Grid2DPrefab()
    {
        // Built only inside MapEditor's Engine.AssetScope block and then stored as the 2D map
        // manager's gridPrefab, so the scene holds it as a template that the manager refers to.
        var go = new GameObject("Grid2D");
        var obstruction = go.AddComponent<Obstruction2D>();
        // The size is set through Serialized because the fields need not be public; 24 by 14 are
        // also the starting values of the Width and Height sliders on the new map panel.
        Serialized(obstruction, "sizeX", 24);
        Serialized(obstruction, "sizeY", 14);
        var grid = Go("Grid", go.transform);
        // The tiled picture gets an unlit transparent material named Grid; Host.Show prints the
        // grid size only while this child is active.
        grid.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "Grid" };
        go.AddComponent<Grid2D>().grid = grid;
        return go;
    }

    /// <summary>A gizmo: one handle per axis, each a box on the axis layer that the editor's rays pick.</summary>
    static GameObject Gizmo(string name, params (AxisComponent.Axis axis, Vector3 centre, Vector3 size)[] handles)
    {
        // Each handle tuple becomes one child named after its axis, so a gizmo has at most one
        // child per axis that is passed in.
        var go = new GameObject(name);
        foreach (var (axis, centre, size) in handles)
        {
            var h = Go(axis.ToString(), go.transform);
            h.layer = LayerMask.NameToLayer("SME_Axis");
            h.transform.localPosition = centre;
            // The colour follows the axis: X red, Y green, and anything else, which here is only
            // Z, blue; each handle gets a new material of its own.
            h.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Color")) { name = axis.ToString(), color = axis == AxisComponent.Axis.X ? Color.red : axis == AxisComponent.Axis.Y ? Color.green : Color.blue };
            // The BoxCollider's size, not the renderer, sets the area a ray can pick, so a thin
            // box such as the 2D Y handle (0.05 wide) is harder to hit than the X handle (0.15).
            h.AddComponent<BoxCollider>().size = size;
            h.AddComponent<AxisComponent>().axis = axis;
        }
        return go;
    }

    /// <summary>The editor's example player: steps one cell in play mode; a label, a play-only torch and a box in edit mode.</summary>
    static void Player2D()
    {
        var go = new GameObject("Player2D");
        Box(go, 0.8f, 0.8f);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Player2D");
        // blockingLayer is a bit mask holding one bit at the Ground layer's index: Ground = 8
        // gives 1 << 8 = 256. ProjectSettings.Apply must run first, or Ground is still 0 and the
        // mask is 1, the Default layer.
        go.AddComponent<Player2DExample>().blockingLayer = 1 << ProjectSettings.Ground;
        go.AddComponent<Obstruction>();
        go.AddComponent<ObstructionRenderer>();
        // The player carries its own orthographic camera as a child, so the camera moves with the
        // player.
        Go("Camera", go.transform).AddComponent<Camera>().orthographic = true;
        // The label object sits one unit above the player's centre.
        Go("Label", go.transform, 0, 1).AddComponent<BillboardObject>();
        var torch = Go("Torch", go.transform);
        // The flame is 0.5 above the torch; SpriteChild copies the torch's layer, which is 0
        // because Go sets no layer.
        SpriteChild("Flame", torch.transform, 0, 0.5f);
        torch.AddComponent<ToggleChildren>();
        Piece("Player", go);
    }

    /// <summary>
    /// The camera sits at z = -10 looking toward objects at z = 0 and is tagged MainCamera, so
    /// Camera.main returns it for Host's Centre and Show. An orthographic size of 8 is half the
    /// view's height, so 16 world units show from top to bottom.
    /// </summary>
    static Camera EditorCamera(float size)
    {
        var go = Go("Main Camera");
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    /// <summary>The 3D editor's pieces, group Shapes: a cube, a wall two cells long and a pillar two high.</summary>
    static void Shapes()
    {
        // Each tuple is a name and an Obstruction size in cells: the Wall is 2 along x and the
        // Pillar is 2 along y.
        foreach (var (name, x, y, z) in new[] { ("Cube", 1, 1, 1), ("Wall", 2, 1, 1), ("Pillar", 1, 2, 1) })
        {
            var go = new GameObject(name) { layer = LayerMask.NameToLayer("SME_Obstruction") };
            go.AddComponent<MeshRenderer>();
            var obstruction = go.AddComponent<Obstruction>();
            Serialized(obstruction, "sizeX", x);
            Serialized(obstruction, "sizeY", y);
            Serialized(obstruction, "sizeZ", z);
            // Registered under the path Shapes/ plus the piece's name; EditorStack3D gives its
            // only prefab group the path Shapes.
            Resources.Register("Shapes/" + name, go);
        }
    }

    /// <summary>SnappyMapEditor with the 3D map manager, the prefab manager and both 3D placement controllers, group Shapes.</summary>
    static SnappyMapEditor EditorStack3D(GameObject missingPrefab)
    {
        var editor = Go("SnappyMapEditor").AddComponent<SnappyMapEditor>();
        editor.prefabGroups = new List<PrefabGroup> { new PrefabGroup("Shapes") { paths = new List<string> { "Shapes" } } };
        // The current group points at the first and only group, so the 3D editor begins on Shapes.
        editor.currentPrefabGroup = editor.prefabGroups[0];
        // This 3D stack uses a plain MapManager; MapEditor casts mapManager to MapManager2D only
        // when threeD is false, so this one is never cast.
        editor.mapManager = Go("MapManager", editor.transform).AddComponent<MapManager>();
        editor.mapManager.missingPrefabGo = missingPrefab;
        editor.prefabManager = Go("PrefabManager", editor.transform).AddComponent<PrefabManager>();
        // The missing icon is a blank 64 by 64 texture named MissingIcon.
        editor.prefabManager.missingIcon = new Texture2D(64, 64) { name = "MissingIcon" };
        editor.simpleObjectPlacementController = Go("SimplePlacement", editor.transform).AddComponent<SimpleObjectPlacementController>();
        editor.advancedObjectPlacementController = Go("AdvancedPlacement", editor.transform).AddComponent<AdvancedObjectPlacementController>();
        return editor;
    }

    /// <summary>
    /// threeD picks between two builds. True gives shapes, three-axis gizmos, a ground grid placed
    /// in the scene and a tilted perspective camera. False gives level pieces, a grid template,
    /// flat gizmos and a second orthographic camera for the gizmos. The objects that the scene only
    /// refers to are made first inside the asset scope, and then the scene objects that hold them.
    /// </summary>
    static void MapEditor(bool threeD)
    {
        // grid stays null in 3D, because only the 2D branch builds a grid template.
        GameObject missingPrefab, grid = null, moveGizmo, rotateGizmo, icon, groupToggle, mapToggle;
        using (Engine.AssetScope())
        {
            missingPrefab = new GameObject("Missing");
            if (threeD) Shapes();
            else { LevelPieces(); grid = Grid2DPrefab(); }
            // Each tuple is an axis, a handle centre and a collider size: the X box is 1 long
            // centred at x = 0.5, so it spans 0 to 1 and starts at the gizmo's origin.
            var x = (AxisComponent.Axis.X, new Vector3(0.5f, 0, 0), new Vector3(1, 0.15f, 0.15f));
            var y = (AxisComponent.Axis.Y, new Vector3(0, 0.5f, 0), new Vector3(0.05f, 1, 0.05f));
            var z = (AxisComponent.Axis.Z, new Vector3(0, 0, 0.5f), new Vector3(0.15f, 0.15f, 1));
            // The 2D move gizmo gets only the X and Y handles.
            moveGizmo = threeD ? Gizmo("MoveGizmo", x, y, z) : Gizmo("MoveGizmo", x, y);
            // In 3D each rotate handle is a 0.6-wide plate 0.8 out along its axis and thin along
            // that axis; in 2D there is one Z handle, a flat 1.2 by 1.2 plate at the centre.
            rotateGizmo = threeD
                ? Gizmo("RotateGizmo", (AxisComponent.Axis.X, new Vector3(0.8f, 0, 0), new Vector3(0.1f, 0.6f, 0.6f)), (AxisComponent.Axis.Y, new Vector3(0, 0.8f, 0), new Vector3(0.6f, 0.1f, 0.6f)), (AxisComponent.Axis.Z, new Vector3(0, 0, -0.8f), new Vector3(0.6f, 0.6f, 0.1f)))
                : Gizmo("RotateGizmo", (AxisComponent.Axis.Z, Vector3.zero, new Vector3(1.2f, 1.2f, 0.1f)));
            // The icon template is a root UI object with a Button and an ObjectIcon; the object
            // list takes its ObjectIcon as prefabButton.
            icon = Ui("ObjectIcon", null, 0, 0, 80, 80);
            icon.AddComponent<Button>();
            icon.AddComponent<ObjectIcon>();
            // Two list toggle templates, one for the prefab groups list and one for the saved maps
            // list.
            groupToggle = ListToggle("PrefabGroupOption");
            mapToggle = ListToggle("MapOption");
        }
        // The editor stack is built after the asset scope closes.
        var editor = threeD ? EditorStack3D(missingPrefab) : EditorStack(missingPrefab);
        // The largest map size, 60, matches the maxValue that SizeSlider gives both size sliders.
        editor.mapMinSize = 4;
        editor.mapMaxSize = 60;
        // The preview is 256 by 144, the same size as the RawImages on the save and load panels.
        editor.mapPreviewImageWidth = 256;
        editor.mapPreviewImageHeight = 144;
        editor.advancedObjectPlacementController.moveGizmoPrefab = moveGizmo;
        editor.advancedObjectPlacementController.rotateGizmoPrefab = rotateGizmo;
        // The 2D branch assumes the 2D stack's mapManager is a MapManager2D; if it were not, this
        // cast would throw InvalidCastException.
        if (!threeD) ((MapManager2D)editor.mapManager).gridPrefab = grid;
        else
        {
            // the grid lies in the scene with its top at height 0
            var ground = Go("Grid", null, 0, -0.5f);
            ground.layer = LayerMask.NameToLayer("SME_Obstruction");
            var obstruction = ground.AddComponent<Obstruction>();
            // The ground is 20 by 20 cells in x and z; sizeY is left unset.
            Serialized(obstruction, "sizeX", 20);
            Serialized(obstruction, "sizeZ", 20);
            // The ground object sits at y -0.5 and the tiles 0.5 above it, so the tiles lie at
            // height 0.
            var tiles = Go("Tiles", ground.transform, 0, 0.5f);
            tiles.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "Grid" };
            // SME.Grid is written in full because UnityEngine also has a type named Grid.
            ground.AddComponent<SME.Grid>().grid = tiles;
        }

        // These keys match the text on the controls panel: V view, E edit, X delete, M move, R
        // rotate.
        var input = Go("InputManager").AddComponent<InputManager>();
        input.viewMode = KeyCode.V;
        input.editMode = KeyCode.E;
        input.deleteMode = KeyCode.X;
        input.moveMode = KeyCode.M;
        input.rotateMode = KeyCode.R;

        // In 3D the camera becomes a perspective camera 8 up and 10 back, tilted 40 degrees down.
        // Looking straight at the origin from there would take atan(8/10), about 39 degrees, so it
        // looks close to the origin.
        var cam = EditorCamera(8);
        if (threeD)
        {
            cam.orthographic = false;
            cam.transform.position = new Vector3(0, 8, -10);
            cam.transform.eulerAngles = new Vector3(40, 0, 0);
            cam.gameObject.AddComponent<MapEditorCamera>();
        }
        else
        {
            var camera = cam.gameObject.AddComponent<MapEditorCamera2D>();
            // The gizmo camera is a child of the main camera, so it moves with it, and it has the
            // same orthographic size, 8.
            var gizmoCamera = Go("GizmoCamera", cam.transform).AddComponent<Camera>();
            gizmoCamera.orthographic = true;
            gizmoCamera.orthographicSize = 8;
            camera.gizmoCamera = gizmoCamera;
        }

        var canvas = Canvas("Canvas").transform;
        // Only the manager type differs between 3D and 2D; every field set on ui below exists on
        // the type the conditional yields.
        var ui = threeD ? Go("MapEditorUIManager").AddComponent<MapEditorUIManager>() : Go("MapEditorUIManager2D").AddComponent<MapEditorUIManager2D>();

        // left: the objects of the current group, two columns
        var objects = Ui("ObjectsPanel", canvas, -540, 0, 200, 720);
        objects.SetActive(false); // the editor starts on its settings panel
        // The list's content area is 200 by 200, placed 240 above the panel's centre.
        var content = (RectTransform)Ui("Content", objects.transform, 0, 240, 200, 200, false).transform;
        var list = objects.AddComponent<ObjectList>();
        // The columns at x -45 and 45 keep an 80-wide icon inside the 200-wide panel: -45 - 40 =
        // -85 and 45 + 40 = 85, both within ±100.
        list.column1XPosition = -45; list.column2XPosition = 45; list.startingYPosition = -50; list.buttonHeight = 90;
        list.prefabButton = icon.GetComponent<ObjectIcon>();
        list.content = content;
        // Each Call becomes a persistent onClick listener that calls the named method on ui with
        // no arguments.
        Button("Groups", objects.transform, 0, 320, 180, 50, null, Call(ui, "PrefabGroupsPanel"));
        ui.objectsPanel = objects;

        // Every full-screen panel starts inactive and is reached through buttons wired to the UI
        // manager.
        var groups = Panel("PrefabGroupsPanel", canvas, false).transform;
        var groupList = groups.gameObject.AddComponent<PrefabGroupList>();
        groupList.xPosition = 0; groupList.startingYPosition = -30; groupList.buttonHeight = 45;
        groupList.prefabGroupButton = groupToggle;
        groupList.content = (RectTransform)Ui("Content", groups, 0, 300, 300, 400, false).transform;
        groupList.toggleGroup = groups.gameObject.AddComponent<ToggleGroup>();
        // Confirm goes to the group list's ConfirmButton, while Cancel goes to the UI manager.
        Button("Confirm Group", groups, -150, -300, 200, 60, "Confirm", Call(groupList, "ConfirmButton"));
        Button("Cancel Group", groups, 150, -300, 200, 60, "Cancel", Call(ui, "CancelPrefabGroup"));
        ui.prefabGroupsPanel = groups.gameObject;

        // top: the placement modes
        var simple = Ui("OptionsSimple", canvas, 0, 320, 480, 70);
        // The simple and advanced bars are separate objects at the same spot, y 320. Each mode
        // toggle calls its method whenever its value changes, whether it turns on or off.
        ui.viewButton = ModeToggle("View", simple.transform, -150, Call(ui, "ViewMode"));
        ui.editButton = ModeToggle("Edit", simple.transform, 0, Call(ui, "EditMode"));
        ui.deleteButton = ModeToggle("Delete", simple.transform, 150, Call(ui, "DeleteMode"));
        ui.optionsPanelSimple = simple;
        var advanced = Ui("OptionsAdvanced", canvas, 0, 320, 620, 70);
        // The four advanced toggles are 150 apart, at -225, -75, 75 and 225, centred in the
        // 620-wide bar.
        ui.view = ModeToggle("View", advanced.transform, -225, Call(ui, "ViewMode"));
        ui.move = ModeToggle("Move", advanced.transform, -75, Call(ui, "MoveMode"));
        ui.rotate = ModeToggle("Rotate", advanced.transform, 75, Call(ui, "RotateMode"));
        ui.delete = ModeToggle("Delete", advanced.transform, 225, Call(ui, "DeleteMode"));
        ui.optionsPanelAdvanced = advanced;
        // ui.settingsButton holds the GameObject, not the Button component.
        ui.settingsButton = Button("Settings", canvas, 560, 320, 140, 60, null, Call(ui, "Settings")).gameObject;

        var settings = Panel("SettingsPanel", canvas, false).transform;
        Button("New Map", settings, 0, 250, 300, 60, null, Call(ui, "NewMapPanel"));
        Button("Save Map", settings, 0, 170, 300, 60, null, Call(ui, "SaveMapPanel"));
        Button("Load Map", settings, 0, 90, 300, 60, null, Call(ui, "LoadMapPanel"));
        Button("Controls", settings, 0, 10, 300, 60, null, Call(ui, "ShowControls"));
        Button("Main Menu", settings, 0, -70, 300, 60, null, Call(ui, "MainMenu"));
        Button("Close Settings", settings, 0, -150, 300, 60, "Close", Call(ui, "CancelSettings"));
        // Simple and Advanced share one ToggleGroup, so turning one on turns the other off.
        var modes = settings.gameObject.AddComponent<ToggleGroup>();
        ui.simpleMode = ModeToggle("Simple", settings, -100, Call(ui, "SwitchToSimpleMode"), -250, modes);
        ui.advancedMode = ModeToggle("Advanced", settings, 100, Call(ui, "SwitchToAdvancedMode"), -250, modes);
        // m_IsOn is set directly, as a scene file holds it, rather than through the isOn property,
        // so Simple starts on.
        Serialized(ui.simpleMode, "m_IsOn", true);
        ui.settingsPanel = settings.gameObject;

        var controls = Panel("ControlsPanel", canvas, false).transform;
        // This text lists the same keys that InputManager was given above.
        Label("Controls Text", controls, 0, 100, "V view, E edit, X delete, M move, R rotate, arrows turn, F focus, Esc settings", 900, 80);
        Button("Hide Controls", controls, 0, -200, 200, 60, "Close", Call(ui, "HideControls"));
        ui.controlsPanel = controls.gameObject;

        var newMap = Panel("NewMapPanel", canvas, false).transform;
        Label("Width Label", newMap, -300, 100, "Width");
        // Each size row has a label at x -300, a slider in the middle and a value field at x 300;
        // the sliders start at 24 and 14.
        ui.widthValueLabel = Field("Width", newMap, 300, 100);
        ui.widthSlider = SizeSlider("Width Slider", newMap, 0, 100, 24);
        Label("Height Label", newMap, -300, 0, "Height");
        ui.heightValueLabel = Field("Height", newMap, 300, 0);
        ui.heightSlider = SizeSlider("Height Slider", newMap, 0, 0, 14);
        Button("Create", newMap, -150, -200, 200, 60, null, Call(ui, "CreateNewMap"));
        Button("Cancel New Map", newMap, 150, -200, 200, 60, "Cancel", Call(ui, "CancelNewMap"));
        ui.newMapPanel = newMap.gameObject;

        var save = Panel("SaveMapPanel", canvas, false).transform;
        ui.mapNameInput = Field("Map Name", save, 0, 250, 400);
        ui.mapDescriptionInput = Field("Map Description", save, 0, 180, 400);
        ui.mapAuthorInput = Field("Map Author", save, 0, 110, 400);
        // The save preview RawImage is 256 by 144, matching the editor's preview width and height.
        ui.savePreviewImage = Ui("Save Preview", save, 0, -20, 256, 144, false).AddComponent<RawImage>();
        ui.invalidMapLabel = Label("Invalid Map", save, 0, -130, "An object is out of the grid or overlaps another", 700);
        Button("Set Preview", save, -250, -250, 200, 60, null, Call(ui, "SetMapPreviewImage"));
        ui.saveMapButton = Button("Save", save, 0, -250, 200, 60, null, Call(ui, "SaveMap"));
        Button("Cancel Save", save, 250, -250, 200, 60, "Cancel", Call(ui, "CancelSaveMap"));
        ui.saveMapPanel = save.gameObject;

        var load = Panel("LoadMapPanel", canvas, false).transform;
        var mapList = load.gameObject.AddComponent<LoadMapList>();
        mapList.xPosition = 0; mapList.startingYPosition = -30; mapList.buttonHeight = 45;
        mapList.mapOptionButton = mapToggle;
        // The map list sits on the left at x -300, and the chosen map's name, author, description
        // and preview sit on the right at x 250.
        mapList.content = (RectTransform)Ui("Content", load, -300, 200, 300, 300, false).transform;
        mapList.toggleGroup = load.gameObject.AddComponent<ToggleGroup>();
        ui.loadMapName = Label("Load Map Name", load, 250, 250);
        ui.loadMapAuthor = Label("Load Map Author", load, 250, 200);
        ui.loadMapDescription = Label("Load Map Description", load, 250, 150);
        ui.loadPreviewImage = Ui("Load Preview", load, 250, 0, 256, 144, false).AddComponent<RawImage>();
        // Load confirms through the map list, the same way Confirm does in the groups panel.
        Button("Load", load, -150, -250, 200, 60, null, Call(mapList, "ConfirmButton"));
        Button("Cancel Load", load, 150, -250, 200, 60, "Cancel", Call(ui, "CancelLoadMap"));
        ui.loadMapPanel = load.gameObject;

        // the preview frame: borders around the part of the screen the preview captures
        var preview = Ui("MapPreviewImagePanel", canvas, 0, 0, Screen.width, Screen.height, false);
        Label("Preview Text", preview.transform, 0, 300, "Press Space to take the preview");
        // The four borders start at size 0 on the edges of a 1280 by 720 frame: top and bottom at
        // ±360, left and right at ±640.
        ui.topBorder = (RectTransform)Ui("Top Border", preview.transform, 0, 360, 0, 0).transform;
        ui.bottomBorder = (RectTransform)Ui("Bottom Border", preview.transform, 0, -360, 0, 0).transform;
        ui.leftBorder = (RectTransform)Ui("Left Border", preview.transform, -640, 0, 0, 0).transform;
        ui.rightBorder = (RectTransform)Ui("Right Border", preview.transform, 640, 0, 0, 0).transform;
        // The frame is switched off only after its children are made.
        preview.SetActive(false);
        ui.mapPreviewImagePanel = preview;
    }

    /// <summary>
    /// A template toggle of 280 by 40 with an empty label, created with no parent.
    /// </summary>
    static GameObject ListToggle(string name)
    {
        var go = Ui(name, null, 0, 0, 280, 40);
        go.AddComponent<Toggle>();
        Label("Label", go.transform, 0, 0, "", 280, 40);
        return go;
    }

    /// <summary>
    /// A 140 by 60 toggle labelled with its own name. call is the tuple made by Build.Call,
    /// unpacked into a persistent onValueChanged listener. The mode bars pass no group, so their
    /// toggles do not switch each other off.
    /// </summary>
    static Toggle ModeToggle(string name, Transform parent, float x, (Object, string, object[]) call, float y = 0, ToggleGroup group = null)
    {
        var go = Ui(name, parent, x, y, 140, 60);
        var toggle = go.AddComponent<Toggle>();
        Label("Label", go.transform, 0, 0, name, 140, 60);
        toggle.group = group;
        toggle.onValueChanged.AddPersistentListener(call.Item1, call.Item2, call.Item3);
        return toggle;
    }

    /// <summary>
    /// The field's textComponent is a child Text of the same size. The width defaults to 160 for
    /// the size values; the save fields pass 400.
    /// </summary>
    static InputField Field(string name, Transform parent, float x, float y, float w = 160)
    {
        var f = Ui(name, parent, x, y, w, 50).AddComponent<InputField>();
        f.textComponent = Label("Text", f.transform, 0, 0, "", w, 50);
        return f;
    }

    /// <summary>
    /// maxValue is set before value, because Slider clamps the value to its range; if the value
    /// came first it would be clamped to the old maximum.
    /// </summary>
    static Slider SizeSlider(string name, Transform parent, float x, float y, float value)
    {
        var s = Ui(name, parent, x, y, 300, 30).AddComponent<Slider>();
        s.wholeNumbers = true;
        s.maxValue = 60;
        s.value = value;
        return s;
    }

    /// <summary>
    /// The play scene reuses the 2D level pieces and the editor stack, but has no editor UI, only a
    /// pause panel and a loading screen wired to PlayScene.
    /// </summary>
    static void PlayScene2D()
    {
        GameObject missingPrefab;
        using (Engine.AssetScope())
        {
            missingPrefab = new GameObject("Missing");
            LevelPieces();
        }
        EditorStack(missingPrefab);
        EditorCamera(8);
        var canvas = Canvas("Canvas").transform;
        var play = Go("PlayScene").AddComponent<PlayScene>();
        var pause = Panel("PausePanel", canvas, false).transform;
        Button("Resume", pause, 0, 50, 250, 70, null, Call(play, "Resume"));
        Button("Main Menu", pause, 0, -50, 250, 70, null, Call(play, "MainMenu"));
        play.pausePanel = pause.gameObject;
        // The loading screen is built active, so it shows from the start, while the pause panel
        // starts hidden.
        play.loadingScreen = Panel("LoadingScreen", canvas).gameObject;
        Label("Loading Text", play.loadingScreen.transform, 0, 0, "Loading...");
    }
}
