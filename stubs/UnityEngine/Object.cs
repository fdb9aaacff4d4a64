// Stand-in for Unity's engine core (Object, GameObject, Component, Transform, MonoBehaviour). It is
// not Unity: it holds only what the game's scripts and the example call, and works in 2D.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    /// <summary>
    /// Base of all engine objects. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = !(a is null) && !a.destroyed;
            bool aliveB = !(b is null) && !b.destroyed;
            // Two distinct objects that are both destroyed compare equal here, since only liveness
            // is checked; Unity compares their instance IDs and gives false.
            return aliveA || aliveB ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Destroys a GameObject or a component at the end of the frame, calling OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.pendingDestroys.Add(obj);
        }

        /// <summary>
        /// The stand-in loads no other scene, so every object already lives on.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Clones the object with its components and children at the root, in play. Fields that
        /// pointed into the original point into the clone. The rotation is not read: the clone keeps
        /// the original's turn.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject clone = original.Clone(null, clones);
            foreach (Object copy in clones.Values)
            {
                for (System.Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object target && clones.TryGetValue(target, out Object mapped))
                        {
                            field.SetValue(copy, mapped);
                        }
                    }
                }
            }
            clone.transform.position = position;
            return clone;
        }
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        public int layer;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Of the component types, only RectTransform is read: it takes the Transform's place, as
        /// on a UI object.
        /// </summary>
        public GameObject(string name, params System.Type[] components)
        {
            this.name = name;
            transform = System.Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity, which sends
            // them when the object's activity in the hierarchy changes.
            activeSelf = value;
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

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.components.Add(component);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag string is accepted and an unknown one gives an empty array, unlike Unity,
            // which throws a UnityException for a tag that is not defined.
            return PlayerLoop.objects.FindAll(found => found.tag == tag && found.activeInHierarchy).ToArray();
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(name, transform.GetType());
            clone.activeSelf = activeSelf;
            clone.layer = layer;
            clone.tag = tag;
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.angle = transform.angle;
            clone.transform.localScale = transform.localScale;
            clones[this] = clone;
            clones[transform] = clone.transform;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    Component copy = component.CloneTo(clone);
                    clones[component] = copy;
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clone.transform, clones);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// This object's and its descendants' components, active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            transform.Collect(found);
            return found.ToArray();
        }

        internal Component CloneTo(GameObject clone)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = clone;
            copy.awoken = false;
            copy.started = false;
            copy.coroutines = new List<IEnumerator>();
            clone.components.Add(copy);
            PlayerLoop.components.Add(copy);
            return copy;
        }
    }

    /// <summary>
    /// Position is kept relative to the parent; the z angle and the scale are the object's own.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal float angle;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// The object's x axis in the world, set by turning about z.
        /// </summary>
        public Vector3 right
        {
            get
            {
                double radians = angle * System.Math.PI / 180.0;
                return new Vector3((float)System.Math.Cos(radians), (float)System.Math.Sin(radians), 0f);
            }
            set { angle = (float)(System.Math.Atan2(value.y, value.x) * 180.0 / System.Math.PI); }
        }

        /// <summary>
        /// Moves in the object's own space, so a turned object moves along its turned axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            Vector3 axis = right;
            position += axis * translation.x + new Vector3(-axis.y, axis.x, 0f) * translation.y;
        }

        public void Rotate(Vector3 eulers)
        {
            // Only the z angle is read; x and y turns are dropped, unlike Unity, which rotates
            // about all three axes.
            angle += eulers.z;
        }

        internal void Collect<T>(List<T> found)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in children)
            {
                child.Collect(found);
            }
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield now; the player loop resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Nothing is returned and the yielded value is never read, so the routine resumes at
            // every later coroutine step of the loop; Unity returns a Coroutine and waits as the
            // yielded instruction asks, such as WaitForSeconds.
            if (routine.MoveNext())
            {
                coroutines.Add(routine);
            }
        }
    }

    /// <summary>
    /// The host's side of the engine: runs one frame of the player loop.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Awake (in creation order, once the object is active), Start, trigger enters, Update,
        /// coroutines, LateUpdate, Rigidbody2D motion, then the frame's destroys.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Awake waits for the next Frame, even for a component added or instantiated on an
            // active object, unlike Unity, which calls Awake during AddComponent or Instantiate.
            foreach (Component component in Live(c => !c.awoken))
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            foreach (Component component in Live(c => c.awoken && !c.started))
            {
                component.started = true;
                Send(component, "Start");
            }
            Triggers();
            foreach (Component component in Live(c => c.started))
            {
                Send(component, "Update");
            }
            foreach (Component component in Live(c => c.coroutines.Count > 0))
            {
                foreach (IEnumerator routine in component.coroutines.ToArray())
                {
                    if (!routine.MoveNext())
                    {
                        component.coroutines.Remove(routine);
                    }
                }
            }
            foreach (Component component in Live(c => c.started))
            {
                Send(component, "LateUpdate");
            }
            foreach (Component component in Live(c => c is Rigidbody2D))
            {
                component.transform.position += (Vector3)(((Rigidbody2D)component).velocity * deltaTime);
            }
            foreach (Object target in pendingDestroys.ToArray())
            {
                Remove(target);
            }
            pendingDestroys.Clear();
        }

        private static List<Component> Live(System.Predicate<Component> phase)
        {
            return components.FindAll(c => c.gameObject.activeInHierarchy && !pendingDestroys.Contains(c) && !pendingDestroys.Contains(c.gameObject) && phase(c));
        }

        private static void Send(Component target, string message, params object[] arguments)
        {
            (System.Type, string) key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Sends OnTriggerEnter2D to both objects when two active circles start to overlap.
        /// </summary>
        private static void Triggers()
        {
            List<Component> colliders = Live(c => c is Collider2D);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = (Collider2D)colliders[i];
                    Collider2D b = (Collider2D)colliders[j];
                    // Every pair of live circles is tested, with no Rigidbody2D or trigger flag
                    // needed, and OnTriggerStay2D or OnTriggerExit2D is never sent; Unity needs a
                    // Rigidbody2D on one side and isTrigger set on a collider.
                    if (Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!overlaps.Contains((a, b)))
                {
                    foreach (Component component in a.gameObject.components.ToArray())
                    {
                        Send(component, "OnTriggerEnter2D", b);
                    }
                    foreach (Component component in b.gameObject.components.ToArray())
                    {
                        Send(component, "OnTriggerEnter2D", a);
                    }
                }
            }
            overlaps = now;
        }

        private static void Remove(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Remove(child.gameObject);
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    Remove(component);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                components.Remove(component);
                if (component.awoken)
                {
                    Send(component, "OnDestroy");
                }
            }
            target.destroyed = true;
        }
    }
}
