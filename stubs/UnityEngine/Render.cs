// Stand-in for Unity (not the engine): drawing data only, nothing is rendered; the camera maps screen points to the world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // a shader is known by its name only
    public class Shader : Object
    {
        /// <summary>
        /// This stub returns a new shader for any name. Unity returns null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>
        /// The shader argument is ignored and not stored. A Unity material keeps the shader it was
        /// made with.
        /// </summary>
        public Material(Shader shader) { }
    }

    public class Renderer : Component
    {
        bool enabledField = true;
        public Material sharedMaterial;
        public bool enabled { get { return enabledField; } set { enabledField = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    // records its transform's world position while enabled, dropping points older than time
    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public float startWidth = 1, endWidth;
        Gradient gradient = new Gradient();
        [NonSerialized] List<Vector3> points = new List<Vector3>();
        [NonSerialized] List<float> stamps = new List<float>();
        public Gradient colorGradient { get { return gradient.Copy(); } set { gradient = value.Copy(); } }
        public int positionCount { get { return points.Count; } }
        public Vector3 GetPosition(int index) { return points[index]; }
        internal void Record()
        {
            if (!enabled)
                return;
            while (stamps.Count > 0 && Time.time - stamps[0] > time)
            {
                stamps.RemoveAt(0);
                points.RemoveAt(0);
            }
            Vector3 p = transform.position;
            if (points.Count == 0 || Vector3.Distance(points[points.Count - 1], p) >= 0.1f)
            {
                points.Add(p);
                stamps.Add(Time.time);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;
        public bool useWorldSpace = true;
        public int numCapVertices;
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetPositions(Vector3[] values) { Array.Copy(values, positions, Math.Min(values.Length, positions.Length)); }
        public int GetPositions(Vector3[] values)
        {
            int n = Math.Min(values.Length, positions.Length);
            Array.Copy(positions, values, n);
            return n;
        }
    }

    public class Canvas : Behaviour { }

    // an orthographic camera on a 1920x1080 screen
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920, pixelHeight = 1080;
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && !go.destroyed && go.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                return null;
            }
        }
        float UnitsPerPixel { get { return orthographicSize * 2 / pixelHeight; } }
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 local = new Vector3((screen.x - pixelWidth / 2f) * UnitsPerPixel, (screen.y - pixelHeight / 2f) * UnitsPerPixel, screen.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3(local.x / UnitsPerPixel + pixelWidth / 2f, local.y / UnitsPerPixel + pixelHeight / 2f, local.z);
        }
    }
}
