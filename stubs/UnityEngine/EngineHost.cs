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
        private static readonly List<Object> _pendingDestroys = new List<Object>();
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
            Input.EndFrame();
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
                if (!go._isDestroyed && ReferenceEquals(go.transform._parent, null)) DestroyNow(go);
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
            go._registered = true;
            _objects.Add(go);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in _objects.ToArray())
            {
                if (go._isDestroyed || !go.activeInHierarchy) continue;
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
            if (go._isDestroyed) return;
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
            if (mb._isDestroyed || !mb._gameObject._registered) return;
            if (!mb._awoken && mb._gameObject.activeInHierarchy)
            {
                mb._awoken = true;
                CallByName(mb, "Awake");
            }
            if (mb._isDestroyed) return;
            bool shouldLive = mb.enabled && mb._gameObject.activeInHierarchy;
            if (shouldLive && !mb._live)
            {
                mb._live = true;
                CallByName(mb, "OnEnable");
            }
            else if (!shouldLive && mb._live)
            {
                mb._live = false;
                CallByName(mb, "OnDisable");
            }
            if (!mb._gameObject.activeInHierarchy) CoroutineScheduler.StopAll(mb);
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!_pendingDestroys.Contains(obj)) _pendingDestroys.Add(obj);
        }

        private static void ApplyPendingDestroys()
        {
            while (_pendingDestroys.Count > 0)
            {
                Object[] batch = _pendingDestroys.ToArray();
                _pendingDestroys.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._isDestroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj._isDestroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb._live)
                    {
                        mb._live = false;
                        CallByName(mb, "OnDisable");
                    }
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
                go._registered = false;
                _objects.Remove(go);
            }
            root.transform.SetParentInternal(null);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._live)
                {
                    mb._live = false;
                    CallByName(mb, "OnDisable");
                }
                CoroutineScheduler.StopAll(mb);
                if (mb._awoken) CallByName(mb, "OnDestroy");
            }
            c._isDestroyed = true;
            if (!ReferenceEquals(c._gameObject, null)) c._gameObject._components.Remove(c);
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
