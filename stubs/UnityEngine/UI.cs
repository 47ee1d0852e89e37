// Stand-in for Unity (not the engine): UI widgets as data, their events, and an event system with no pointer over UI.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// UI widgets as data whose value setters fire listeners on change, beside an event system that
    /// reports no pointer or selection.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> calls = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { calls.Add(call); }
        public void Invoke(T arg) { foreach (UnityAction<T> call in calls.ToArray()) call(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject { get { return null; } }
        /// <summary>
        /// Always false, unlike Unity, which reports whether the pointer is over UI.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public struct ColorBlock
    {
        public Color normalColor;
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white }; } }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool isOnField;
        [NonSerialized] public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get { return isOnField; }
            set
            {
                if (value == isOnField)
                    return;
                isOnField = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        float valueField;
        public float minValue, maxValue = 1;
        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get { return valueField; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value == valueField)
                    return;
                valueField = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        string textField = "";
        [NonSerialized] public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public string text
        {
            get { return textField; }
            set
            {
                value = value ?? "";
                if (value == textField)
                    return;
                textField = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        /// <summary>
        /// A plain field: unlike Unity, setting it neither clamps to the options nor fires
        /// onValueChanged.
        /// </summary>
        public int value;
    }
}
