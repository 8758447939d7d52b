// Helpers the scene builders use to make objects as a scene holds them: UI with screen positions,
// buttons wired as the editor wires them, blank placeholder art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A UI object; x and y are pixels from the parent's centre.</summary>
    public static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, bool image = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.layer = 5;
        if (parent != null) go.transform.SetParent(parent, false);
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(w, h);
        rt.localPosition = new Vector3(x, y, 0);
        if (image) go.AddComponent<Image>().sprite = Sprite.Blank(name);
        return go;
    }

    public static GameObject Canvas(string name)
    {
        var go = Ui(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height, false);
        go.AddComponent<Canvas>();
        go.AddComponent<GraphicRaycaster>();
        return go;
    }

    public static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var go = Ui(name, parent, 0, 0, Screen.width, Screen.height);
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, Transform parent, float x, float y, string text = "", float w = 300, float h = 40)
    {
        var go = Ui(name, parent, x, y, w, h, false);
        var t = go.AddComponent<Text>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    /// <summary>A button with a label; each call is a listener the scene wires (target, method, fixed arguments).</summary>
    public static Button Button(string name, Transform parent, float x, float y, float w = 200, float h = 60, string label = null, params (Object target, string method, object[] args)[] calls)
    {
        var go = Ui(name, parent, x, y, w, h);
        var b = go.AddComponent<Button>();
        Label("Label", go.transform, 0, 0, label ?? name, w, h);
        foreach (var c in calls) b.onClick.AddPersistentListener(c.target, c.method, c.args);
        return b;
    }
    public static (Object, string, object[]) Call(Object target, string method, params object[] args) => (target, method, args);

    public static SpriteRenderer SpriteChild(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = Go(name, parent, x, y);
        go.layer = parent.gameObject.layer;
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Sprite.Blank(name);
        return sr;
    }

    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false, float ox = 0, float oy = 0)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        c.offset = new Vector2(ox, oy);
        return c;
    }

    public static Animation Animation(GameObject go, params string[] clips)
    {
        var a = go.AddComponent<Animation>();
        foreach (var c in clips) a.AddClip(new AnimationClip(), c);
        return a;
    }
}

/// <summary>The project's settings a Unity project keeps outside its scenes: layers and the collision matrix.</summary>
public static class ProjectSettings
{
    public static int Ground, Player, Light, Feet, Rail;
    public static void Apply()
    {
        Ground = LayerMask.NameToLayer("Ground");
        Player = LayerMask.NameToLayer("Player");
        Light = LayerMask.NameToLayer("Light");
        Feet = LayerMask.NameToLayer("Feet");
        Rail = LayerMask.NameToLayer("Rail");
        Physics2D.IgnoreLayerCollision(Player, Player);
        Physics2D.IgnoreLayerCollision(Feet, 0); // the feet meet the ground, not the wind and the other triggers of the Default layer
        foreach (int layer in new[] { Ground, Player, Light, Feet }) Physics2D.IgnoreLayerCollision(Rail, layer); // a rail's stops hold only its handle
    }
}
