// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components, transforms and
// coroutines. A plain model of what the game's scripts rely on; the player loop that drives it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as Unity's do.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only a GameObject can be passed: a component fails the cast and throws, unlike Unity,
        /// which clones the component's game object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent);

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.doomed.Add(obj);
        }

        /// <summary>
        /// Empty body, unlike Unity, which keeps the target from being destroyed when another scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) Engine.Activate(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour) Engine.behaviours.Add(behaviour);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy && component is Behaviour behaviour) Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> SelfAndDescendants() =>
            new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.SelfAndDescendants()));

        /// <summary>
        /// Inactive game objects are searched too, unlike Unity, whose GetComponentsInChildren and
        /// GetComponentInChildren skip them unless asked to include them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => SelfAndDescendants().SelectMany(o => o.components.OfType<T>()).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        // A copy for a clone of its game object: field values copied, as Instantiate does.
        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        internal bool awoken, started;

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Behaviour)base.CloneFor(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.Euler(0, 0, 0);
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        // A child's position follows its parent's.
        public Vector3 position
        {
            // Only the parents' positions are added: their rotation and scale are ignored, unlike
            // Unity, which applies both.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public int childCount => children.Count;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>
        /// Only a direct child with exactly this name is found, unlike Unity, which also takes a
        /// path such as "a/b".
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(child => child.name == childName);

        /// <summary>
        /// The move is along the world axes, unlike Unity, whose Translate by default moves along
        /// the transform's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) => localPosition += translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            eulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Transform)base.CloneFor(owner);
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 anchored;

        // Moving the anchored position moves the position by as much.
        public Vector2 anchoredPosition
        {
            get => anchored;
            set
            {
                localPosition += new Vector3(value.x - anchored.x, value.y - anchored.y, 0);
                anchored = value;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Coroutine { }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // Both waits count simulated time.
    public class WaitForSeconds : CustomYieldInstruction
    {
        private readonly double until;
        public WaitForSeconds(float seconds) => until = Engine.time + seconds - 1e-6;
        public override bool keepWaiting => Engine.time < until;
    }

    public sealed class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }
}
