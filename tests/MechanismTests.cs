/*
 * Plays level 2, and once level 1, through scripted input and checks its mechanisms: levers,
 * pressure buttons, wind, a slider-driven mirror reflecting a light ray, a moving platform,
 * physics boxes, stone tile sprites, frame animation, the darkness ring, hazards and the camera.
 * Each test opens its own Play session with using, so the session is disposed when the test ends.
 * Pieces are looked up by name under MapRoot, and Put places this player's character before the
 * inputs. Positions are compared to a few decimals after timed waits rather than exactly.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MechanismTests
{
    /// <summary>
    /// Takes the first Transform under MapRoot with exactly this name; LINQ's First throws when
    /// nothing matches, so a renamed piece fails the test at the lookup.
    /// </summary>
    static GameObject Piece(string name) => GameObject.Find("MapRoot").GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;
    /// <summary>
    /// The tests use this to place this player's character at a world point, such as on a button or
    /// beside the wind.
    /// </summary>
    static void Put(Vector3 at) => Play.Put(at);

    [Fact]
    public void ALeverOpensItsDoorFromTheActiveSideAndClosesItFromThePassiveSide()
    {
        using var p = Play.Level(2);
        var door = Piece("Door_1");
        var closed = door.transform.position;
        p.WalkTo(-5.4f).Do("wait 0.6");
        Assert.Equal(closed, door.transform.position); // entered from the passive side: nothing
        // Walking right past the lever to -4.6 and back to -5.2 crosses it from the other side,
        // which plays PassiveToActive and raises the door.
        p.WalkTo(-4.6f).WalkTo(-5.2f).Do("wait 1");
        Assert.Contains("Lever_PassiveToActive", Piece("Lever_1").GetComponent<Animation>().Played);
        Assert.Equal(2f, door.transform.position.y, 2); // all the way, in 0.2 s a unit
        p.WalkTo(-3.5f);
        Assert.True(Play.Player.x >= -4); // through the open doorway
        // Going left past the lever to -7.2 and back to -6.5 toggles it from the other side; after
        // 4 s the door is back at its closed height.
        p.WalkTo(-7.2f).WalkTo(-6.5f).Do("wait 4");
        Assert.Equal(closed.y, door.transform.position.y, 1);
    }

    [Fact]
    public void APressureButtonHoldsItsDoorOpenWhileSomethingStandsOnIt()
    {
        using var p = Play.Level(2);
        var door = Piece("Door_2");
        // At x -2 the character stands on Button_2 and holds Door_2 up; moved to x -3 it is off
        // the button, so the door drops back and the button plays Pushed then UnPushed.
        Put(new Vector3(-2, -2.9f, 0));
        p.Do("wait 4");
        Assert.Equal(2f, door.transform.position.y, 1);
        Put(new Vector3(-3, -2.9f, 0));
        p.Do("wait 4");
        Assert.Equal(-2f, door.transform.position.y, 1);
        Assert.Equal(new[] { "Pushed", "UnPushed" }, Piece("Button_2").GetComponent<Animation>().Played);
    }

    [Fact]
    public void WindLiftsThePlayerWhoWalksIntoIt()
    {
        using var p = Play.Level(2);
        Put(new Vector3(8.5f, -2.9f, 0));
        p.Do("wait 0.6");
        Assert.Equal(-2.9f, Play.Player.y, 1); // beside the wind
        // Walking left for half a second carries the character from 8.5 into the wind.
        p.Do("press Left", "wait 0.5", "release Left");
        GameObject.Find("MapRoot").GetComponentInChildren<Lanterio_physicsBlocks>().transform.position = new Vector3(7, -1, 0); // a box falls into the wind too
        p.Do("wait 0.6");
        // Above -1.5 means the wind has lifted the character more than 1.4 units over the floor
        // height of -2.9.
        Assert.True(Play.Player.y > -1.5f);
    }

    [Fact]
    public void PushingTheSliderTurnsTheMirrorAndTheLightReflectsOffIt()
    {
        using var p = Play.Level(2);
        p.Do("wait 0.2");
        var generator = Piece("Light_Generator");
        var ray = generator.GetComponentInChildren<LightRay>();
        Assert.Equal(-0.1f, ray.GetComponent<LineRenderer>().GetPosition(1).x, 2); // stops at the mirror
        var back = generator.GetComponentsInChildren<LightRay>()[1].GetComponent<LineRenderer>();
        Assert.Equal(-500f, back.GetPosition(1).x - back.GetPosition(0).x, 1); // reflected back, hitting nothing: its whole length
        Assert.Contains("mirror Light_MirrorRed turned 0", p.Show());
        Put(new Vector3(0.9f, -2.9f, 0));
        // From x 0.9, holding Right for 4 s pushes the slider's handle along its rail; the
        // handle's local x then sets the mirror's angle.
        p.Do("press Right", "wait 4", "release Right", "wait 0.1");
        var slider = Piece("Light_SliderRed");
        float x = slider.transform.Find("Handle").localPosition.x;
        Assert.True(x > 0.5f); // pushed along its rail
        var pivot = Piece("Light_MirrorRed").GetComponentInChildren<RotatableObject>().transform;
        float angle = pivot.eulerAngles.z;
        // Each unit of handle travel is 22.5 degrees, so a handle at x 2 would turn the mirror 45
        // degrees.
        Assert.Equal(22.5f * x, angle, 1); // 6 units: 135 degrees
        // The shown state prints the angle rounded to whole degrees, so the expected text is built
        // from the rounded value.
        Assert.Contains("mirror Light_MirrorRed turned " + Mathf.Round(angle), p.Show());
        var rays = generator.GetComponentsInChildren<LightRay>();
        Assert.Equal(2, rays.Length);
        var second = rays[1].GetComponent<LineRenderer>();
        Assert.Equal(-3.5f, second.GetPosition(1).y, 1); // reflected down onto the floor, at twice the mirror's turn
        var d = (second.GetPosition(1) - second.GetPosition(0)).normalized;
        // The reflected direction is at twice the mirror's turn from straight back, so its unit x
        // is -cos 2a: at a turn of 0 that is -1, the straight-back ray checked earlier, and at 45
        // degrees it is 0, straight down.
        Assert.Equal(-Mathf.Cos(2 * angle * Mathf.Deg2Rad), d.x, 2);
        Put(new Vector3(-2, -2.9f, 0)); // onto the button: the door it raises stands in the light
        p.Do("wait 4");
        Assert.Single(generator.GetComponentsInChildren<LightRay>()); // no more reflection
        // With the raised door in the way, the first ray now ends at -0.5 instead of at the
        // mirror's -0.1.
        Assert.Equal(-0.5f, ray.GetComponent<LineRenderer>().GetPosition(1).x, 2);
    }

    [Fact]
    public void AMovingPlatformCarriesTheCharacterStandingOnIt()
    {
        using var p = Play.Level(2);
        Put(new Vector3(3, -2.9f, 0));
        p.Do("press Left", "wait 0.1", "release Left"); // into the lever from its active side
        p.Do("press Right", "press Jump", "wait 0.3", "release Jump", "wait 0.2", "release Right", "wait 0.5"); // onto the rising platform
        // Riding the platform shows as the character being parented to Door_3.
        Assert.Equal(Piece("Door_3").transform, Play.Handler.ThisPlayer.transform.parent);
        p.Do("wait 5");
        // After 5 s the platform has reached y 0.5 and the character is still on top of it, above
        // 0.6.
        Assert.Equal(0.5f, Piece("Door_3").transform.position.y, 1);
        Assert.True(Play.Player.y > 0.6f);
    }

    [Fact]
    public void PhysicsBlocksWaitForTheLevelStartAndThePlayerPushesThem()
    {
        using (var menu = new Play())
        {
            // A box made in the menu scene, before any level has started, must have both its
            // rigidbody simulation and its collider off.
            var waiting = (GameObject)Object.Instantiate(Resources.Load("Blocks/PhysicsBox"));
            Assert.False(waiting.GetComponent<Rigidbody2D>().simulated || waiting.GetComponent<Collider2D>().enabled);
        }
        using var p = Play.Level(2);
        var box = GameObject.Find("MapRoot").GetComponentInChildren<Lanterio_physicsBlocks>().GetComponent<Rigidbody2D>();
        // Once level 2 has started, the box it places is simulated.
        Assert.True(box.simulated);
        float x = box.position.x;
        Assert.Equal(9.5f, x, 2); // where the level puts it: the editor's collider left with its Obstruction2D
        Put(new Vector3(7.5f, -2.9f, 0));
        // The character walks to 9, beside the box at 9.5, then pushes right for a second; the box
        // must end right of where it started.
        p.WalkTo(9f);
        p.Do("press Right", "wait 1", "release Right");
        Assert.True(box.position.x > x);
    }

    [Fact]
    public void StoneTilesPickTheirSpriteFromTheirStoneNeighbours()
    {
        using var p = Play.Level(2);
        p.Do("wait 0.1");
        var tiles = GameObject.Find("MapRoot").GetComponentsInChildren<Lanterio_SmartSprite>();
        // Tiles are found by exact world position, so each lookup below must name a whole grid
        // point where a tile sits.
        Lanterio_SmartSprite At(float x, float y) => tiles.First(t => t.transform.position == new Vector3(x, y, 0));
        Assert.Equal("ud", At(0, -4)._mySpriteRenderer.sprite.name);   // stone left and right, a door above
        Assert.Equal("ld", At(-11, -4)._mySpriteRenderer.sprite.name); // stone above and right
        Assert.Equal("lur", At(11, -1)._mySpriteRenderer.sprite.name); // the top of a wall
    }

    [Fact]
    public void SpriteFramesStepThroughTheirFrames()
    {
        using var p = new Play();
        GameObject prefab;
        using (Engine.AssetScope())
        {
            prefab = new GameObject("Flame");
            prefab.AddComponent<SpriteRenderer>();
            var frames = prefab.AddComponent<Lanterio_SpriteAnimator>();
            frames.isLoop = false;
            frames.spriteArr = new[] { Sprite.Blank("f0"), Sprite.Blank("f1"), Sprite.Blank("f2") };
        }
        var sr = Object.Instantiate(prefab).GetComponent<SpriteRenderer>();
        // A fresh instance shows its first frame at once, and has moved to the second frame 0.06 s
        // later.
        Assert.Equal("f0", sr.sprite.name);
        p.Do("wait 0.06");
        Assert.Equal("f1", sr.sprite.name);
        p.Do("wait 0.5");
        Assert.Equal("f2", sr.sprite.name); // not looping: stays on the last frame

        using (Engine.AssetScope())
        {
            prefab = new GameObject("Icon");
            prefab.AddComponent<Image>();
            var frames = prefab.AddComponent<Lanterio_SpriteAnimator>();
            frames.isLoop = false;
            frames.spriteArr = new[] { Sprite.Blank("i0"), Sprite.Blank("i1") };
        }
        var image = Object.Instantiate(prefab).GetComponent<Image>();
        p.Do("wait 0.5");
        Assert.Equal("i1", image.sprite.name); // an image stays on its last frame too
    }

    [Fact]
    public void ADarkLevelTurnsTheRingOnAndItFollowsThePlayer()
    {
        using var p = Play.Level(2);
        var ring = Play.Handler.darknessRingTrns;
        // Level 2 is dark, so the ring is active from the start.
        Assert.True(ring.gameObject.activeSelf);
        p.WalkTo(-5.6f);
        // After walking, the ring sits exactly on the character's position.
        Assert.Equal(Play.Player, ring.position);
        p.Do("click Switch Character");
        // After Switch Character the ring is parented to the newly controlled character.
        Assert.Equal(Play.Handler.ThisPlayer.transform, ring.parent);

        // A second session on level 1 checks that a lit level leaves the ring inactive.
        using var lit = Play.Level(1);
        Assert.False(Play.Handler.darknessRingTrns.gameObject.activeSelf);
    }

    [Fact]
    public void ASpikeKillsThePlayerASawSpinsAProjectileHitsItsTarget()
    {
        using var p = Play.Level(2);
        var saw = Piece("Hazards_Saw").transform;
        float angle = saw.eulerAngles.z;
        p.Do("wait 1");
        // The saw turns 90 degrees in one second; comparing with no decimals allows small timing
        // drift.
        Assert.Equal(angle + 90f, saw.eulerAngles.z, 0);
        // Placing the character on the spike at 10.2 must bring up the Restart control within 0.2
        // s.
        Put(new Vector3(10.2f, -2.9f, 0));
        p.Do("wait 0.2");
        Assert.NotNull(Play.Active("Restart"));

        var target = new GameObject("Target").transform;
        target.position = new Vector3(3, 0, 0);
        var shot = (GameObject)Object.Instantiate(Resources.Load("Hazards/Projectile"), Vector3.zero, Quaternion.identity);
        // The projectile starts at the origin aimed at x 3 with 6 as its speed, so after 0.25 s it
        // is near 6 × 0.25 = 1.5, checked as 1.3 to 1.6.
        shot.GetComponent<PathedProjectile>().Initialize(target, 6);
        p.Do("wait 0.25");
        Assert.InRange(shot.transform.position.x, 1.3f, 1.6f);
        p.Do("wait 0.35");
        // By 0.6 s it has covered the 3 units, which take 3 / 6 = 0.5 s, been destroyed and left
        // an Impact instance at the target's x.
        Assert.True(shot == null);
        Assert.Equal(3f, GameObject.Find("Impact(Clone)").transform.position.x, 2);
    }

    [Fact]
    public void TheCameraFramesBothCharactersAndZoomShowsTheWholeLevel()
    {
        using var p = Play.Level(2);
        var cam = Camera.main;
        p.Do("wait 2");
        // Playing a level sets a 30 frames-per-second target.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(cam.transform.position.x < -3); // towards both characters at the level's left
        float near = cam.orthographicSize;
        Put(new Vector3(-1, -2.9f, 0));
        p.Do("wait 3");
        // With the characters far apart the camera widens its orthographic size.
        Assert.True(cam.orthographicSize > near); // the characters are far apart
        foreach (var c in new[] { Play.Player, Play.Handler.PeerCorgiMpCntrl.transform.position })
        {
            // Viewport coordinates from 0 to 1 on both axes mean the point is inside the view, so
            // both characters must be framed.
            var v = cam.WorldToViewportPoint(c);
            Assert.InRange(v.x, 0f, 1f);
            Assert.InRange(v.y, 0f, 1f);
        }
        // Zoom switches to a fixed whole-level view, size 8 centred at x 0; a second Zoom returns
        // to following, so the size changes again.
        p.Do("click Zoom", "wait 0.1");
        Assert.Equal(8f, cam.orthographicSize);
        Assert.Equal(0f, cam.transform.position.x);
        p.Do("click Zoom", "wait 3");
        Assert.NotEqual(8f, cam.orthographicSize);

        // a smooth follower keeps its target in the middle of the view
        cam.GetComponent<CameraController>().enabled = false;
        cam.gameObject.AddComponent<CameraSmoothFollow2D>().target = Play.Handler.ThisPlayer.transform;
        p.Do("wait 2");
        Assert.Equal(Play.Player.x, cam.transform.position.x, 1);
        Assert.Equal(Play.Player.y, cam.transform.position.y, 1);
    }
}
