// Stand-in for the Unity engine: the UnityEngine members that the scripts in src/ call, and the
// engine's frame loop (Engine), which the example drives. It is not Unity and renders nothing.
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
        /// Clones a GameObject with its components; the clone's references to the original or to the
        /// original's own components point at the clone's.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject clone = new GameObject(original.name);
            clone.SetActive(original.activeSelf);
            clone.transform.position = original.transform.position;
            clone.transform.localScale = original.transform.localScale;
            Dictionary<object, object> copies = new Dictionary<object, object> { [original] = clone, [original.transform] = clone.transform };
            foreach (Component component in original.components.Skip(1))
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
                copies[component] = copy;
            }
            foreach (Component copy in clone.components.Skip(1))
                foreach (FieldInfo field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.GetValue(copy) is object value && copies.TryGetValue(value, out object own))
                        field.SetValue(copy, own);
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent = parent;
        }
    }

    public class Camera : Component
    {
        public static Camera main { get; private set; }

        public Camera()
        {
            main = this;
        }
    }

    /// <summary>
    /// Plays nothing: the flags and the triggers fired are remembered for the screen, which clears
    /// the triggers once shown.
    /// </summary>
    public class Animator : Component
    {
        public readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value)
        {
            flags[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Steps at most maxDistanceDelta towards target, landing exactly on it once within reach.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            float distance = MathF.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta)
                return target;
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * step, current.y + dy * step, current.z + dz * step);
        }
    }

    public record struct Vector3Int(int x, int y, int z);

    /// <summary>
    /// Carries only the rotation's Euler angles, which is all the tilemap keeps.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Matrix4x4
    {
        public Quaternion rotation;

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return new Matrix4x4 { rotation = rotation };
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Environment.Exit(0);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The engine's loop: each component's own Start once before its first frame, then Update every
    /// frame, then the coroutines that are due. The clock moves a fixed step a frame, not wall time.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly HashSet<Component> Started = new HashSet<Component>();
        private static List<(IEnumerator routine, float resumeAt)> Coroutines = new List<(IEnumerator, float)>();
        private static int Frames;

        public static float time => Frames * FrameTime;

        public static bool Waiting => Coroutines.Count > 0;

        /// <summary>
        /// Forgets the objects, coroutines and clock of the scene before.
        /// </summary>
        public static void NewScene()
        {
            Objects.Clear();
            Started.Clear();
            Coroutines.Clear();
            Frames = 0;
        }

        public static void Frame()
        {
            List<Component> components = Objects.SelectMany(o => o.components).ToList();
            foreach (Component component in components)
                if (Started.Add(component))
                    Call(component, "Start");
            foreach (Component component in components)
                Call(component, "Update");
            Frames++;
            List<(IEnumerator routine, float resumeAt)> waiting = Coroutines;
            Coroutines = new List<(IEnumerator, float)>();
            foreach ((IEnumerator routine, float resumeAt) in waiting)
                if (resumeAt <= time)
                    Run(routine);
                else
                    Coroutines.Add((routine, resumeAt));
        }

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
                Coroutines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }

        private static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

namespace UnityEngine.Animations { }

namespace UnityEngine.SceneManagement { }
