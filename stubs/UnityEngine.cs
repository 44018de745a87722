// A plain stand-in for the Unity engine: only the members that the game's scripts call, with no
// rendering, physics or sound. The frame loop that drives it is in Engine.cs beside this file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // A destroyed object compares equal to null, as in the engine.
        internal virtual bool Alive => true;

        public static bool operator ==(Object a, Object b)
        {
            return a is null || !a.Alive ? b is null || !b.Alive : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Only a GameObject can be destroyed here, and a component throws InvalidCastException;
        /// Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            Engine.Destroy((GameObject)obj, t);
        }

        /// <summary>
        /// A component throws here; Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        internal override bool Alive => !destroyed;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Call(component, "Awake");
            Engine.Call(component, "OnEnable");
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(o => o.tag == tag);
        }

        /// <summary>
        /// A message that no script takes is dropped silently here; by default, Unity logs an error
        /// that it has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Call(component, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal override bool Alive => gameObject.Alive;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;

        // Moves in local space, turned by the yaw that is the only rotation the game uses.
        public void Translate(Vector3 translation)
        {
            double yaw = rotation.eulerAngles.y * Math.PI / 180;
            float cos = (float)Math.Round(Math.Cos(yaw), 6), sin = (float)Math.Round(Math.Sin(yaw), 6);
            position = new Vector3(position.x + translation.x * cos + translation.z * sin, position.y + translation.y, position.z - translation.x * sin + translation.z * cos);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // The x and z angles are ignored here; Unity turns about all three axes.
            rotation = Quaternion.Euler(0, rotation.eulerAngles.y + yAngle, 0);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * step, current.y + dy * step, current.z + dz * step);
        }
    }

    // Keeps the yaw alone: the game turns only about y.
    public struct Quaternion
    {
        float yaw;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { yaw = (y % 360 + 360) % 360 };
        }

        public Vector3 eulerAngles => new Vector3(0, yaw, 0);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
            Application.logMessageReceived?.Invoke(message?.ToString(), Environment.StackTrace, LogType.Log);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // An event in the engine; the scripts only add and remove handlers.
        public static LogCallback logMessageReceived;

        // A setting of this stand-in: the folder the game may write to.
        public static string persistentDataPath = Directory.GetCurrentDirectory();
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            offsets.TryGetValue(name, out Vector2 value);
            return value;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// One material field here; Unity's material property gives the renderer its own copy on
        /// first use.
        /// </summary>
        public Material material = new Material();
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        // A setting of this stand-in: there are no clips, so every state lasts this long.
        public float stateLength;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = stateLength };
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>
        /// The delay is ignored and the clip is reported at once here; Unity starts playing it
        /// after the delay.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Social
    {
        // The platform behind localUser; Play Games sets it when activated.
        public static ISocialPlatform Active;

        /// <summary>
        /// Throws here while Active is null; Unity falls back to a default platform.
        /// </summary>
        public static ILocalUser localUser => Active.localUser;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // Prints what it would show on screen.
    public class Text : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        string shown = string.Empty;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                if (!string.IsNullOrEmpty(value))
                {
                    Console.WriteLine("text: " + value);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load is carried out at the end of the frame; see Engine.Frame.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.sceneLoads.Add((sceneBuildIndex, operation));
            return operation;
        }
    }
}
