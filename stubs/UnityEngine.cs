// Stand-in for Unity's UnityEngine, not the real engine: only the members that the game's scripts and the
// example call. Moteur.cs beside it runs them frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool detruit;

        public static implicit operator bool(Object o) => o != null && !o.detruit;
        public static T Instantiate<T>(T original) where T : Object => Moteur.Cloner(original);
        /// <summary>
        /// Given a component, this destroys its whole GameObject; Unity's Destroy removes only that
        /// component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Moteur.Detruire(obj as GameObject ?? ((Component)obj).gameObject, t);
        /// <summary>
        /// Only a GameObject passes the cast, so a component fails here. Unity accepts either and
        /// acts only on root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).garde = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Moteur.Actifs().SelectMany(o => o.composants).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> composants = new List<Component>();
        internal bool garde;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Moteur.objets.Add(this);
        }

        internal bool actif => !detruit && activeSelf && (transform.parent == null || transform.parent.gameObject.actif);
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => composants.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Adds the component without calling Awake, which the engine sends at its next step. Unity
        /// runs Awake inside AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Ajouter(new T());

        internal Component Ajouter(Component c)
        {
            c.gameObject = this;
            composants.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public Quaternion rotation;
        private Vector3 local;

        public Vector3 position
        {
            // The position is the parent's position plus an offset, ignoring the parent's rotation
            // and scale, which Unity's transform applies.
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public void Translate(Vector3 translation) => position += translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Moteur.Lancer(this, routine);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first active Camera, whatever its tag; Unity's Camera.main requires the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, pos.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0, 0);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of 0.02 s every frame; Unity's deltaTime is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Random
    {
        private static readonly System.Random tirage = new System.Random();
        public static int Range(int min, int max) => tirage.Next(min, max);
        public static float Range(float min, float max) => min + (float)tirage.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Moteur.quitter = true;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal float secondes;
        public WaitForSeconds(float seconds) => secondes = seconds;
    }

    public class WaitForEndOfFrame { }
}
