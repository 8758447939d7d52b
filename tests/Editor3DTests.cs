/*
 * Drives the 3D map editor scene and checks placement, the grid, the camera, save and load, and
 * the main menu's map list. Every test opens the editor through Editor, and Tap and Mouse are
 * given three world coordinates, a point on the grid or on a face. Placed returns the map root's
 * children as transforms, leaving out the simple controller's held object, so asserts compare
 * positions as vectors. Round snaps direction vectors to whole numbers so a turned wall's axes
 * compare exactly. The last test saves two maps and passes the editor's Data on to the main menu
 * scene.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using SME;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The SME_MapEditor scene (the 3D editor, a perspective camera over a 20 x 20 grid) as the example builds it.</summary>
public class Editor3DTests
{
    static Play Editor(string data = null) => new Play("SME_MapEditor", data).Do("wait 0.2");
    static SnappyMapEditor Sme => SnappyMapEditor.Instance;
    /// <summary>
    /// Only the simple controller is read; the advanced test takes its cube from the advanced
    /// controller directly.
    /// </summary>
    static GameObject Placing => Sme.simpleObjectPlacementController.GetCurrentObject();
    static Transform[] Placed() => Sme.mapManager.GetMapRoot().transform.Cast<Transform>().Where(t => t && t.gameObject != Placing).ToArray();

    [Fact]
    public void NewMapResizesAndShowsTheGridClearsTheMapAndBoundsTheCamera()
    {
        using var p = Editor();
        p.Do("click Close", "click Cube");
        // One cube on the grid gives the new map something to clear.
        p.Tap(0.5f, 0, 0.5f);
        Assert.Single(Placed());
        p.Do("click Settings", "click New Map", "slide Width Slider 30", "slide Height Slider 10", "click Create", "wait 0.1");
        Assert.Empty(Placed());
        Assert.True(SME.Grid.Instance.grid.activeSelf);
        Assert.Equal(new Vector2(30, 10), SME.Grid.Instance.GetGridSize());
        // The grid's box collider follows the new size: 30 by 10, with height 1.
        Assert.Equal(new Vector3(30, 1, 10), SME.Grid.Instance.GetComponent<BoxCollider>().size);
        Camera.main.transform.position = new Vector3(100, 100, -100);
        p.Do("wait 0.1");
        // From (100, 100, -100) the camera comes to (15, 10, -5): 15 is half the 30 width, -5 is
        // minus half the 10 depth, and y drops to 10.
        Assert.Equal(new Vector3(15, 10, -5), Camera.main.transform.position);
    }

    [Fact]
    public void SimplePlacingSitsOnTheFaceUnderTheMouseTurnsAndFitsOnlyWhereItFits()
    {
        using var p = Editor();
        p.Do("click Close", "click Cube");
        p.Tap(3.4f, 0, 0.6f);
        // The tap at (3.4, 0, 0.6) lands the cube on the cell centre, raised to y 0.5.
        Assert.Equal(new Vector3(3.5f, 0.5f, 0.5f), Placed()[0].position); // on the grid, snapped
        p.Do(Play.Mouse(3, 0.5f, 0.5f));
        // The mouse on the cube's face at x 3 holds the next cube one cell over, at 2.5.
        Assert.Equal(new Vector3(2.5f, 0.5f, 0.5f), Placing.transform.position); // against its side
        p.Tap(3.5f, 1, 0.5f);
        // A tap on the top face at y 1 stacks the cube at 1.5.
        Assert.Equal(new Vector3(3.5f, 1.5f, 0.5f), Placed()[1].position); // on its top

        p.Do("click Wall", Play.Mouse(2.9f, 0, -1.5f));
        var wall = Placing.GetComponent<Obstruction>();
        // Unturned, the wall is 2 along x, so its centre takes the grid line x 3, while its 1
        // along z takes the cell centre -1.5.
        Assert.Equal(new Vector3(3, 0.5f, -1.5f), wall.transform.position); // the even side on a grid line
        p.Do("key RightArrow");
        Assert.Equal(90, wall.transform.eulerAngles.y, 1);
        // The 90 degree turn about y swaps x and z, so the wall is now 1 along x and 2 along z.
        Assert.Equal(new Vector3(1, 1, 2), wall.GetDimensionsWithRotation());
        p.Do(Play.Mouse(3.4f, 0, -0.1f));
        Assert.Equal(new Vector3(3.5f, 0.5f, 0), wall.transform.position); // the odd side on a cell centre
        // The wall would overlap the lower cube, so the click places nothing and two remain.
        p.Do("mousedown 0", "mouseup 0", "wait 0.1"); // overlaps the cube
        Assert.Equal(2, Placed().Length);
        p.Do("key DownArrow");
        Assert.NotEqual(Vector3.up, Round(wall.transform.up)); // stood up about the axis that faces the camera
        // Up undoes the tip and left undoes the right turn, so the wall's axes match the world's
        // again.
        p.Do("key UpArrow", "key LeftArrow");
        Assert.Equal(Vector3.up, Round(wall.transform.up));
        Assert.Equal(Vector3.right, Round(wall.transform.right));

        p.Do("click Edit");
        // Edit picks up the object whose face is tapped; at y 1.7 that is the top cube, leaving
        // one placed.
        p.Tap(3.5f, 1.7f, 0.5f);
        p.Do("wait 0.1");
        Assert.Single(Placed());
        Assert.Equal("Shapes_Cube", Placing.name); // the top cube, picked up
        p.Do("click Delete");
        // Delete at the lower cube's centre removes the last one.
        p.Tap(3.5f, 0.5f, 0.5f);
        p.Do("wait 0.1");
        Assert.Empty(Placed());
    }

    static Vector3 Round(Vector3 v) => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));

    [Fact]
    public void AdvancedPlacingDragsAlongTheSelectedAxisAndTurnsWithSnapping()
    {
        using var p = Editor();
        p.Do("click Advanced", "click Close", "click Cube");
        var cube = Sme.advancedObjectPlacementController.GetCurrentObject();
        var start = cube.transform.position;
        var gizmo = GameObject.Find("MoveGizmo(Clone)").transform;
        var z = gizmo.Find("Z");
        var end = z.position + new Vector3(0.15f, 0, z.lossyScale.z * 0.4f); // beside the Y handle, which hides its middle
        p.Do(Play.Mouse(end.x, end.y, end.z), "mousedown 0");
        // Pressing on the Z handle turns it yellow.
        Assert.Equal(Color.yellow, z.GetComponent<Renderer>().material.color);
        // The drag of 8 along z moves the cube only along z.
        p.Do(Play.Mouse(end.x, end.y, end.z + 8), "mouseup 0");
        Assert.Equal(new Vector2(0.5f, 0.5f), (Vector2)cube.transform.position); // x and y only snapped
        Assert.True(cube.transform.position.z > start.z + 1); // moved along Z
        // Repeat over 1 giving 0.5 means z also ends on a cell centre.
        Assert.Equal(0.5f, Mathf.Repeat(cube.transform.position.z, 1));
        // A click on the cube itself releases the axis.
        p.Do(Play.Mouse(cube.transform.position.x, cube.transform.position.y, cube.transform.position.z), "mousedown 0", "mouseup 0");
        Assert.NotEqual(Color.yellow, z.GetComponent<Renderer>().material.color); // let go

        p.Do("key R");
        var y = GameObject.Find("RotateGizmo(Clone)").transform.Find("Y");
        var handle = Camera.main.WorldToScreenPoint(y.position);
        // The press is on the rotate gizmo's Y ring, then the drag goes 300 pixels left on screen;
        // the invariant culture keeps a dot in the numbers.
        p.Do(Play.Mouse(y.position.x, y.position.y, y.position.z), "mousedown 0", string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", handle.x - 300, handle.y));
        Assert.NotEqual(0, cube.transform.eulerAngles.y, 0);
        p.Do("mouseup 0");
        float turned = Mathf.Round(cube.transform.eulerAngles.y);
        // After release, the rounded angle is a nonzero multiple of 90, and x stays 0.
        Assert.True(turned != 0 && turned % 90 == 0, "snapped to the snap angle: " + turned);
        Assert.Equal(0, cube.transform.eulerAngles.x, 1);

        // X and then a tap at the cube's position deletes it.
        p.Do("key X");
        p.Tap(cube.transform.position.x, cube.transform.position.y, cube.transform.position.z);
        p.Do("wait 0.1");
        Assert.Empty(Placed());
    }

    [Fact]
    public void SaveAndLoadCarryTheGridSize()
    {
        using var p = Editor();
        // A 12 by 8 map with one cube is saved as Cubes, and its XML records the width.
        p.Do("click New Map", "slide Width Slider 12", "slide Height Slider 8", "click Create", "click Cube");
        p.Tap(1.5f, 0, -1.5f);
        p.Do("click Settings", "click Save Map", "click Set Preview", "key Space", "wait 0.1", "type Map Name Cubes", "type Map Description d", "type Map Author a", "click Save");
        var xml = File.ReadAllText(Path.Combine(Sme.GetmapDirectoryBuild(), "Cubes.xml"));
        Assert.Contains("<Width>12</Width>", xml);
        p.Do("click Settings", "click New Map", "slide Width Slider 30", "click Create", "wait 0.1");
        // Loading after a 30 wide new map brings back 12 by 8 and the cube at its saved position.
        p.Do("click Settings", "click Load Map", "click Cubes.xml", "click Load", "wait 0.1");
        Assert.Equal(new Vector2(12, 8), SME.Grid.Instance.GetGridSize());
        Assert.Equal(new Vector3(1.5f, 0.5f, -1.5f), Placed().Single().position);
        Camera.main.transform.position = new Vector3(100, 0, 0);
        p.Do("wait 0.1");
        // The camera bound follows the loaded map: x 100 comes back to 6, half of 12, and y 0
        // rises to 2.
        Assert.Equal(new Vector3(6, 2, 0), Camera.main.transform.position);
    }

    [Fact]
    public void TheCameraTurnsPansMovesWithTheWheelAndGlidesToAFocus()
    {
        using var p = Editor();
        p.Do("click Close", "mouse 640 360", "mousedown 1", "mouse 740 360", "mouseup 1");
        // The right-button drag turns the camera; its pitch reads 40 too.
        Assert.Equal(40, Camera.main.transform.eulerAngles.x, 1);
        Assert.Equal(40, Camera.main.transform.eulerAngles.y, 1); // 10 of Mouse X at 200 x 0.02
        var before = Camera.main.transform.position;
        // A middle-button drag back to the left moves the camera to a larger x.
        p.Do("mousedown 2", "mouse 640 360", "mouseup 2");
        Assert.True(Camera.main.transform.position.x > before.x);
        before = Camera.main.transform.position;
        // A scroll of 0.05 moves the camera 2 units, and the drop in y shows the move follows the
        // camera's downward view.
        p.Do("scroll 0.05");
        Assert.Equal(2, Vector3.Distance(before, Camera.main.transform.position), 2);
        Assert.True(Camera.main.transform.position.y < before.y);

        p.Do("click Settings", "click Advanced", "click Close", "click Cube");
        var cube = Sme.advancedObjectPlacementController.GetCurrentObject().transform.position;
        // From a far point, F brings the camera within 10.01 of the cube in 1.5 seconds.
        Camera.main.transform.position = new Vector3(-10, 10, -7);
        p.Do("key F", "wait 1.5");
        Assert.True(Vector3.Distance(Camera.main.transform.position, cube) <= 10.01f);
    }

    [Fact]
    public void TheMainMenuListsTheMapsWrapsAndPlayStoresTheChoice()
    {
        using var e = Editor();
        e.Do("click Close");
        // Maps A and B are saved so the menu has two to cycle through.
        foreach (var name in new[] { "A", "B" })
            e.Do("click Settings", "click Save Map", "click Set Preview", "key Space", "wait 0.1", "type Map Name " + name, "type Map Description d", "type Map Author a", "click Save");
        // The main menu opens on the editor's Data, so it lists the maps just saved.
        using var p = new Play("SME_MainMenu", e.Data);
        p.Do("wait 0.1", "click Play");
        var text = GameObject.Find("MapName").GetComponent<Text>();
        var first = text.text;
        p.Do("click >", "click >");
        // Two steps forward return to the first name, so the list wraps.
        Assert.Equal(first, text.text);
        p.Do("click <");
        Assert.NotEqual(first, text.text);
        p.Do("click Play Selected");
        // Play Selected stores the shown map name under SME_MapName.
        Assert.Equal(text.text, PlayerPrefs.GetString("SME_MapName"));
        // The two names seen are A.xml and B.xml, in either order.
        Assert.Equal(new[] { "A.xml", "B.xml" }, new[] { first, text.text }.OrderBy(n => n));
    }
}
