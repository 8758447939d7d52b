// The level pieces: the prefabs that the level files place, in the Resources catalog under the
// prefab groups SnappyMapEditor lists. Blank placeholder art.
using UnityEngine;
using static Build;

public static partial class Scenes
{
    static readonly string[] PrefabGroups = { "Blocks", "Special Blocks", "Items", "Fluids", "Gates" };

    static void Piece(string group, GameObject prefab) => Resources.Register(group + "/" + prefab.name, prefab);

    static void LevelPieces()
    {
        var stone = new GameObject("Stone") { tag = "StoneBlock", layer = ProjectSettings.Ground };
        Box(stone, 1, 1);
        stone.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("Stone");
        Piece("Blocks", stone);

        foreach (var (prefab, marker) in new[] { ("StartFireboy", "Levelstart_Fireboy"), ("StartWatergirl", "Levelstart_Watergirl") })
        {
            var start = new GameObject(prefab);
            Go(marker, start.transform);
            Piece("Special Blocks", start);
        }

        var effect = new GameObject("DiamondEffect");
        effect.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("DiamondEffect");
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

        foreach (var (prefab, fluidType) in new[] { ("Lava", 0), ("Water", 1), ("Poison", 2) })
        {
            var f = new GameObject(prefab);
            Box(f, 2, 0.4f, true);
            f.AddComponent<FluidController>().fluidType = fluidType;
            f.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(prefab);
            Piece("Fluids", f);
        }

        foreach (var (prefab, type) in new[] { ("GateRed", CharacterType.FireBoy), ("GateBlue", CharacterType.WaterGirl) })
        {
            var g = new GameObject(prefab);
            Box(g, 1, 2, true);
            Animation(g, "Open", "Close");
            g.AddComponent<GateController>().thisGatesCharacterType = type;
            g.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(prefab);
            Piece("Gates", g);
        }
    }
}
