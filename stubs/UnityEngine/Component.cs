// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: parts attached to a
// GameObject; behaviours take part in the life cycle run by EngineHost.
using System.Collections;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        /// <summary>Switching a behaviour of an active object calls its OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) EngineHost.RefreshBehaviour(mb);
            }
        }
    }

    /// <summary>
    /// A scripted behaviour. Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy
    /// are found by name (private ones too) and called by EngineHost.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _live;
        internal bool _started;

        /// <summary>Runs the routine up to its first yield now, then once per frame; stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineScheduler.Start(this, routine);
        }
    }
}
