// Stand-in for the game engine (Unity): the plain members that the scripts in src/ call, run by
// Engine (Engine.cs). Not Unity's code; written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // Degrees, applied about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            Object result = clone;
            foreach (var component in source.components)
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.Attach(copy);
                if (component == (Object)original)
                    result = copy;
            }
            return (T)result;
        }

        /// <summary>
        /// Only a GameObject is destroyed here; a component passed in is left alone, unlike Unity,
        /// which destroys it. With no delay, the object is deactivated and removed at once, whereas
        /// Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is GameObject gameObject)
                Engine.StartRoutine(null, Engine.DestroyAfter(gameObject, t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        /// <summary>Adds a component with its serialized fields set, as a scene does on load.</summary>
        public T AddComponent<T>(params (string field, object value)[] serialized) where T : Component, new()
        {
            var component = Engine.Set(new T { gameObject = this }, serialized);
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            components.Add(component);
            if (activeSelf)
                Engine.Send(component, "OnEnable");
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = value;
            foreach (var component in components.ToArray())
            {
                if (value)
                    Engine.Send(component, "OnEnable");
                else
                    Engine.Disable(component);
            }
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Objects.Where(o => o.activeSelf && o.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation = Quaternion.identity;

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>A disabled behaviour gets no Update; its coroutines go on.</summary>
        public bool enabled = true;

        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        public void StopAllCoroutines() => Engine.StopRoutines(this);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            StartCoroutine(Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Send(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider { }

    /// <summary>Records that it was played; nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        readonly Task task;
        internal AsyncOperation(Task task) => this.task = task;
        public bool isDone => task.IsCompleted;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("Log", message);
        public static void LogWarning(object message) => Engine.Print("Warning", message);
        public static void LogError(object message) => Engine.Print("Error", message);
    }

    public static class Application
    {
        /// <summary>Records the quit; Engine.Quit tells the caller's frame loop to stop.</summary>
        public static void Quit() => Engine.Quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static int activeScene;
        public static int sceneCountInBuildSettings = 1;

        public static Scene GetActiveScene() => new() { buildIndex = activeScene };

        /// <summary>Clears the objects of the scene before; the scene's own content is up to the caller.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // Unity loads the scene in the next frame; this stub clears the objects and switches
            // the index at once.
            Engine.Clear();
            activeScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute { }
}
