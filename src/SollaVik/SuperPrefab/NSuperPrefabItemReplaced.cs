using UnityEngine;

namespace SollaVik
{
    /// <summary>
    /// One scene placeholder was replaced by its prefab instance; holders of serialized
    /// references to the placeholder swap them for the instance. Dispatched with the loader's
    /// transform as the filter.
    /// </summary>
    public class NSuperPrefabItemReplaced : Message
    {
        public GameObject sceneInstance;
        public GameObject prefabInstance;
    }
}
