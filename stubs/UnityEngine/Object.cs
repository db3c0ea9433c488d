// A plain stand-in for the engine's API, written from what the scripts call: objects, their
// components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null;

        /// <summary>
        /// Copies the object, its children and their components field by field, under parent at
        /// position; each field that referred into the original refers to the copy's counterpart.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.parent = parent;
            foreach (var o in map.Values)
                for (var t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out var w))
                            f.SetValue(o, w);
            return copy as T;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.position = original.transform.position;
            copy.transform.angle = original.transform.angle;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var k = (Component)c.MemberwiseClone();
                if (k is MonoBehaviour m) m.started = false;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components)
                if (c is T t) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>The components of the active objects of this branch, itself first.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject o, List<T> found) where T : Component
        {
            if (!o.activeSelf) return;
            foreach (var c in o.components)
                if (c is T t) found.Add(t);
            foreach (var child in o.transform.children)
                Collect(child.gameObject, found);
        }

        public static GameObject Find(string name) => Host.objects.Find(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

        /// <summary>The first T on this object or its parents.</summary>
        public T GetComponentInParent<T>() where T : Component
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(routine);

        public static void print(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// A world position and a z angle in degrees per object; a child does not follow its parent.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, ((angle % 360) + 360) % 360);
            set => angle = value.z;
        }

        public Vector3 localEulerAngles => eulerAngles;

        public Vector3 right => new Vector3((float)Math.Cos(angle * Math.PI / 180), (float)Math.Sin(angle * Math.PI / 180), 0);

        public Vector3 up
        {
            get => new Vector3(-(float)Math.Sin(angle * Math.PI / 180), (float)Math.Cos(angle * Math.PI / 180), 0);
            set => angle = (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI);
        }
    }

    public class ScriptableObject : Object
    {
    }
}
