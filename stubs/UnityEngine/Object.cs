// Stand-in for Unity (not the engine): objects, game objects, components and behaviours, written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name; }
        public override bool Equals(object other) { return other is Object o ? this == o : other is null && !this; }
        public override int GetHashCode() { return id; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        // takes effect at the end of the frame
        public static void Destroy(Object o)
        {
            if (o && !Engine.toDestroy.Contains(o))
                Engine.toDestroy.Add(o);
        }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            go.transform.root.gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// Only components are searched, so a T of GameObject is never found here, while Unity
        /// returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !c.destroyed)
                            found.Add(t);
            return found.ToArray();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Clone(original, null, false, original.transform.position, original.transform.rotation);
        }
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, true, position, rotation);
        }
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Engine.Clone(original, parent, true, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeField = true, inScene, dontDestroy;
        [NonSerialized] Transform trans;
        /// <summary>
        /// Any string is taken as a tag here, while Unity throws when a tag is set that the project
        /// does not define.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types) : this(name, Array.Find(types, t => typeof(Transform).IsAssignableFrom(t)), true)
        {
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            trans = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform));
            trans.go = this;
            components.Add(trans);
            // With Engine.prefabMode on, a new object is left out of Engine.objects and so out of
            // the find, tag and physics lookups; in Unity every new GameObject joins the active
            // scene.
            if (register && !Engine.prefabMode)
            {
                inScene = true;
                Engine.objects.Add(this);
                Engine.changes++;
            }
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeField; } }
        public bool activeInHierarchy { get { return activeField && (trans.parent is null || trans.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeField)
                return;
            bool parentActive = trans.parent is null || trans.parent.gameObject.activeInHierarchy;
            activeField = value;
            if (parentActive)
                Engine.SetTreeActive(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            Engine.changes++;
            Engine.Wake(c);
            return c;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray(); }
        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws for a tag the project does not
        /// define.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField)
                    return;
                enabledField = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string methodName;
        internal float wakeAt;
        internal int frame;
        internal bool endOfFrame, done;
    }
    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();
        [NonSerialized] internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.Method(GetType(), methodName);
            return Run((IEnumerator)m.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null), methodName);
        }
        Coroutine Run(IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { routine = routine, methodName = methodName };
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return c;
            }
            routines.Add(c);
            Engine.Resume(c);
            return c;
        }
        public void StopCoroutine(string methodName) { routines.RemoveAll(c => c.methodName == methodName && (c.done = true)); }
        public void StopCoroutine(IEnumerator routine) { routines.RemoveAll(c => c.routine == routine && (c.done = true)); }
        public void StopCoroutine(Coroutine routine) { routines.RemoveAll(c => c == routine && (c.done = true)); }
        public void StopAllCoroutines() { routines.ForEach(c => c.done = true); routines.Clear(); }

        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        [NonSerialized] Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { return parentT is null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if ((object)p == parentT)
                return; // the same parent: Unity keeps the sibling index
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentT is null ? local : parentT.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
        public Vector3 position
        {
            get { return parentT is null ? localPos : parentT.localToWorldMatrix.MultiplyPoint3x4(localPos); }
            set { localPos = parentT is null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return parentT is null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 ps = parentT is null ? Vector3.one : parentT.lossyScale;
                return new Vector3(ps.x * localScl.x, ps.y * localScl.y, ps.z * localScl.z);
            }
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// offsetMax and sizeDelta are stored apart here; in Unity both derive from the same
        /// anchors and offsets, so setting one changes the other.
        /// </summary>
        Vector2 offsetMaxField, sizeDeltaField;
        public Vector2 offsetMax { get { return offsetMaxField; } set { offsetMaxField = value; } }
        public Vector2 sizeDelta { get { return sizeDeltaField; } set { sizeDeltaField = value; } }
    }
}
