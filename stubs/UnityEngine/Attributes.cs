// Stand-in for the engine's inspector attributes: SerializeField, HideInInspector and
// CreateAssetMenu. SerializeField also marks fields for Instantiate and Resources.Load.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as saved with the object (copied by Instantiate, filled by Resources.Load).</summary>
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Hides a field from the inspector; inert here.</summary>
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Lists a ScriptableObject type in the editor's create menu; inert here.</summary>
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}
