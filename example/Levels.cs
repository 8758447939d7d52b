// The level pieces: the prefabs that the level files place, in the Resources catalog under the
// prefab groups SnappyMapEditor lists. Blank placeholder art.
using MoreMountains.CorgiEngine;
using SME;
using UnityEngine;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Each name is both a prefab group and the only path EditorStack gives that group, so a piece
    /// registered by Piece as "Blocks/Stone" is found in the "Blocks" group. The first name,
    /// "Blocks", becomes the editor's current group.
    /// </summary>
    static readonly string[] PrefabGroups = { "Blocks", "Special Blocks", "Items", "Fluids", "Gates", "Door", "Lever", "Button", "Mechanisms", "Light", "Hazards", "Player" };

    /// <summary>A level piece in its group; the editor places it by an Obstruction2D of the cells its own collider covers.</summary>
    static void Piece(string group, GameObject prefab)
    {
        // Only a BoxCollider2D on the prefab's own root counts. Colliders on children, such as the
        // lever's Activator or the mirror's Glass, are not seen, so those pieces get the one-cell
        // default.
        var box = prefab.GetComponent<BoxCollider2D>();
        var obstruction = prefab.AddComponent<Obstruction2D>();
        // Fractional sizes round up to whole cells, and anything below one becomes one. A 2 by 0.4
        // collider gives 2 by 1 cells; a 0.5 by 0.5 one gives 1 by 1.
        Serialized(obstruction, "sizeX", box == null ? 1 : Mathf.Max(1, (int)System.Math.Ceiling(box.size.x)));
        Serialized(obstruction, "sizeY", box == null ? 1 : Mathf.Max(1, (int)System.Math.Ceiling(box.size.y)));
        // A piece with no root collider, or with a trigger one, is marked as allowed to overlap
        // other obstructions. A solid collider leaves the flag false.
        Serialized(obstruction, "allowOverlappingObstructions", box == null || box.isTrigger);
        // The key is the group, a slash and the prefab's name, for example "Blocks/PhysicsBox" or
        // "Door/1_Active".
        Resources.Register(group + "/" + prefab.name, prefab);
    }

    /// <summary>
    /// Builds each level prefab and registers it through Piece. Game and the 2D MainMenu call it
    /// inside Engine.AssetScope, before they build the editor stack that lists the groups.
    /// </summary>
    static void LevelPieces()
    {
        var stone = new GameObject("Stone") { tag = "StoneBlock", layer = ProjectSettings.Ground };
        Box(stone, 1, 1);
        var smart = stone.AddComponent<Lanterio_SmartSprite>();
        smart._mySpriteRenderer = stone.AddComponent<SpriteRenderer>();
        smart._mySpriteRenderer.sprite = Sprite.Blank("Stone");
        // one tile sprite per set of open sides (l, u, r, d, in that order), "n" when closed all round
        var tiles = new System.Collections.Generic.List<Sprite> { Sprite.Blank("n") };
        string[] sides = { "l", "u", "r", "d" };
        // Each mask's bits pick sides in the order of sides: mask 5 sets bits 0 and 2 and yields
        // "lr", and mask 15 yields "lurd". Because "n" sits at index 0 and masks 1 to 15 are
        // appended in order, a sprite's index in the list equals its mask.
        for (int mask = 1; mask < 16; mask++)
        {
            string n = "";
            for (int i = 0; i < 4; i++) if ((mask & (1 << i)) != 0) n += sides[i];
            tiles.Add(Sprite.Blank(n));
        }
        smart.allSpritesArr = tiles.ToArray();
        Piece("Blocks", stone);

        var box = new GameObject("PhysicsBox") { tag = "Untagged", layer = ProjectSettings.Ground };
        Box(box, 1, 1);
        // With rotation frozen, the pushed box can slide and fall but never tip over.
        box.AddComponent<Rigidbody2D>().freezeRotation = true;
        box.AddComponent<Lanterio_physicsBlocks>();
        box.AddComponent<Lanterio_PhysicBlockMovementManager>().GoSpeed = 40;
        box.AddComponent<MovableObject>();
        box.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("PhysicsBox");
        Piece("Blocks", box);

        // An empty object with no collider, so Piece gives it one cell that may overlap others.
        var ringMarker = new GameObject("DarkLevelRing");
        Piece("Special Blocks", ringMarker);

        // Each start prefab is an empty root with one child named by the marker string. The root,
        // not the child, is registered under "Special Blocks".
        foreach (var (prefab, marker) in new[] { ("StartFireboy", "Levelstart_Fireboy"), ("StartWatergirl", "Levelstart_Watergirl") })
        {
            var start = new GameObject(prefab);
            Go(marker, start.transform);
            Piece("Special Blocks", start);
        }

        // Both diamonds share the pickup effect. It is not passed to Piece, so it can be reached
        // only through each Diamond's explosionPrefab.
        var effect = new GameObject("DiamondEffect");
        effect.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("DiamondEffect");
        // The integer and the CharacterType go together: 0 with FireBoy for the red diamond, 1
        // with WaterGirl for the blue.
        foreach (var (prefab, character, type) in new[] { ("DiamondRed", 0, CharacterType.FireBoy), ("DiamondBlue", 1, CharacterType.WaterGirl) })
        {
            var d = new GameObject(prefab);
            Box(d, 0.5f, 0.5f, true);
            var diamond = d.AddComponent<Diamond>();
            diamond.character = character;
            diamond._myCharPickerType = type;
            diamond.explosionPrefab = effect;
            d.AddComponent<AudioSource>().clip = AudioClip.Blank("Diamond");
            SpriteChild("Sprite", d.transform);
            Piece("Items", d);
        }

        // fluidType follows the list position (Lava 0, Water 1, Poison 2), and the prefab name
        // also names its blank sprite.
        foreach (var (prefab, fluidType) in new[] { ("Lava", 0), ("Water", 1), ("Poison", 2) })
        {
            var f = new GameObject(prefab);
            Box(f, 2, 0.4f, true);
            f.AddComponent<FluidController>().fluidType = fluidType;
            f.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(prefab);
            Piece("Fluids", f);
        }

        // Each gate colour pairs with the character type it belongs to: red with FireBoy, blue
        // with WaterGirl.
        foreach (var (prefab, type) in new[] { ("GateRed", CharacterType.FireBoy), ("GateBlue", CharacterType.WaterGirl) })
        {
            var g = new GameObject(prefab);
            Box(g, 1, 2, true);
            Animation(g, "Open", "Close");
            g.AddComponent<GateController>().thisGatesCharacterType = type;
            g.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(prefab);
            Piece("Gates", g);
        }
    
        // Mechanisms registers the Door, Lever, Button, Mechanisms, Light and Hazards pieces after
        // the base ones.
        Mechanisms();
        Player2D();
        // Only the two block pieces get preview icons, stored in the group's preview folder.
        // "Blocks/Stone" becomes "Blocks/" plus PrefabManager.previewImageFolderName plus
        // "/Stone", and its texture is named "Blocks/Stone icon".
        foreach (var name in new[] { "Blocks/Stone", "Blocks/PhysicsBox" })
            Resources.Register(name.Replace("/", "/" + PrefabManager.previewImageFolderName + "/"), new Texture2D(64, 64) { name = name + " icon" });
    }

    // Doors ("Door_N", moved to "Door_N_Active"), the levers and buttons that number them, wind,
    // light and mirrors, hazards.
    static void Mechanisms()
    {
        // Each tuple holds the name, collider width, height and whether the door is a moving
        // platform. Doors 1 and 2 are 1 by 3; door 3 is a 2 by 0.4 platform tagged
        // "MovingPlatform".
        foreach (var (n, w, h, platform) in new[] { ("1", 1f, 3f, false), ("2", 1f, 3f, false), ("3", 2f, 0.4f, true) })
        {
            var door = new GameObject(n) { layer = ProjectSettings.Ground, tag = platform ? "MovingPlatform" : "Untagged" };
            Box(door, w, h);
            var block = door.AddComponent<TriggerableBlockController>();
            block.activeSprite = Sprite.Blank("DoorOpen");
            block.passiveSprite = Sprite.Blank("DoorClosed");
            SpriteChild("Sprite", door.transform);
            Piece("Door", door);
            // The "_Active" companion is an empty marker, so Piece gives it one overlapping cell.
            Piece("Door", new GameObject(n + "_Active"));
        }

        // Levers take the numbers 1 and 3 and the single button takes 2, so each of the three
        // doors has exactly one trigger piece with its number.
        foreach (var n in new[] { "1", "3" })
        {
            var lever = new GameObject(n);
            var controller = lever.AddComponent<LeverController>();
            Animation(lever, "Lever_PassiveToActive", "Lever_ActiveToPassive");
            // The Activator and Deactivator sit at mirrored offsets on either side of the lever.
            // Each is given the same controller, and the controller is given both of them below.
            var on = Go("Activator", lever.transform, 0.3f, 0);
            Box(on, 0.6f, 1, true);
            on.AddComponent<LeverActive>().leverController = controller;
            var off = Go("Deactivator", lever.transform, -0.3f, 0);
            Box(off, 0.6f, 1, true);
            off.AddComponent<LeverPassive>().leverController = controller;
            controller.activator = on;
            controller.deactivator = off;
            Piece("Lever", lever);
        }

        var button = new GameObject("2");
        Box(button, 1, 0.3f, true);
        Animation(button, "Pushed", "UnPushed");
        button.AddComponent<PushoverController>();
        Piece("Button", button);

        var wind = new GameObject("Wind");
        Box(wind, 1.5f, 4, true);
        wind.AddComponent<WindController>().windForce = 25;
        Piece("Mechanisms", wind);

        // Light is read once and used both in the ray's hit mask and as the mirror glass's layer,
        // so rays can hit mirrors as well as ground.
        int light = ProjectSettings.Light;
        var ray = new GameObject("LightRay");
        var line = ray.AddComponent<LineRenderer>();
        var lightRay = ray.AddComponent<LightRay>();
        lightRay.startPointShine = Go("StartShine", ray.transform).transform;
        lightRay.endPointShine = Go("EndShine", ray.transform).transform;
        // A layer mask with only the Ground bit and the Light bit set; every other layer is left
        // out.
        lightRay._colliderLayers = (1 << ProjectSettings.Ground) | (1 << light);
        // The ray itself is not registered. The generator, registered under "Light", holds it as
        // its ray prefab.
        var generator = new GameObject("Generator");
        generator.AddComponent<LightRayGeneratorController>().lightRayPrefab = ray;
        Piece("Light", generator);

        var mirror = new GameObject("MirrorRed");
        var mirrorController = mirror.AddComponent<SliderMirrorController>();
        mirrorController._thisSliderMirrorColor = SliderColor.Red;
        // The glass's offset undoes the pivot's, so the glass sits at the mirror's origin while
        // the pivot it hangs from is one unit above.
        var pivot = Go("Pivot", mirror.transform, 0, 1);
        pivot.AddComponent<RotatableObject>();
        var glass = Go("Glass", pivot.transform, 0, -1);
        glass.tag = "Mirror";
        glass.layer = light;
        Box(glass, 0.2f, 1f, true);
        mirrorController.rotatableMirrorTrns = pivot.transform;
        Piece("Light", mirror);

        var slider = new GameObject("SliderRed");
        var sliderController = slider.AddComponent<SliderController>();
        sliderController._thisSliderColor = SliderColor.Red;
        // a character pushes the handle along its rail, whose stops hold it from -6 to 6
        var handle = Go("Handle", slider.transform);
        handle.AddComponent<HandleManager>();
        Box(handle, 0.5f, 0.5f);
        var handleBody = handle.AddComponent<Rigidbody2D>();
        // With no gravity and both Y and rotation frozen, the handle can only slide along x.
        handleBody.gravityScale = 0;
        handleBody.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        // Stops centred at plus and minus 6.5 and 0.5 wide have inner edges at 6.25. A 0.5
        // handle's centre therefore halts at 6, the range the note above gives.
        foreach (var x in new[] { -6.5f, 6.5f }) Box(Go("RailStop", slider.transform, x, 0), 0.5f, 0.5f).gameObject.layer = ProjectSettings.Rail;
        sliderController.sliderHandleTrns = handle.transform;
        Piece("Light", slider);

        var spike = new GameObject("Spike");
        Box(spike, 1, 0.4f, true);
        spike.AddComponent<KillPlayerOnTouch>();
        Piece("Hazards", spike);
        var saw = new GameObject("Saw");
        saw.AddComponent<AutoRotate>().rotationSpeed = 90;
        Piece("Hazards", saw);
        var impact = new GameObject("Impact");
        // The impact effect can be reached only through the projectile's DestroyEffect; only the
        // projectile is registered.
        var projectile = new GameObject("Projectile");
        projectile.AddComponent<PathedProjectile>().DestroyEffect = impact;
        Piece("Hazards", projectile);
    }
}
