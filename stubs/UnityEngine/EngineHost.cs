// Stand-in for the engine's player loop: the set of live GameObjects, the life-cycle calls
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), deferred destroys and the
// per-frame order. Host: RunFrame and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the scene as the engine would. A frame: input edges, Start once for each enabled
    /// behaviour active in the hierarchy (a Start returning IEnumerator runs as a coroutine),
    /// Update, scene loads, coroutines, tweens, LateUpdate, then deferred destroys.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<GameObject> _pendingDestroys = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal static int frameCount;

        /// <summary>Runs one frame with the given delta time.</summary>
        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            ApplyPendingDestroys();

            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._live && !mb._started)
                {
                    mb._started = true;
                    MethodInfo start = FindMethod(mb.GetType(), "Start");
                    if (start != null && Call(mb, start) is IEnumerator routine && mb._live)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._live && mb._started) CallByName(mb, "Update");
            }

            SceneManagement.SceneManager.ProcessPendingLoads();
            CoroutineScheduler.Advance();
            DG.Tweening.DOTween.Advance(deltaTime);

            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._live && mb._started) CallByName(mb, "LateUpdate");
            }

            ApplyPendingDestroys();
        }

        /// <summary>
        /// Destroys every live object (their OnDisable and OnDestroy run), and drops coroutines,
        /// tweens, deferred destroys, loaded scenes and input; time, screen, device and
        /// application settings go back to their defaults.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (ReferenceEquals(go.transform._parent, null)) DestroyNow(go);
            }
            _objects.Clear();
            _pendingDestroys.Clear();
            CoroutineScheduler.Clear();
            DG.Tweening.DOTween.Clear();
            SceneManagement.SceneManager.ClearLoaded();
            Resources.Clear();
            Input.Clear();
            Time.Clear();
            Screen.Clear();
            SystemInfo.Clear();
            Application.Clear();
            frameCount = 0;
        }

        #region Registry

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in _objects)
            {
                foreach (Component c in go._components)
                {
                    if (c is MonoBehaviour mb && mb._live) list.Add(mb);
                }
            }
            return list;
        }

        #endregion

        #region Life cycle

        /// <summary>Brings every behaviour of go and its children in line with its activity in the hierarchy.</summary>
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                RefreshTree(child._gameObject);
            }
        }

        /// <summary>Awake on first activation, then OnEnable or OnDisable as enabled and activity say.</summary>
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb._isDestroyed) return;
            if (!mb._awoken && mb._gameObject.activeInHierarchy)
            {
                mb._awoken = true;
                CallByName(mb, "Awake");
            }
            if (mb._isDestroyed) return;
            SetLive(mb, mb.enabled && mb._gameObject.activeInHierarchy);
            if (!mb._gameObject.activeInHierarchy) CoroutineScheduler.StopAll(mb);
        }

        private static void SetLive(MonoBehaviour mb, bool live)
        {
            if (mb._live == live) return;
            mb._live = live;
            CallByName(mb, live ? "OnEnable" : "OnDisable");
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(GameObject go)
        {
            _pendingDestroys.Add(go);
        }

        private static void ApplyPendingDestroys()
        {
            while (_pendingDestroys.Count > 0)
            {
                GameObject[] batch = _pendingDestroys.ToArray();
                _pendingDestroys.Clear();
                foreach (GameObject go in batch) DestroyNow(go);
            }
        }

        /// <summary>OnDisable for every behaviour of the tree, then OnDestroy for each, then all are gone.</summary>
        internal static void DestroyNow(GameObject root)
        {
            if (root._isDestroyed) return;
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb) SetLive(mb, false);
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineScheduler.StopAll(mb);
                        if (mb._awoken) CallByName(mb, "OnDestroy");
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components) c._isDestroyed = true;
                go._isDestroyed = true;
                _objects.Remove(go);
            }
            root.transform.SetParentInternal(null);
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform._children) CollectTree(child._gameObject, into);
        }

        #endregion

        #region Reflection

        /// <summary>The most derived parameterless instance method of that name, private ones included.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _methods[(type, name)] = found;
            return found;
        }

        private static void CallByName(MonoBehaviour mb, string name)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method != null) Call(mb, method);
        }

        /// <summary>Calls the method; an exception is logged and swallowed, as the engine does.</summary>
        internal static object Call(object target, MethodInfo method)
        {
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        #endregion
    }
}
