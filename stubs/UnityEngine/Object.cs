// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only what the scripts call, run by Engine on the host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal readonly int id = ++_lastId;
        [NonSerialized] internal bool destroyed;
        private static int _lastId;

        public string name { get; set; }

        private static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && !Alive(this));
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            return Engine.Born(copy);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.SetParent(parent, false);
            return Engine.Born(copy);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.Born(copy);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f)
            {
                Engine.Destroys.Add((obj, Time.time + t));
            }
            else
            {
                Engine.Destroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefab;
        [NonSerialized] internal bool kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { owner = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive && !value)
            {
                Engine.Sleep(this);
            }
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Looks at this object first, then its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive; Unity's
            // GetComponentInChildren without includeInactive returns components only from active
            // GameObjects.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.activeInHierarchy ? child.gameObject.GetComponentInChildren<T>() : default;
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        internal T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on every script of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Only whole names are matched here, while Unity's GameObject.Find also reads a name
            // containing '/' as a path through the hierarchy.
            return Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that no active object carries gives null here, unlike Unity, which throws when
            // the tag is not defined in its tag manager.
            return Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool live;
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (!value && live)
                {
                    live = false;
                    Engine.Call(this, "OnDisable");
                }
                Engine.Wake(gameObject);
            }
        }

        public bool isActiveAndEnabled => _enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add((this, methodName, Time.time + time));
        }
    }

    public sealed class Coroutine
    {
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// World position composes down the hierarchy as in the engine: a point in this transform's
    /// space is scaled, turned and moved by it, then by each parent in turn.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// A plain field that also acts as the local rotation in TransformPoint; in Unity, rotation
        /// is the world rotation, built from every parent's rotation, and localRotation is kept
        /// apart.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent => _parent;
        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 world = localPosition + rotation.Turn(new Vector3(localScale.x * point.x, localScale.y * point.y, localScale.z * point.z));
            return parent == null ? world : parent.TransformPoint(world);
        }

        /// <summary>
        /// The inverse of TransformPoint; a zero scale component leaves that local component 0.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = rotation.Turn((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition, true);
            return new Vector3(Unscale(local.x, localScale.x), Unscale(local.y, localScale.y), Unscale(local.z, localScale.z));
        }

        private static float Unscale(float value, float scale)
        {
            return scale == 0 ? 0 : value / scale;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            // Only the world position is kept here, while Unity's SetParent with
            // worldPositionStays also keeps the world rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = new Quaternion(rotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
        }
    }
}
