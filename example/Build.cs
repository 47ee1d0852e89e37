/*
 * Creates the game's objects from code, as a scene or prefab would hold them. Obj makes a named
 * object under a parent at a local x and y, and its generic form adds one component to it. Widgets
 * fills a component's empty public UI fields with new child objects by reflection, and Panel joins
 * both under a canvas. The other helpers wire single pieces: the camera, trigger and edge
 * colliders, the snake, its tail line and the pencil with its ink bar.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Makes objects the way a Unity scene or prefab holds them.
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the position set next stays local to the parent; with a
        // null parent the object sits at the root, where local and world positions are the same.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Obj<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    // gives each UI field that the scene leaves unset a new child widget
    public static T Widgets<T>(T panel) where T : Component
    {
        // Only public instance fields are looked at, so non-public fields, even serialized ones,
        // are never filled.
        foreach (FieldInfo f in panel.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field that already holds a live UnityEngine.Object is kept; null or destroyed
            // references fall through and get filled, and values of other types end up null here
            // and match no case below.
            if (f.GetValue(panel) as Object)
                continue;
            if (f.FieldType == typeof(GameObject))
                f.SetValue(panel, Obj(f.Name, panel.transform));
            else if (f.FieldType == typeof(Transform))
                f.SetValue(panel, Obj(f.Name, panel.transform).transform);
            else if (f.FieldType == typeof(RectTransform))
                f.SetValue(panel, Rect(f.Name, panel.transform));
            else if (f.FieldType.Namespace == "UnityEngine.UI" && typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(panel, Obj(f.Name, panel.transform).AddComponent(f.FieldType));
        }
        return panel;
    }

    public static RectTransform Rect(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return (RectTransform)go.transform;
    }

    // a panel of the canvas, its UI filled in
    public static T Panel<T>(Transform canvas, bool active = true) where T : Component
    {
        // The panel is named after T, and its widgets are made before SetActive, so a panel built
        // inactive still has all of them.
        T panel = Widgets(Obj<T>(typeof(T).Name, canvas));
        panel.gameObject.SetActive(active);
        return panel;
    }

    public static Camera MainCamera(float size)
    {
        GameObject go = Obj("Main Camera", null, 0, 0);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }

    public static CircleCollider2D Trigger(GameObject go, float radius)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        return c;
    }

    public static EdgeCollider2D Edge(GameObject go, string tag, params Vector2[] points)
    {
        // The tag goes on the whole object, so every collider on it shares that tag.
        go.tag = tag;
        EdgeCollider2D e = go.AddComponent<EdgeCollider2D>();
        e.isTrigger = true;
        // Fewer than two points keep the collider's default line.
        if (points.Length > 1)
            e.points = points;
        return e;
    }

    // the snake: a "Player" in layer 8, its trail shown by ShowTrail, its head sprite on a child
    public static PlayerController Snake(Transform parent, bool collider)
    {
        GameObject go = Obj("Snake", parent);
        go.tag = "Player";
        go.layer = 8;
        if (collider)
            Trigger(go, 0.5f);
        TrailRenderer trail = go.AddComponent<TrailRenderer>();
        trail.enabled = false;
        PlayerController pc = go.AddComponent<PlayerController>();
        pc.trailRenderer = trail;
        pc.head = Obj<SpriteRenderer>("Head", go.transform);
        return pc;
    }

    // the lines that draw the snake's tail collider: at the origin, tagged "tail", in layer 8
    public static LineCollison TailCollider()
    {
        GameObject go = Obj("LineCollison");
        go.layer = 8;
        LineCollison lc = go.AddComponent<LineCollison>();
        lc.edgeCollider = Edge(go, "tail", new Vector2(0, 0), new Vector2(0.1f, 0));
        return lc;
    }

    public static LoadPanel NewLoadPanel(Transform canvas)
    {
        return Panel<LoadPanel>(canvas, false);
    }

    // a pencil and its ink bar
    public static PencilManager Pencil(Transform canvas, Material lineMaterial, Transform beanParent)
    {
        PencilManager pm = Obj<PencilManager>("PencilManager");
        pm.lineColor = Color.white;
        pm.lineMaterial = lineMaterial;
        // Wall and Pencil are made at the scene root, not under the canvas; only the ink Image and
        // its percent Text go on the canvas.
        pm.wall = Obj("Wall").transform;
        pm.beanParent = beanParent;
        TrignometricRotation pencil = Obj<TrignometricRotation>("Pencil");
        pencil.AngleLimit = new Vector3(0, 0, 10);
        pencil.RotationFrequency = new Vector3(0, 0, 5);
        pm.Pencil = pencil.transform;
        pm.PenCapacity = Obj<Image>("Ink", canvas);
        PencilSlider slider = pm.PenCapacity.gameObject.AddComponent<PencilSlider>();
        slider.image = pm.PenCapacity;
        slider.colors = new List<Color> { Color.red, Color.yellow, Color.green };
        pm.PenPercent = Obj<Text>("InkPercent", canvas);
        return pm;
    }
}
