// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): plain objects with only the
// members the plug-in and the example host use. Nothing is drawn; Destroy acts at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        private bool _destroyed;
        public string name;

        public Object() => Live.Add(this);

        /// <summary>
        /// Destroy takes effect at once in this stub, while Unity defers the actual destruction
        /// until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) => obj.Kill();

        internal virtual void Kill()
        {
            _destroyed = true;
            Live.Remove(this);
        }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a._destroyed ? b is null || b._destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public static GameObject Find(string name) =>
            Live.OfType<GameObject>().FirstOrDefault(g => g.name == name);

        /// <summary>Adds the component and sends it Awake; a Transform takes the old one's place.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            if (c is Transform t)
            {
                if (transform != null)
                {
                    t.parent = transform.parent;
                    _components.Remove(transform);
                    transform.Kill();
                }
                transform = t;
            }
            _components.Add(c);
            c.Call("Awake");
            return c;
        }

        /// <summary>Calls the named message on every component that has it, private ones too.</summary>
        public void SendMessage(string methodName)
        {
            // Unity's SendMessage logs an error by default when no component has the method; this
            // stub skips such components silently.
            foreach (var c in _components.ToArray()) c.Call(methodName);
        }

        internal override void Kill()
        {
            foreach (var child in Live.OfType<Transform>().Where(t => ReferenceEquals(t.parent, transform)).ToArray())
                child.gameObject.Kill();
            foreach (var c in _components) c.Kill();
            base.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        internal void Call(string methodName)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(methodName, all, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position;

        public void SetParent(Transform p, bool worldPositionStays) => parent = p;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin, anchorMax, pivot, anchoredPosition;
    }

    public class Font : Object { }

    public enum TextAnchor { LowerRight }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        /// <summary>
        /// Unity's float Random.Range can return max itself; this stub's Range never does.
        /// </summary>
        private static readonly System.Random Rng = new System.Random();

        /// <summary>A float from min up to, but not including, max.</summary>
        public static float Range(float min, float max) => min + (float)Rng.NextDouble() * (max - min);
    }

    public static class Input
    {
        /// <summary>The mouse: the button that went down this frame, -1 for none. The host sets it.</summary>
        public static int buttonDown = -1;

        public static bool GetMouseButtonDown(int button) => button == buttonDown;
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().ToArray();

        public static T GetBuiltinResource<T>(string path) where T : Object, new() =>
            FindObjectsOfTypeAll<T>().FirstOrDefault(o => o.name == path) ?? new T { name = path };
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public Font font;
        public int fontSize;
        public Color color;
        public TextAnchor alignment;
        public string text;
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }
}
