using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class MechanismTests
{
    static GameObject Piece(string name) => GameObject.Find("MapRoot").GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;
    static void Put(Vector3 at)
    {
        var p = Play.Handler.ThisPlayer;
        p.transform.position = at;
        p.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    [Fact]
    public void ALeverOpensItsDoorFromTheActiveSideAndClosesItFromThePassiveSide()
    {
        using var p = Play.Level(2);
        var door = Piece("Door_1");
        var closed = door.transform.position;
        p.WalkTo(-5.4f).Do("wait 0.6");
        Assert.Equal(closed, door.transform.position); // entered from the passive side: nothing
        p.WalkTo(-4.6f).WalkTo(-5.2f).Do("wait 4");
        Assert.Contains("Lever_PassiveToActive", Piece("Lever_1").GetComponent<Animation>().Played);
        Assert.Equal(2f, door.transform.position.y, 1);
        p.WalkTo(-3.5f);
        Assert.True(Play.Player.x >= -4); // through the open doorway
        p.WalkTo(-7.2f).WalkTo(-6.5f).Do("wait 4");
        Assert.Equal(closed.y, door.transform.position.y, 1);
    }

    [Fact]
    public void APressureButtonHoldsItsDoorOpenWhileSomethingStandsOnIt()
    {
        using var p = Play.Level(2);
        var door = Piece("Door_2");
        Put(new Vector3(-2, -2.9f, 0));
        p.Do("wait 4");
        Assert.Equal(2f, door.transform.position.y, 1);
        Put(new Vector3(-3, -2.9f, 0));
        p.Do("wait 4");
        Assert.Equal(-2f, door.transform.position.y, 1);
        Assert.Equal(new[] { "Pushed", "UnPushed" }, Piece("Button_2").GetComponent<Animation>().Played);

        // the partner leaving the button closes the door too
        var button = Piece("Button_2").GetComponent<PushoverController>();
        GameManager.Instance.PeerLeverActivated("Button_2");
        p.Do("wait 4");
        Assert.Equal(2f, door.transform.position.y, 1);
        GameManager.Instance.PeerLeverDeactivated("Button_2");
        p.Do("wait 4");
        Assert.False(button.activated);
        Assert.Equal(-2f, door.transform.position.y, 1);
    }

    [Fact]
    public void WindPushesThePlayerUpWhileInside()
    {
        using var p = Play.Level(2);
        Put(new Vector3(7, -2.9f, 0));
        p.Do("wait 0.6");
        Assert.True(Play.Player.y > -1.5f);
        Put(new Vector3(8.5f, -2.9f, 0));
        p.Do("wait 0.6");
        Assert.Equal(-2.9f, Play.Player.y, 1);
    }

    [Fact]
    public void TheSliderTurnsTheMirrorAndTheLightReflectsOffIt()
    {
        using var p = Play.Level(2);
        p.Do("wait 0.2");
        var generator = Piece("Light_Generator");
        var ray = generator.GetComponentInChildren<LightRay>();
        Assert.Equal(-0.1f, ray.GetComponent<LineRenderer>().GetPosition(1).x, 2); // stops at the mirror
        var slider = Piece("Light_SliderRed");
        slider.transform.Find("Handle").localPosition = new Vector3(2, 0, 0); // 2 of 6 units: 45 degrees
        p.Do("wait 0.2");
        var pivot = Piece("Light_MirrorRed").GetComponentInChildren<RotatableObject>().transform;
        Assert.Equal(45f, pivot.eulerAngles.z, 1);
        var rays = generator.GetComponentsInChildren<LightRay>();
        Assert.Equal(2, rays.Length);
        var second = rays[1].GetComponent<LineRenderer>();
        Assert.Equal(-3.5f, second.GetPosition(1).y, 1); // reflected straight down onto the floor
        Assert.Equal(second.GetPosition(0).x, second.GetPosition(1).x, 2);
        slider.transform.Find("Handle").localPosition = new Vector3(4, 0, 0); // 90 degrees: the glass turns out of the light
        p.Do("wait 0.2");
        Assert.Single(generator.GetComponentsInChildren<LightRay>());
        Assert.Equal(10.5f, ray.GetComponent<LineRenderer>().GetPosition(1).x, 2); // on to the wall
    }

    [Fact]
    public void AMovingPlatformCarriesTheCharacterStandingOnIt()
    {
        using var p = Play.Level(2);
        Put(new Vector3(4.5f, -2.4f, 0));
        p.Do("wait 0.3");
        Assert.Equal(Piece("Door_3").transform, Play.Handler.ThisPlayer.transform.parent);
        GameManager.Instance.LeverActivated("Lever_3", false);
        p.Do("wait 5");
        Assert.Equal(0.5f, Piece("Door_3").transform.position.y, 1);
        Assert.True(Play.Player.y > 0.6f);
    }

    [Fact]
    public void PhysicsBlocksWaitForTheLevelStartAndThePlayerPushesThem()
    {
        using var p = Play.Level(2);
        var box = GameObject.Find("MapRoot").GetComponentInChildren<Lanterio_physicsBlocks>().GetComponent<Rigidbody2D>();
        Assert.True(box.simulated);
        float x = box.position.x;
        Put(new Vector3(7.5f, -2.9f, 0));
        p.WalkTo(9f);
        p.Do("press Right", "wait 1", "release Right");
        Assert.True(box.position.x > x);
    }
}
