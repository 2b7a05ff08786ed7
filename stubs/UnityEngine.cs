/*
 * Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement and
 * UnityEngine.SocialPlatforms), which no registry serves. It holds only the members the game's
 * scripts call. Engine.Frame runs Start, Update and coroutines on a simulated clock; nothing is
 * rendered, simulated or heard. In place of the screen and speakers, what a player would see or
 * hear change is printed, one line each, and kept in Engine.Said.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> Objects = new List<GameObject>();
        public static List<string> Said = new List<string>();
        public static float Time;
        static List<(MonoBehaviour owner, IEnumerator routine, float wake)> waiting = new List<(MonoBehaviour, IEnumerator, float)>();

        public static void Say(string line)
        {
            Said.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// One frame: Start for behaviours not yet started, Update for all, then coroutines whose
        /// wait has passed.
        /// </summary>
        public static void Frame(float seconds = 0.02f)
        {
            Time += seconds;
            foreach (MonoBehaviour b in Running())
            {
                if (b && !b.started)
                {
                    b.started = true;
                    b.Call("Start", null);
                }
            }
            foreach (MonoBehaviour b in Running())
            {
                if (b && b.started)
                {
                    b.Call("Update", null);
                }
            }
            foreach (var w in waiting.Where(w => w.wake <= Time).ToList())
            {
                waiting.Remove(w);
                if (w.owner)
                {
                    Resume(w.owner, w.routine);
                }
            }
            Input.EndFrame();
        }

        static List<MonoBehaviour> Running()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled).ToList();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                waiting.Add((owner, routine, Time + (wait == null ? 0 : wait.seconds)));
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? (object)a == b : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other && this == other; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// Destruction here is immediate: the object leaves Engine.Objects and its components are
        /// marked destroyed at once, unlike Unity, which waits until after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(c => c.destroyed = true);
                Engine.Objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Only a GameObject is accepted, and a component argument throws, unlike Unity, which
        /// keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { ((GameObject)o).keep = true; }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, keep;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get { return GetComponent<Transform>(); } }
        public bool activeInHierarchy { get { return active && !destroyed; } }

        /// <summary>
        /// Activating wakes the behaviours that were added while the object was inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                Wake(b);
            }
        }

        void Wake(MonoBehaviour b)
        {
            if (activeInHierarchy && !b.awake)
            {
                b.awake = true;
                b.Call("Awake", null);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Wake(b);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }

        /// <summary>
        /// Calls the named method on every behaviour of this object that has it.
        /// </summary>
        public void SendMessage(string method, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                received |= b.Call(method, value);
            }
            if (!received)
            {
                Engine.Say(name + " has no method " + method);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        /// <summary>
        /// Sets a visible value and prints it when it changes on an active object.
        /// </summary>
        protected void Set<T>(ref T field, T value, string what)
        {
            if (!Equals(field, value) && gameObject.activeInHierarchy)
            {
                Engine.Say(gameObject.name + " " + what + ": " + value);
            }
            field = value;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal bool Call(string method, object value)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length > 1)
            {
                return false;
            }
            object[] args = new object[0];
            if (m.GetParameters().Length == 1)
            {
                Type type = m.GetParameters()[0].ParameterType;
                if (value is string text && type != typeof(string))
                {
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                args = new[] { value ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
            }
            m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Camera : Behaviour
    {
        Color background;

        public static Camera main
        {
            get { GameObject o = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(); return o ? o.GetComponent<Camera>() : null; }
        }

        public Color backgroundColor { get { return background; } set { Set(ref background, value, "background"); } }
        /// <summary>
        /// The point comes back unchanged, unlike Unity, which maps screen pixels through the
        /// camera, so swipe coordinates are world coordinates.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point) { return point; }
    }

    public enum KeyCode { Escape }

    /// <summary>
    /// The host sets the pointer and key for a frame; button changes are read against the frame
    /// before.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool pressed;
        public static KeyCode? key;
        static bool wasPressed;

        /// <summary>
        /// The button argument is ignored here, so every button reads as the single pressed flag,
        /// unlike Unity, which tells the buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return pressed; }
        public static bool GetMouseButtonDown(int button) { return pressed && !wasPressed; }
        public static bool GetMouseButtonUp(int button) { return !pressed && wasPressed; }
        public static bool GetKey(KeyCode k) { return key == k; }

        internal static void EndFrame()
        {
            wasPressed = pressed;
            key = null;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static bool operator ==(Color x, Color y) { return x.Equals(y); }
        public static bool operator !=(Color x, Color y) { return !x.Equals(y); }
        public override bool Equals(object o) { return o is Color c && (c.r, c.g, c.b, c.a) == (r, g, b, a); }
        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
    }

    public class LineRenderer : Component
    {
        public int sortingOrder;
        public Material material;
        public bool useWorldSpace;
        public Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;

        public void SetVertexCount(int count) { positions = new Vector3[count]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public Texture mainTexture;

        public Color GetColor(string property) { return colors.GetValueOrDefault(property); }
        public void SetColor(string property, Color color) { colors[property] = color; }
        public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
        public Vector2 mainTextureScale { get { return scales.GetValueOrDefault("_MainTex"); } set { scales["_MainTex"] = value; } }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// A plain field that hands back its own array, unlike Unity's Mesh, whose getter returns a
        /// copy.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component { public Mesh mesh; }
    public class MeshRenderer : Component { public Material material; }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Collider2D : Behaviour { }
    public class PolygonCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; }

    public class Animator : Component
    {
        /// <summary>
        /// What the animation clips do beside being seen, set by the host that builds the scene.
        /// </summary>
        public Action<string> OnTrigger;

        public void SetTrigger(string trigger)
        {
            Engine.Say(gameObject.name + " trigger: " + trigger);
            OnTrigger?.Invoke(trigger);
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        bool playing;

        public void Play()
        {
            if (!playing)
            {
                Engine.Say(gameObject.name + " plays " + clip);
            }
            playing = true;
        }

        public void Stop()
        {
            if (playing)
            {
                Engine.Say(gameObject.name + " stops " + clip);
            }
            playing = false;
        }

        public void PlayOneShot(AudioClip sound) { Engine.Say(gameObject.name + " plays " + sound); }
    }

    /// <summary>
    /// Values live only in memory for the run and are lost when it ends, unlike Unity, which saves
    /// them to disk.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) { return ints.GetValueOrDefault(key, defaultValue); }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Application
    {
        public static bool quitting;

        public static void Quit()
        {
            Engine.Say("quit");
            quitting = true;
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string id, double progress, Action<bool> callback) { Active.ReportProgress(id, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string id, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        /// <summary>
        /// The host's part: builds the named scene's objects.
        /// </summary>
        public static Action<string> Build;

        public static Scene GetActiveScene() { return active; }

        /// <summary>
        /// The old scene is destroyed and the new one built at once, unlike Unity, which finishes
        /// the load in the next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            foreach (GameObject o in Engine.Objects.Where(o => !o.keep).ToList())
            {
                Object.Destroy(o);
            }
            active.name = name;
            Engine.Say("scene " + name);
            Build?.Invoke(name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        Sprite shown;
        Color tint;
        float fill = 1;

        public Sprite sprite { get { return shown; } set { Set(ref shown, value, "sprite"); } }
        public Color color { get { return tint; } set { Set(ref tint, value, "colour"); } }
        public float fillAmount { get { return fill; } set { Set(ref fill, value, "fill"); } }
    }

    public class Text : Behaviour
    {
        string shown;
        public Color color;

        public string text { get { return shown; } set { Set(ref shown, value, "text"); } }
    }

    public class Button : Behaviour
    {
        bool able = true;

        public bool interactable { get { return able; } set { Set(ref able, value, "interactable"); } }
    }
}
