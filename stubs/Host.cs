// A stand-in for Unity, not the engine: the part of the engine that runs the scripts. It wakes
// and starts them, steps their coroutines frame by frame, loads the scenes that the host
// registers and copies objects. The host (the example and the tests) steps the frames and feeds
// the pads' input through the calls marked "host" below; Unity has none of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;
        internal static string pendingScene;

        /// <summary>Host: the root objects of the running game, those kept across loads too.</summary>
        public static List<GameObject> Roots => roots.ToList();

        /// <summary>Host: a fresh start, as entering play mode; every object of an earlier run is gone.</summary>
        public static void Reset()
        {
            foreach (var obj in Object.all)
            {
                obj.destroyed = true;
            }

            Object.all.Clear();
            roots.Clear();
            SceneManager.scenes.Clear();
            SceneManager.active = default;
            pendingScene = null;
            Time.frameCount = 0;
        }

        /// <summary>Host: makes a prefab of the object: it never wakes and no scene holds it.</summary>
        public static GameObject Asset(GameObject prefab)
        {
            prefab.asset = true;
            roots.Remove(prefab);
            return prefab;
        }

        /// <summary>Host: sets a serialized field, as the inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Members | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }

            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Host: a button action pressed and released.</summary>
        public static void Press(PlayerInput player, string action)
        {
            player.Trigger(action, InputActionPhase.Started, 1f);
            player.Trigger(action, InputActionPhase.Performed, 1f);
            player.Trigger(action, InputActionPhase.Canceled, 0f);
        }

        /// <summary>Host: a stick action moved to a value.</summary>
        public static void Move(PlayerInput player, string action, Vector2 value)
        {
            player.Trigger(action, InputActionPhase.Performed, value);
        }

        /// <summary>Host: runs frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// A frame here only loads a pending scene, runs due Start methods and steps coroutines;
        /// unlike Unity, it calls no Update, LateUpdate or FixedUpdate.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            if (pendingScene != null)
            {
                LoadPendingScene();
            }

            var behaviours = roots.ToList().SelectMany(ActiveComponents).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => b.awoken && !b.started && Runs(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            foreach (var behaviour in behaviours)
            {
                // Coroutines of an inactive object are only skipped here and go on once it is
                // active again, whereas Unity stops them when the object is deactivated.
                foreach (var coroutine in behaviour.coroutines.ToList().Where(_ => behaviour.gameObject.activeInHierarchy))
                {
                    coroutine.Step();
                }

                behaviour.coroutines.RemoveAll(c => c.done);
            }
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        private static void LoadPendingScene()
        {
            var sceneName = pendingScene;
            pendingScene = null;
            foreach (var root in roots.Where(r => !r.persistent).ToList())
            {
                Destroy(root);
            }

            SceneManager.active = new Scene { name = sceneName };
            building = true;
            try
            {
                SceneManager.scenes[sceneName]();
            }
            finally
            {
                building = false;
            }

            // Every serialized field of the scene is set before any Awake, as in Unity.
            foreach (var root in roots.ToList())
            {
                Wake(root);
            }
        }

        internal static IEnumerable<Component> ActiveComponents(GameObject go)
        {
            if (!go.activeSelf)
            {
                return Enumerable.Empty<Component>();
            }

            return go.components.Concat(go.transform.children.SelectMany(child => ActiveComponents(child.gameObject)));
        }

        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy || go.transform.root.gameObject.asset)
            {
                return;
            }

            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }

            foreach (Transform child in go.transform)
            {
                Wake(child.gameObject);
            }
        }

        internal static void StopCoroutines(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>())
            {
                behaviour.coroutines.ForEach(c => c.done = true);
            }

            foreach (Transform child in go.transform)
            {
                StopCoroutines(child.gameObject);
            }
        }

        internal static void Call(Component component, string method)
        {
            var key = (component.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                methods[key] = info = key.Item1.GetMethod(method, Members, Type.EmptyTypes);
            }

            try
            {
                info?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }

            foreach (Transform child in go.transform)
            {
                Destroy(child.gameObject);
            }

            StopCoroutines(go);
            foreach (var component in go.components)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy");
                }

                component.destroyed = true;
            }

            go.transform.parentTransform?.children.Remove(go.transform);
            roots.Remove(go);
            go.destroyed = true;
        }

        /// <summary>
        /// Copies the original's whole object tree: each component a new instance with its serialized
        /// fields copied, references into the tree pointing at the copies. The copy then wakes.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var root = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();

            void AddTree(GameObject go)
            {
                copies[go] = (Object)Activator.CreateInstance(typeof(GameObject), true);
                foreach (var component in go.components)
                {
                    copies[component] = (Object)Activator.CreateInstance(component.GetType(), true);
                }

                foreach (Transform child in go.transform)
                {
                    AddTree(child.gameObject);
                }
            }

            AddTree(root);
            foreach (var pair in copies)
            {
                CopySerializedFields(pair.Key, pair.Value, copies);
            }

            var copy = (GameObject)copies[root];
            copy.name = root.name + "(Clone)";
            copy.transform.parentTransform = null;
            copy.transform.parent = parent;
            Wake(copy);
            return (T)copies[original];
        }

        private static void CopySerializedFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            for (var type = from.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    // Only fields are copied: lists are copied item by item, but arrays and other
                    // non-Object values, such as serializable classes, are shared with the
                    // original, whereas Unity's Instantiate gives the copy its own arrays and
                    // serializable class instances.
                    if ((field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute))) || field.IsDefined(typeof(SerializeField)))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), copies));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out var copy) ? copy : obj;
            }

            if (!(value is IList list) || value is Array)
            {
                return value;
            }

            var listCopy = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list)
            {
                listCopy.Add(CopyValue(item, copies));
            }

            return listCopy;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.02 s here, unlike Unity, where deltaTime is the measured
        /// time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * deltaTime;
    }
}
