// A stand-in for Unity's UnityEngine, not the engine: objects, components, the transform tree and
// coroutines, with only the members that the game's scripts call. Host.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : Attribute { }

    public class Object
    {
        internal static readonly List<Object> all = new List<Object>();
        internal bool destroyed;

        [field: SerializeField] public string name { get; set; }

        public Object()
        {
            all.Add(this);
        }

        public static bool operator ==(Object a, Object b)
        {
            var aGone = a is null || a.destroyed;
            var bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent);
        public static void Destroy(GameObject obj) => Host.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            // On a child object this stub marks the whole root as persistent. Unity instead warns
            // that DontDestroyOnLoad works only for root objects and does not apply it.
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.roots.SelectMany(Host.ActiveComponents).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        [SerializeField] internal List<Component> components = new List<Component>();
        [SerializeField] internal bool active = true;
        internal bool asset;
        internal bool persistent;

        private GameObject() { }

        public GameObject(string name)
        {
            this.name = name;
            Host.roots.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Host.Wake(this);
            }
            else
            {
                Host.StopCoroutines(this);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.owner = this;
            components.Add(component);
            Host.Wake(this);
            return component;
        }

        /// <summary>Calls the method of that name on each script of this object that has one.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Call(behaviour, methodName);
            }
        }
    }

    public class Component : Object
    {
        [SerializeField] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Transform parentTransform;
        [SerializeField] internal List<Transform> children = new List<Transform>();

        [field: SerializeField] public Vector3 localPosition { get; set; }
        [field: SerializeField] public Quaternion localRotation { get; set; } = Quaternion.identity;
        [field: SerializeField] public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            // Unlike Unity, whose parent setter keeps the world position, rotation and scale, this
            // one keeps the local values, so the world pose moves with the new parent.
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                else
                {
                    Host.roots.Remove(gameObject);
                }

                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    Host.roots.Add(gameObject);
                }
            }
        }

        public Transform root => parent == null ? this : parent.root;

        private Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Unscale(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this runs no OnEnable or OnDisable in this stub, unlike Unity.
        /// </summary>
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield; an inactive object runs none.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // On an inactive object this returns null without the error that Unity logs. It also
            // returns null before the script has awoken.
            if (!awoken || !gameObject.activeInHierarchy)
            {
                return null;
            }

            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitingOn;
        private int yieldFrame = -1;
        private float resumeTime;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            routines.Push(routine);
        }

        private bool Waiting => waitingOn switch
        {
            WaitForSeconds _ => Time.time < resumeTime - 1e-4f,
            Coroutine inner => !inner.done,
            _ => Time.frameCount <= yieldFrame,
        };

        /// <summary>Resumes the innermost routine if what it yielded is over, up to its next yield.</summary>
        internal void Step()
        {
            if (done || Waiting)
            {
                return;
            }

            while (routines.Count > 0 && !done)
            {
                var routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                    continue;
                }

                waitingOn = routine.Current;
                yieldFrame = Time.frameCount;
                if (waitingOn is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }

                if (waitingOn is WaitForSeconds wait)
                {
                    resumeTime = Time.time + wait.seconds;
                }

                return;
            }

            done = true;
        }
    }
}
