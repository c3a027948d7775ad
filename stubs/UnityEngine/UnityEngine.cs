// Stand-in for the Unity engine, written from this game's calls only; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only a null reference gives false here, unlike Unity, where a destroyed object also
        /// tests false.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return (object)obj != null;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.m_objects.Add(this);
        }

        /// <summary>
        /// No Awake or OnEnable runs here, unlike Unity, which calls Awake at once; in this stub
        /// Start, called on the next Frame, is the first callback.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = name;
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            m_active = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.m_routine = routine;
            PlayerLoop.m_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            PlayerLoop.m_coroutines.Remove(coroutine);
        }

        internal void Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    public class Coroutine
    {
        internal IEnumerator m_routine;
        internal float m_resumeAt;

        internal void Step()
        {
            if (!m_routine.MoveNext())
            {
                PlayerLoop.m_coroutines.Remove(this);
                return;
            }
            // Only WaitForSeconds can be yielded here: a yield return null leaves Current null and
            // this line throws, unlike Unity, which resumes such a routine on the next frame.
            m_resumeAt = Time.timeSinceLevelLoad + ((WaitForSeconds)m_routine.Current).m_seconds;
        }
    }

    public class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public static class Random
    {
        public static int Range(int minInclusive, int maxExclusive)
        {
            return System.Random.Shared.Next(minInclusive, maxExclusive);
        }
    }

    public enum KeyCode
    {
        Escape,
        F1
    }

    public static class Input
    {
        internal static HashSet<string> m_held = new HashSet<string>();
        internal static HashSet<string> m_heldBefore = new HashSet<string>();

        public static bool GetButton(string buttonName)
        {
            return m_held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return m_held.Contains(buttonName) && !m_heldBefore.Contains(buttonName);
        }

        /// <summary>
        /// A key counts as pressed here when a button with the same name, such as Escape or F1,
        /// starts being held, unlike Unity, which keeps keys apart from named input buttons.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return GetButtonDown(key.ToString());
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            PlayerLoop.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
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

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class AudioSource : Component
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[speaker] " + name + ": " + clip.name);
        }

        public void Play()
        {
            // isPlaying turns true here even with no clip assigned, unlike Unity, which plays
            // nothing without a clip.
            isPlaying = true;
            Console.WriteLine("[speaker] " + name + ": plays, pitch " + pitch);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[speaker] " + name + ": stops, pitch " + pitch);
        }
    }

    public static class PlayerLoop
    {
        public static bool quit;
        internal static List<GameObject> m_objects = new List<GameObject>();
        internal static List<Coroutine> m_coroutines = new List<Coroutine>();
        internal static string m_sceneName;
        internal static string m_nextSceneName;
        private static Action m_buildScene;

        public static void LoadScene(string sceneName, Action buildScene)
        {
            m_buildScene = buildScene;
            Load(sceneName);
        }

        private static void Load(string sceneName)
        {
            m_objects.Clear();
            m_coroutines.Clear();
            Time.timeSinceLevelLoad = 0;
            m_sceneName = sceneName;
            m_nextSceneName = null;
            m_buildScene();
        }

        public static void Frame(float deltaTime, params string[] held)
        {
            Time.deltaTime = deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            Input.m_heldBefore = Input.m_held;
            Input.m_held = new HashSet<string>(held);

            List<MonoBehaviour> behaviours = m_objects.Where(go => go.m_active).SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.m_started))
            {
                behaviour.m_started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.m_active))
            {
                behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in m_coroutines.ToList())
            {
                if (coroutine.m_resumeAt <= Time.timeSinceLevelLoad)
                {
                    coroutine.Step();
                }
            }

            if (m_nextSceneName != null)
            {
                Load(m_nextSceneName);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.m_nextSceneName = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = PlayerLoop.m_sceneName };
        }
    }
}
