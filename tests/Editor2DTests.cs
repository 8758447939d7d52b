/*
 * Drives the 2D map editor scene through input steps and checks the result on the editor's
 * singletons, the grid, the UI widgets and the main camera. Every test opens the scene through
 * Editor. Placed reads the map root's children as name and position strings. Current reads the
 * held object from whichever placement controller the editor's mode selects, and Placed leaves
 * that object out, so asserts see only committed placements. The last two tests pass a Play's Data
 * on to the next Play, so a map saved in the editor reaches the play scene and the game.
 */
using System.IO;
using System.Linq;
using SME;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The SME_MapEditor2D scene as the example builds it, driven with the mouse and keys.</summary>
public class Editor2DTests
{
    /// <summary>
    /// Every test starts from this: the named scene, the optional data handed to Play, and a 0.2
    /// wait chained on before the test's own steps.
    /// </summary>
    static Play Editor(string data = null) => new Play("SME_MapEditor2D", data).Do("wait 0.2");
    static SnappyMapEditor Sme => SnappyMapEditor.Instance;
    /// <summary>
    /// In Simple mode the held object comes from the simple controller, otherwise from the advanced
    /// one; it can be null, as the advanced test asserts once a click lets the object go.
    /// </summary>
    static GameObject Current => Sme.GetPlacementMethod() == SnappyMapEditor.PlacementMethod.Simple ? Sme.simpleObjectPlacementController.GetCurrentObject() : Sme.advancedObjectPlacementController.GetCurrentObject();
    /// <summary>The placed objects: name and position.</summary>
    static string[] Placed() => Sme.mapManager.GetMapRoot().transform.Cast<Transform>()
        .Where(t => t && t.gameObject != Current).Select(t => $"{t.name} {t.position.x} {t.position.y}").ToArray();
    /// <summary>
    /// Sets the preview with Space, then fills name, description and author before Save; the map is
    /// then looked up as the name plus .xml. The save test shows that a save without the author is
    /// refused.
    /// </summary>
    static void SaveAs(Play p, string name) =>
        p.Do("click Settings", "click Save Map", "click Set Preview", "key Space", "wait 0.1", "type Map Name " + name, "type Map Description d", "type Map Author a", "click Save");

    [Fact]
    public void NewMapClampsTheSizeShowsAndResizesTheGridClearsTheMapAndBoundsTheCamera()
    {
        using var p = Editor();
        // At start the settings panel shows and the objects panel does not; Close comes before
        // Stone is picked.
        Assert.NotNull(Play.Active("SettingsPanel"));
        Assert.Null(Play.Active("ObjectsPanel"));
        p.Do("click Close", "click Stone");
        // One stone placed here gives the new map something to clear.
        p.Tap(0, 0);
        Assert.Single(Placed());

        p.Do("click Settings", "click New Map", "type Width 250", "type Height 2");
        var ui = MapEditorUIManager.Instance;
        // Width 250 and height 2 are out of range: the sliders hold 60 and 4, and the label shows
        // the slider's 60 rather than the typed 250.
        Assert.Equal(60, ui.widthSlider.value);
        Assert.Equal("60", ui.widthValueLabel.text);
        Assert.Equal(4, ui.heightSlider.value);
        p.Do("click Create", "wait 0.1");
        Assert.Empty(Placed());
        // Create turns the grid on and sizes it to the slider values, 60 by 4, and the stone is
        // gone.
        Assert.True(Grid2D.Instance.grid.activeSelf);
        Assert.Equal(new Vector2(60, 4), Grid2D.Instance.GetGridSize());
        Camera.main.transform.position = new Vector3(100, -100, -10);
        p.Do("wait 0.1");
        // The far-off camera is brought back to (30, -2, -10): 30 is half the 60 width, -2 is
        // minus half the 4 height, and z is kept.
        Assert.Equal(new Vector3(30, -2, -10), Camera.main.transform.position);

        // Advanced switches the placement mode, enables only the advanced controller and swaps the
        // options panel.
        p.Do("click Settings", "click Advanced", "click Close");
        Assert.Equal(SnappyMapEditor.PlacementMethod.Advanced, Sme.GetPlacementMethod());
        Assert.True(Sme.advancedObjectPlacementController.enabled && !Sme.simpleObjectPlacementController.enabled);
        Assert.NotNull(Play.Active("OptionsAdvanced"));
        Assert.Null(Play.Active("OptionsSimple"));
    }

    [Fact]
    public void TheGroupListSetsTheGroupAndTheObjectListShowsItsIconsInTwoColumns()
    {
        using var p = Editor();
        p.Do("click Close", "click Groups");
        var toggles = Play.Active("PrefabGroupsPanel").GetComponentsInChildren<Toggle>().Select(t => t.GetComponentInChildren<Text>().text);
        // The toggles list the prefab manager's group names in the same order, since Assert.Equal
        // compares the sequences item by item.
        Assert.Equal(Sme.prefabManager.GetPrefabGroupNames(), toggles);
        p.Do("click Fluids", "click Confirm");
        Assert.Equal("Fluids", Sme.currentPrefabGroup.name);
        var icons = Play.Active("ObjectsPanel").GetComponentsInChildren<ObjectIcon>();
        // The names are sorted before comparing, so the icons' child order does not matter here.
        Assert.Equal(new[] { "Lava", "Poison", "Water" }, icons.Select(i => i.name).OrderBy(n => n));
        // Unsorted, the icons sit in two columns at x -45 and 45, with rows 90 apart starting at y
        // -50, so the third icon wraps to y -140.
        Assert.Equal(new[] { -45f, 45f, -45f }, icons.Select(i => i.transform.localPosition.x));
        Assert.Equal(new[] { -50f, -50f, -140f }, icons.Select(i => i.transform.localPosition.y));
        // Every Fluids icon shows the prefab manager's missingIcon texture.
        Assert.All(icons, i => Assert.Same(Sme.prefabManager.missingIcon, i.GetComponent<Image>().sprite.texture));

        p.Do("click Water");
        // Picking an object puts the simple controller into placing, with a held object named
        // after the group, an underscore and the object.
        Assert.Equal(SimpleObjectPlacementController.State.placing, Sme.simpleObjectPlacementController.GetState());
        Assert.Equal("Fluids_Water", Current.name);

        p.Do("click Groups", "click Blocks", "click Confirm");
        var stone = Play.Active("Stone").GetComponent<Image>().sprite.texture;
        // The Blocks icons have their own textures, and Stone's texture name carries its group
        // path.
        Assert.Equal("Blocks/Stone icon", stone.name);
    }

    [Fact]
    public void SimplePlacingSnapsPlacesWhereItFitsTurnsEditsAndDeletes()
    {
        using var p = Editor();
        p.Do("click Close", "click Stone", Play.Mouse(1.2f, 1.3f));
        // A mouse at (1.2, 1.3) snaps the held stone to the centre of its cell, (1.5, 1.5), held
        // at z -1.
        Assert.Equal(new Vector3(1.5f, 1.5f, -1), Current.transform.position);
        // Each arrow turns the stone by 90 degrees about z; right then left brings it back to 0.
        p.Do("key RightArrow");
        Assert.Equal(90, Current.transform.eulerAngles.z, 1);
        p.Do("key LeftArrow");
        Assert.Equal(0, Current.transform.eulerAngles.z, 1);

        // The tap commits a copy and a new stone is held in its place, so Placed sees one.
        p.Tap(1.5f, 1.5f);
        Assert.Equal(new[] { "Blocks_Stone 1.5 1.5" }, Placed());
        Assert.Equal("Blocks_Stone", Current.name); // the next one
        p.Tap(1.5f, 1.5f); // overlaps
        // At x 13 the tap is past 12, half of the default 24 width that the load test reads back,
        // so no stone is placed.
        p.Tap(13, 0); // out of the grid
        Assert.Single(Placed());

        p.Do("click Edit");
        p.Tap(1.5f, -1.5f); // an empty cell below it
        p.Do("wait 0.1");
        Assert.Equal(new[] { "Blocks_Stone 1.5 1.5" }, Placed()); // not picked up
        // A tap on the stone lifts it off the map: Placed is empty and the held object sits where
        // the stone was.
        p.Tap(1.5f, 1.5f);
        p.Do("wait 0.1");
        Assert.Empty(Placed());
        Assert.Equal(new Vector3(1.5f, 1.5f, -1), Current.transform.position); // picked up
        // The next tap puts it down in the new cell, and the controller is still in editing.
        p.Tap(3.5f, -2.5f);
        Assert.Equal(new[] { "Blocks_Stone 3.5 -2.5" }, Placed());
        Assert.Equal(SimpleObjectPlacementController.State.editing, Sme.simpleObjectPlacementController.GetState());

        // Delete removes only the object under the tap: taps on empty cells above and below leave
        // the stone.
        p.Do("click Delete");
        p.Tap(3.5f, 0.5f); // an empty cell three rows above it
        p.Tap(3.5f, -4.5f); // and one below
        p.Do("wait 0.1");
        Assert.Single(Placed());
        p.Tap(3.5f, -2.5f);
        p.Do("wait 0.1");
        Assert.Empty(Placed());
    }

    [Fact]
    public void AdvancedPlacingDragsAnAxisTurnsWithSnapDeletesAndFocuses()
    {
        using var p = Editor();
        // In advanced mode the held stone starts at cell (0.5, 0.5) with the move gizmo around it.
        p.Do("click Advanced", "click Close", "click Stone");
        var stone = Current;
        Assert.Equal(new Vector3(0.5f, 0.5f, -1), stone.transform.position);
        var x = GameObject.Find("MoveGizmo(Clone)").transform.Find("X");
        // The press is on the X handle at (1.7, 0.5); the drag to (5.8, 1.9) holds the axis
        // yellow, and the stone ends at 4.5 with y still 0.5: x moved only, to a cell centre.
        p.Do(Play.Mouse(1.7f, 0.5f), "mousedown 0", Play.Mouse(5.8f, 1.9f));
        Assert.Equal(Color.yellow, x.GetComponent<Renderer>().material.color);
        p.Do("mouseup 0", Play.Mouse(0, 0), "mousedown 0"); // a click on the axis again deselects it first
        Assert.Equal(new Vector3(4.5f, 0.5f, -1), stone.transform.position); // along X only, snapped
        // Once deselected, the X axis is red again.
        Assert.Equal(Color.red, x.GetComponent<Renderer>().material.color);

        p.Do("mouseup 0");
        Assert.Null(Current); // a click off the object lets it go
        p.Tap(4.5f, -2.5f);
        Assert.Null(Current); // nor does a click below it take it
        // R switches to the rotate gizmo, and the press on the stone takes it back as the held
        // object.
        p.Do("key R", Play.Mouse(4.5f, 0.5f), "mousedown 0");
        Assert.Same(stone, Current);
        // While held, the drag to screen point (1092, 382) turns the stone by a free angle; the
        // release then snaps it to 90.
        p.Do("mouseup 0", "mousedown 0", "mouse 1092 382");
        Assert.NotEqual(0, stone.transform.eulerAngles.z, 1);
        p.Do("mouseup 0");
        Assert.Equal(90, stone.transform.eulerAngles.z, 1); // snapped to the snap angle

        // F glides the camera to within 0.2 of the stone at (4.5, 0.5) within two seconds and sets
        // the orthographic size to 10.
        p.Do("key F", "wait 2");
        Assert.True(Vector2.Distance(Camera.main.transform.position, new Vector2(4.5f, 0.5f)) <= 0.2f);
        Assert.Equal(10, Camera.main.orthographicSize, 0);

        // In advanced mode X deletes, and as in simple mode only a tap on the object itself
        // removes it.
        p.Do("key X");
        p.Tap(4.5f, -2.5f);
        p.Do("wait 0.1");
        Assert.Single(Placed()); // below it: nothing deleted
        p.Tap(4.5f, 0.5f);
        p.Do("wait 0.1");
        Assert.Empty(Placed());
    }

    [Fact]
    public void SaveIsRefusedWithoutItsFieldsAndWhileAnObjectIsOutOfTheGrid()
    {
        using var p = Editor();
        p.Do("click Close", "click Stone");
        p.Tap(2.5f, 1.5f);
        var file = Path.Combine(Sme.GetmapDirectoryBuild(), "Mine.xml");
        // The author is left empty here, so the save is refused: no file, and the save panel stays
        // open.
        p.Do("click Settings", "click Save Map", "click Set Preview", "key Space", "wait 0.1", "type Map Name Mine", "type Map Description d", "click Save");
        Assert.False(File.Exists(file));
        Assert.NotNull(Play.Active("SaveMapPanel"));

        p.Do("click Cancel", "click Settings", "click Advanced", "click Close", "click Stone");
        var outside = Current;
        // The second stone is dragged along X from the handle to 14, past 12, the edge of the
        // default 24 wide grid.
        p.Do(Play.Mouse(1.7f, 0.5f), "mousedown 0", Play.Mouse(14, 0.5f), "mouseup 0", "wait 0.1");
        // Even with the author filled, the save is refused: the invalid label shows, Save is
        // disabled, and the camera moves right toward the stray stone.
        p.Do("click Settings", "click Save Map", "type Map Author a", "click Save", "wait 1.5");
        var ui = MapEditorUIManager.Instance;
        Assert.False(File.Exists(file));
        Assert.True(ui.invalidMapLabel.enabled);
        Assert.False(ui.saveMapButton.interactable);
        Assert.True(Camera.main.transform.position.x > 8); // it went to look at the stone
        // Reopening the save panel resets the button and the label.
        p.Do("click Cancel", "click Settings", "click Save Map");
        Assert.True(ui.saveMapButton.interactable);
        Assert.False(ui.invalidMapLabel.enabled);

        p.Do("click Cancel", "key X");
        // A tap at the stray stone's own position deletes it, which lets the next save write the
        // file; the XML names the placed prefab and the panel closes.
        p.Tap(outside.transform.position.x, outside.transform.position.y);
        p.Do("wait 0.1", "click Settings", "click Save Map", "click Save");
        Assert.Contains("<Name>Blocks_Stone</Name>", File.ReadAllText(file));
        Assert.Null(Play.Active("SaveMapPanel"));
    }

    [Fact]
    public void LoadListsTheSavedMapsAndBringsTheObjectsBackWhereTheyWere()
    {
        using var p = Editor();
        p.Do("click Close", "click Stone");
        p.Tap(2.5f, 1.5f);
        // Two stones, one on each side of the origin, are saved as Two.
        p.Tap(-3.5f, 0.5f);
        SaveAs(p, "Two");
        // A 30 wide new map empties the map, so the load must bring both stones back, and the 30
        // lets the size asserts tell the loaded width apart.
        p.Do("click Settings", "click New Map", "slide Width Slider 30", "click Create", "wait 0.1");
        Assert.Empty(Placed());

        p.Do("click Settings", "click Load Map");
        Assert.Contains("Two.xml", Play.Active("LoadMapPanel").GetComponentsInChildren<Toggle>().Select(t => t.GetComponentInChildren<Text>().text));
        p.Do("click Two.xml");
        Assert.Equal("Two.xml", MapEditorUIManager.Instance.loadMapName.text);
        // The load runs under a culture whose decimal separator is a comma, and the finally
        // restores the old culture before Placed formats positions.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a decimal comma
        try { p.Do("click Load", "wait 0.1"); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        // Both stones come back in their saved order at their saved positions.
        Assert.Equal(new[] { "Blocks_Stone 2.5 1.5", "Blocks_Stone -3.5 0.5" }, Placed());
        Assert.True(Grid2D.Instance.grid.activeSelf);
        Assert.Equal(24, Grid2D.Instance.GetGridSize().x); // the map's size, not the 30 before it
        Camera.main.transform.position = new Vector3(-100, 0, -10);
        p.Do("wait 0.1");
        // The camera bound follows the loaded width: -100 is held at -12, half of 24.
        Assert.Equal(-12, Camera.main.transform.position.x);
        Assert.True(p.Logged("Map loaded: True"));
    }

    [Fact]
    public void SetPreviewThenSpaceTakesThePreviewAndReopensTheSavePanel()
    {
        using var p = Editor();
        // Set Preview opens the preview panel, framed by a top border 288 high and a left border
        // 512 wide, each 9000 long on the other axis.
        p.Do("click Save Map", "click Set Preview");
        Assert.NotNull(Play.Active("MapPreviewImagePanel"));
        Assert.Equal(new Vector2(9000, 288), MapEditorUIManager.Instance.topBorder.sizeDelta);
        Assert.Equal(new Vector2(512, 9000), MapEditorUIManager.Instance.leftBorder.sizeDelta);
        // Space takes the capture, logs it, closes the preview panel and reopens the save panel.
        p.Do("key Space", "wait 0.1");
        Assert.True(p.Logged("Map Preview Image Set!"));
        Assert.Null(Play.Active("MapPreviewImagePanel"));
        Assert.NotNull(Play.Active("SaveMapPanel"));
        Assert.Equal(256, MapEditorUIManager.Instance.savePreviewImage.texture.width); // the capture is the save's preview
    }

    [Fact]
    public void TheCameraPansWhileAButtonIsHeldZoomsToItsMinimumAndStaysInTheGrid()
    {
        using var p = Editor();
        // A right-button drag of 100 pixels left and 50 down from the screen centre ends with the
        // camera at (3, 1.5).
        p.Do("click Close", "mouse 640 360", "mousedown 1", "mouse 540 310", "mouseup 1");
        Assert.Equal(new Vector3(3, 1.5f, -10), Camera.main.transform.position);
        // The middle button pans too; a drag far to the right runs into the left bound at -12.
        p.Do("mouse 540 310", "mousedown 2", "mouse 5000 310", "mouseup 2");
        Assert.Equal(-12, Camera.main.transform.position.x);
        p.Do("mouse 600 300"); // no button held: the camera stays
        Assert.Equal(-12, Camera.main.transform.position.x);
        // Scrolling zooms in: 10 brings the size to 5, 100 stops at the minimum of 1, and the
        // gizmo camera is kept at the same size.
        p.Do("scroll 10");
        Assert.Equal(5, Camera.main.orthographicSize, 3);
        p.Do("scroll 100");
        Assert.Equal(1, Camera.main.orthographicSize);
        Assert.Equal(1, Camera.main.GetComponent<MapEditorCamera2D>().gizmoCamera.orthographicSize);
    }

    [Fact]
    public void ThePlaySceneLoadsTheMapAndThePlayerStepsUntilBlocked()
    {
        using var p = Editor();
        // Placed in the editor, the player shows its editor cube and keeps its camera and torch
        // flame off.
        p.Do("click Close", "click Groups", "click Player", "click Confirm", "click Player2D");
        p.Tap(0.5f, 0.5f);
        var player = GameObject.Find("Player_Player2D");
        p.Do("wait 0.1");
        Assert.False(player.transform.Find("Camera").gameObject.activeSelf); // edit mode
        Assert.False(player.transform.Find("Torch/Flame").gameObject.activeSelf);
        Assert.NotNull(player.transform.Find("Cube"));
        p.Do("click Groups", "click Blocks", "click Confirm", "click Stone");
        p.Tap(2.5f, 0.5f);
        SaveAs(p, "Walk");

        // The before action stores Walk.xml under SME_MapName, the name the play scene loads, and
        // p.Data carries the saved map over.
        using var play = new Play("SME_PlayScene2D", p.Data, before: () => PlayerPrefs.SetString("SME_MapName", "Walk.xml"));
        // The loading screen shows at first and is gone 0.2 later.
        Assert.NotNull(Play.Active("LoadingScreen"));
        play.Do("wait 0.2");
        Assert.Null(Play.Active("LoadingScreen"));
        Assert.True(SnappyMapEditor.Instance.IsInPlayMode());
        var me = GameObject.Find("Player_Player2D").transform;
        // In play mode the camera and flame are on, and the label and cube are gone.
        Assert.True(me.Find("Torch/Flame").gameObject.activeSelf);
        Assert.True(me.Find("Camera").gameObject.activeSelf);
        Assert.Null(me.Find("Label"));
        Assert.Null(me.Find("Cube"));
        // From 0.5, the first step reaches 1.5 and the second is blocked by the stone at 2.5.
        play.Do("key RightArrow", "key RightArrow");
        Assert.Equal(new Vector3(1.5f, 0.5f, -1), me.position); // the stone is in the way
        play.Do("key A");
        Assert.Equal(new Vector3(0.5f, 0.5f, -1), me.position); // the stone behind does not hold it
        play.Do("key D");
        // W steps up to row 1.5, where two steps right pass over the stone to 3.5.
        play.Do("key W", "key D", "key D");
        Assert.Equal(new Vector3(3.5f, 1.5f, -1), me.position);

        // Escape toggles the pause panel, and Resume closes it as well.
        play.Do("key Escape");
        Assert.NotNull(Play.Active("PausePanel"));
        play.Do("key Escape");
        Assert.Null(Play.Active("PausePanel"));
        play.Do("key Escape", "click Resume");
        Assert.Null(Play.Active("PausePanel"));
    }

    [Fact]
    public void AMapSavedByTheEditorIsListedAndPlayedByTheGame()
    {
        // game.Data is handed to the editor and to the second game run, so the map saved in
        // between is what the game lists.
        using var game = new Play();
        game.Do("wait 2.5"); // the game's first start puts its levels in the maps folder
        using var p = Editor(game.Data);
        p.Do("click Close", "click Stone");
        // Six stones at x -5.5 to -0.5 along row -0.5 make a floor.
        for (float x = -5.5f; x < 0; x++) p.Tap(x, -0.5f);
        p.Do("click Groups", "click Special Blocks", "click Confirm", "click StartFireboy");
        // The two start blocks sit on the floor at x -4.5 and -2.5.
        p.Tap(-4.5f, 0.5f);
        p.Do("click StartWatergirl");
        p.Tap(-2.5f, 0.5f);
        SaveAs(p, "Level 3");
        // The before action sets Level 3.xml to 1 in PlayerPrefs; the level list then holds ids 1,
        // 2 and 3.
        using var next = new Play(data: game.Data, before: () => PlayerPrefs.SetInt("Level 3.xml", 1));
        next.Do("wait 2.5", "click Play Single");
        Assert.Equal(new[] { 1, 2, 3 }, LevelController.Instance.levelButtonsLst.Select(b => b.levelId));
        next.Do("click 3", "wait 0.2");
        Assert.Equal("Level 3", GameObject.Find("Level Title").GetComponent<Text>().text);
        // Each player starts at the x of its start block.
        Assert.Equal(-4.5f, Play.Player.x, 2);
        Assert.Equal(-2.5f, Play.Handler.PeerCorgiMpCntrl.transform.position.x, 2);
        // All six stones reach the game, and none keeps the editor's Obstruction2D.
        Assert.Equal(6, GameObject.Find("MapRoot").transform.Cast<Transform>().Count(t => t.name == "Blocks_Stone"));
        Assert.Empty(GameObject.Find("MapRoot").GetComponentsInChildren<Obstruction2D>());
        // After half a second of Right, the player is past x -3 and stands near y 0.6.
        next.Do("wait 1", "press Right", "wait 0.5");
        Assert.Equal(0.6f, Play.Player.y, 1); // stands on the stones
        Assert.True(Play.Player.x > -3);
        Assert.All(GameObject.Find("MapRoot").GetComponentsInChildren<Lanterio_SmartSprite>(), s => Assert.Single(s.GetComponents<BoxCollider2D>())); // the editor's went with its Obstruction2D
    }
}
