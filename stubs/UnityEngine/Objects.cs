// Stand-in for the game engine's object model (the engine is not on these machines):
// objects, components, behaviours and transforms, only as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsDestroyed { get { return destroyed; } }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.IsDestroyed;
        }

        // Clones the original's object with its children and components into the scene; fields that
        // point inside the original's hierarchy point at the clone's counterparts.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            // The copy keeps the original's name, while the engine adds "(Clone)" to the name of
            // the copied root object.
            GameObject copy = Clone(source, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                var to = (Component)pair.Value;
                // Only public instance fields are carried over. The engine copies by
                // serialization, so it also copies private fields marked SerializeField and leaves
                // out public fields marked NonSerialized.
                foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(to, MapValue(field.GetValue(from), map));
                if (from is Behaviour behaviour) ((Behaviour)to).enabled = behaviour.enabled;
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>().ToArray()) Engine.Register(c);
            return original is GameObject ? copy as T : map[original] as T;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.Link(copy.transform);
            return copy;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // Removes the object at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;
        /// <summary>
        /// Any string is stored as a tag, whether set here or through Component.tag, while the
        /// engine throws for a tag that is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !IsDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Active objects only, itself included, in hierarchy order.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            if (activeInHierarchy) Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found) where T : Component
        {
            if (!t.gameObject.activeSelf) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) Collect(child, found);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (inScene) Engine.Register(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal override bool IsDestroyed { get { return destroyed || gameObject.IsDestroyed; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield at once, then on in the frames that follow.
        public void StartCoroutine(IEnumerator routine)
        {
            // The object's active state is not checked here, while the engine refuses to start a
            // coroutine on an inactive object and logs an error.
            var r = new Engine.Routine { owner = this, steps = routine };
            if (r.Next()) Engine.routines.Add(r);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // Setting the parent keeps the world position and turn, as in the engine.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = null;
                if (value != null) Link(value);
                position = p;
                rotation = r;
            }
        }

        internal void Link(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Quaternion.Inverse(rotation) * (point - position);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }
    }
}
