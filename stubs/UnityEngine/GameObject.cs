// Stand-in for UnityEngine.GameObject: a named, taggable node of the scene holding components;
// every GameObject carries a RectTransform (a Transform) as its first component.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A scene object. Created objects are live at once; activation changes drive the behaviours'
    /// OnEnable and OnDisable through EngineHost.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        private RectTransform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _name = name;
            _transform = new RectTransform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.Register(this);
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _activeSelf; } }

        internal bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _isDestroyed) return false;
                Transform parent = _transform._parent;
                return ReferenceEquals(parent, null) || parent._gameObject.activeInHierarchy;
            }
        }

        /// <summary>Activates or deactivates the object; behaviours that change state in the hierarchy get OnEnable/OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineHost.RefreshTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        /// <summary>Adds a component; on an active object its Awake then OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                return _transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour mb) EngineHost.RefreshBehaviour(mb);
            return component;
        }

        /// <summary>Calls the named parameterless method on every behaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in _components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                MethodInfo method = EngineHost.FindMethod(mb.GetType(), methodName);
                if (method != null) EngineHost.Call(mb, method);
            }
        }
    }
}
