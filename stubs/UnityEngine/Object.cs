// Stand-in for the Unity engine: its object model (objects, components, game objects, transforms).
// Plain, with no renderer; the lifecycle that drives it is in Host.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        /// <summary>
        /// On a component this field is its own and null unless set, whereas Unity's Component.name
        /// reads and writes its GameObject's name.
        /// </summary>
        public string name;

        public int GetInstanceID()
        {
            return id;
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Clone(original, parent);
            return Host.Activate(copy);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Clone(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Host.Activate(copy);
        }

        /// <summary>
        /// Copies the hierarchy and each component's public fields; references into the copied
        /// hierarchy are pointed at their copies, the others stay.
        /// </summary>
        static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            Host.building++;
            GameObject copy = CopyTree(original, parent, copies);
            Host.building--;
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (!(pair.Key is Component))
                    continue;
                // Only public fields are copied, so a private [SerializeField] field keeps its
                // default in the copy, unlike Unity, which copies serialized private fields too.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            copy.transform.Link(parent);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                Component added = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(added);
                copies[component] = added;
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj && copies.ContainsKey(obj))
                return copies[obj];
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), copies), i);
                }
                return copy;
            }
            // Lists and other reference values stay shared between the original and the copy,
            // while Unity gives the copy its own serialized lists.
            return value;
        }

        /// <summary>
        /// Destruction happens at once and sends neither OnDisable nor OnDestroy, unlike Unity,
        /// which destroys at the end of the frame and calls both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject && !gameObject.destroyed)
            {
                gameObject.transform.Link(null);
                Host.Remove(gameObject);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.repeats.Add(new Host.Repeat { behaviour = this, method = methodName, next = Host.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Host.repeats.RemoveAll(repeat => repeat.behaviour == this && repeat.method == methodName);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (Host.building == 0 && wasActive != activeInHierarchy)
                Host.Activation(this, value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (Host.building == 0 && activeInHierarchy && component is MonoBehaviour behaviour)
                Host.Wake(behaviour);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Depth first, passing over inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
                return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// A tag that no object uses gives an empty array in this stub, whereas Unity throws for a
        /// tag not defined in its tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(obj => obj.tag == tag && obj.activeInHierarchy).ToArray();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        // Nothing is drawn, so the Euler angles and the rotation are kept as each is set.
        public Vector3 localEulerAngles;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Parents only move their children; their rotation and scale are not applied.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Link(newParent);
            position = world;
        }

        internal void Link(Transform newParent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public void Rotate(Vector3 eulers)
        {
            // Only localEulerAngles changes and rotation stays as it was, unlike Unity, where
            // Rotate turns the rotation too.
            localEulerAngles += eulers;
        }
    }
}
