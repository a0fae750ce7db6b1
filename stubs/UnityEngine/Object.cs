// Stand-in for UnityEngine.Object: the base of every engine object, with the engine's "destroyed
// equals null" comparison, Destroy and Instantiate.

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in the engine,
    /// so game code that tests `x == null` after a Destroy sees it gone.
    /// </summary>
    public class Object
    {
        internal string _name;
        internal bool _isDestroyed;

        public string name
        {
            get { return this is Component c ? c._gameObject._name : _name; }
            set
            {
                if (this is Component c) c._gameObject._name = value;
                else _name = value;
            }
        }

        /// <summary>Destroys the object at the end of the current frame (or the next frame the host runs).</summary>
        public static void Destroy(GameObject obj)
        {
            EngineHost.QueueDestroy(obj);
        }

        /// <summary>Destroys the object at once, with its OnDisable and OnDestroy calls.</summary>
        public static void DestroyImmediate(GameObject obj)
        {
            EngineHost.DestroyNow(obj);
        }

        /// <summary>Scenes are never unloaded here, so every object already survives loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>Clones the object with its components and children under the given parent, keeping its local position.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Cloner.Clone(original, parent);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._isDestroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && IsNull(this));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
