// A plain stand-in of Unity's engine, so that the game's scripts build and run here: objects,
// components, the hierarchy, Instantiate and Destroy. No renderer; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        #region Null rules
        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        #endregion

        #region Finding
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Found().OfType<T>().ToArray();

        static IEnumerable<Object> Found()
        {
            foreach (GameObject go in World.objects.ToArray())
            {
                if (!go.activeInHierarchy || go.destroyed) continue;
                yield return go;
                foreach (Component c in go.components) yield return c;
            }
        }
        #endregion

        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the root of the target's hierarchy, so a child keeps its whole tree; Unity
            // only accepts root objects and warns for others.
            Root(target).transform.root.gameObject.kept = true;
        }

        public static void Destroy(Object target)
        {
            // A component leaves its object at once, gets no OnDisable or OnDestroy and is never
            // marked destroyed, so it still tests true; Unity removes it at the end of the frame
            // and calls both.
            if (target is Component c) c.gameObject.components.Remove(c);
            else if (target) World.destroyQueue.Add((GameObject)target);
        }

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
            => Instantiate(original, Root(original).transform.position, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, clone =>
            {
                clone.transform.SetParent(parent);
                clone.transform.position = position;
            });

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Vector3 local = Root(original).transform.localPosition;
            return Clone(original, clone =>
            {
                clone.transform.SetParent(parent);
                clone.transform.localPosition = local;
            });
        }

        static GameObject Root(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>
        /// Copies the hierarchy under the original with each component's serialized fields; references
        /// into the copied hierarchy point at the copies. The copy starts active and wakes at once.
        /// </summary>
        static T Clone<T>(T original, Action<GameObject> place) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            World.Quiet(() =>
            {
                root = CopyObjects(Root(original), map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
                root.name += "(Clone)";
                place(root);
                // The copy is made active even when the original was inactive; Unity keeps the
                // original's active state, so an inactive prefab gives an inactive copy.
                root.activeSelf = true;
            });
            World.Wake(root);
            return (T)map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType(), wake: false);
            }
            foreach (Transform child in source.transform.children)
            {
                CopyObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    Array copied = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) copied.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copied;
                case object serializable when serializable.GetType().IsDefined(typeof(SerializableAttribute)) && serializable.GetType().IsClass && !(serializable is string):
                    object instance = Activator.CreateInstance(serializable.GetType(), true);
                    CopyFields(serializable, instance, map);
                    return instance;
                default:
                    return value;
            }
        }
        #endregion
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            World.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value != activeSelf) World.Change(this, () => activeSelf = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T), true);

        internal Component AddComponent(Type type, bool wake)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (wake && activeInHierarchy && !World.building) World.Wake(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too; Unity's overloads without includeInactive skip
        /// inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
            => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the named method on every component of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Nothing happens when no component has the method, and inactive objects still receive
            // it; Unity's default RequireReceiver option logs an error, and Unity sends nothing to
            // inactive objects.
            foreach (Component c in components.ToArray()) World.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started, enabledCalled;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls neither OnEnable nor OnDisable, and the player loop
        /// still sends Update and FixedUpdate to a disabled behaviour, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            World.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.done = true;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parent == null ? this : parent.root;

        /// <summary>World position: the parent's plus the local one (rotation and scale do not compose).</summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            World.Change(gameObject, () =>
            {
                parentTransform?.children.Remove(this);
                parentTransform = newParent;
                newParent?.children.Add(this);
            });
            if (worldPositionStays) position = world;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>A running coroutine, stepped once a frame after Update.</summary>
    public class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly System.Collections.IEnumerator routine;
        int frame;
        double resumeAt = double.MinValue;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Alive => !done && owner && owner.gameObject && !owner.gameObject.destroyed && owner.gameObject.activeInHierarchy;

        internal void Update()
        {
            if (Alive && World.frame > frame && Time.now >= resumeAt - 0.00001) Step();
        }

        internal void Step()
        {
            frame = World.frame;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                World.Log(e);
            }
            // Only WaitForSeconds delays the routine; any other yielded value resumes it on the
            // next frame, so yielding another Coroutine does not wait for it to finish as Unity
            // does.
            if (!done && routine.Current is WaitForSeconds wait) resumeAt = Time.now + wait.seconds;
            else resumeAt = double.MinValue;
        }
    }
}
