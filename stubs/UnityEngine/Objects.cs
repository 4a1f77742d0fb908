/*
 * Stand-in for Unity (not Unity itself): Object, GameObject, Component, Transform, Behaviour and
 * MonoBehaviour. A destroyed object compares equal to null; messages, coroutines and activation
 * are run by the Engine in Runtime.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        public string name = "";

        public int GetInstanceID() => id;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals compares references only, so a destroyed object does not Equals null here even
        /// though == says it does. Unity's Equals treats such an object as null too.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        /// <summary>
        /// This gives only the name, while Unity's ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        /// <summary>
        /// A GameObject made without a name is called GameObject here, while Unity names it New
        /// Game Object.
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && !template && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>A prefab-like object: kept out of the scene, so it and its children never run.</summary>
        public bool template;

        public void SetActive(bool value) => Engine.SetActive(this, value);
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Engine.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        /// <summary>Self first, then children depth first; active objects only, as in Unity.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy) return null;
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in transform.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>World position: the parent chain's positions and scales (rotation is not applied).</summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set => localPosition = parentTransform == null ? value : Unscale(value - parentTransform.position, parentTransform.lossyScale);
        }

        static Vector3 Unscale(Vector3 v, Vector3 s) => new Vector3(s.x == 0 ? v.x : v.x / s.x, s.y == 0 ? v.y : v.y / s.y, s.z == 0 ? v.z : v.z / s.z);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position, scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                localScale = newParent == null ? scale : Unscale(scale, newParent.lossyScale);
            }
            Engine.ActiveChanged(gameObject, wasActive);
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual void OnActivate() { }
        internal virtual void OnDeactivate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName, object value = null) => Engine.StartCoroutine(this, methodName, value);

        /// <summary>Stops only coroutines started by that name; those started by iterator go on,
        /// as in Unity.</summary>
        public void StopCoroutine(string methodName) => routines.RemoveAll(c => c.name == methodName && (c.done = true));

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines) c.done = true;
            routines.Clear();
        }
    }
}
