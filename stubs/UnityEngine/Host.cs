// Stand-in for the Unity engine: the host's side, not Unity API. It keeps the scene, sends the
// lifecycle messages, runs a step with a given deltaTime, loads scenes by their builders, takes a
// mouse click for the next step and prints the screen in place of a renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        internal class Repeat
        {
            public MonoBehaviour behaviour;
            public string method;
            public float next;
            public float rate;
        }

        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static string pendingScene;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Repeat> repeats = new List<Repeat>();
        internal static int building;
        internal static float time;
        static bool clicked;
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Sends a message found by name, private or public; an exception in it is written out
        /// and the caller goes on, as in Unity's console.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            (Type, string) key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled)
                Send(behaviour, "OnEnable");
        }

        /// <summary>
        /// An object that became active (Awake once, OnEnable) or inactive (OnDisable) in the
        /// hierarchy, with its active children.
        /// </summary>
        internal static void Activation(GameObject obj, bool active)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                    Wake(behaviour);
                else if (behaviour.awoken && behaviour.enabled)
                    Send(behaviour, "OnDisable");
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    Activation(child.gameObject, active);
            }
        }

        internal static GameObject Activate(GameObject obj)
        {
            if (building == 0 && obj.activeInHierarchy)
                Activation(obj, true);
            return obj;
        }

        internal static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            objects.Remove(obj);
            foreach (Transform child in obj.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        static GameObject[] Roots()
        {
            return objects.Where(obj => obj.transform.parent == null).ToArray();
        }

        static bool Running(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.gameObject.components.Contains(behaviour);
        }

        /// <summary>
        /// A mouse click at a screen point, seen by the next step.
        /// </summary>
        public static void Click(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            clicked = true;
        }

        /// <summary>
        /// One frame: Start where it is due, Update, the repeating invokes, then a pending scene load.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            Input.buttonDown = clicked;
            clicked = false;
            MonoBehaviour[] behaviours = objects.ToArray().SelectMany(obj => obj.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && Running(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && Running(behaviour))
                    Send(behaviour, "Update");
            }
            repeats.RemoveAll(repeat => repeat.behaviour.gameObject.destroyed);
            foreach (Repeat repeat in repeats.ToArray())
            {
                while (repeat.next <= time && repeats.Contains(repeat) && Running(repeat.behaviour))
                {
                    repeat.next += repeat.rate;
                    Send(repeat.behaviour, repeat.method);
                }
            }
            Input.buttonDown = false;
            if (pendingScene != null)
                LoadScene();
        }

        /// <summary>
        /// Destroys the old scene's objects, runs the new scene's builder, then wakes what it built.
        /// </summary>
        static void LoadScene()
        {
            scene = pendingScene;
            pendingScene = null;
            foreach (GameObject obj in Roots())
            {
                Object.Destroy(obj);
            }
            building++;
            scenes[scene]();
            building--;
            foreach (GameObject obj in Roots())
            {
                Activate(obj);
            }
        }

        /// <summary>
        /// The renderer's stand-in: one line per active object, indented under its parent, with
        /// its position, its texts, its playing particle systems and its renderer's shader.
        /// </summary>
        public static string Print()
        {
            StringBuilder screen = new StringBuilder();
            foreach (GameObject obj in Roots())
            {
                Print(obj, "", screen);
            }
            return screen.ToString();
        }

        static void Print(GameObject obj, string indent, StringBuilder screen)
        {
            if (!obj.activeSelf)
                return;
            screen.Append(indent + obj.name + " " + obj.transform.position);
            foreach (Component component in obj.components)
            {
                if (component is UI.Text text)
                    screen.Append(" \"" + text.text + "\"");
                if (component is ParticleSystem particles && particles.isPlaying)
                    screen.Append(" playing");
                if (component is Renderer renderer && renderer.material.shader != null)
                    screen.Append(" shader " + renderer.material.shader.name);
            }
            screen.AppendLine();
            foreach (Transform child in obj.transform.children)
            {
                Print(child.gameObject, indent + "  ", screen);
            }
        }
    }
}
