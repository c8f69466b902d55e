// Stand-in for the Unity engine (UnityEngine), which can't be had here: objects, components and assets.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // the scripts test an object as a bool: it is there and not destroyed
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // Copies the object of the original with all its components; the copy's references to the original's own
        // components, object and transform point at the copy's. The copy is awake at once and live.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.components.Clear();
            var map = new Dictionary<Object, Object> { [source] = copy };
            foreach (Component c in source.components)
            {
                Component cc = c.Clone();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Component cc in copy.components)
                for (Type t = cc.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(cc) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(cc, mapped);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Wake(copy);
            return (T)(original is GameObject ? copy : map[original]);
        }

        // the object goes at the end of the frame
        public static void Destroy(Object obj) => Host.destroyed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Only sets the flag; Unity's SetActive also runs OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        /// <summary>
        /// MemberwiseClone is shallow, so arrays and other reference fields, such as a bird's
        /// bullets, stay shared with the template. Unity's Instantiate gives the copy its own
        /// serialized arrays.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// The same field as position; in Unity the two differ once the transform has a parent.
        /// </summary>
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        // there is no sound device: nothing is heard
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Texture : Object { }

    // There is no renderer: a texture keeps no pixels.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class HideInInspector : Attribute { }

    public class ExecuteInEditMode : Attribute { }
}
