using System;
using System.Collections.Generic;
using UnityEngine;

namespace SollaVik
{
    /// <summary>
    /// Lets a scene hold placeholders for nested prefabs: each listed placeholder is replaced by
    /// a fresh instance of its prefab. Owners that need the instances before Start call
    /// DoUpdateSceneObjects themselves and follow the replaced and complete messages.
    /// </summary>
    public class SuperPrefabLoader : MonoBehaviour
    {
        /// <summary>
        /// A scene placeholder and the prefab that takes its place.
        /// </summary>
        [Serializable]
        public class SuperPrefabItem
        {
            public GameObject sceneInstance;
            public GameObject prefab;
        }

        [SerializeField]
        private List<SuperPrefabItem> _items = new List<SuperPrefabItem>();

        public bool isComplete { get; private set; }

        private void Start()
        {
            // Owners may have run the replacement already from their own Awake.
            if (!isComplete)
            {
                DoUpdateSceneObjects();
            }
        }

        /// <summary>
        /// Swaps every placeholder for its prefab instance at the same place under the same
        /// parent, sending one replaced message per item, then the complete message.
        /// </summary>
        public void DoUpdateSceneObjects()
        {
            int count = _items.Count;
            for (int i = 0; i < count; i++)
            {
                SuperPrefabItem item = _items[i];
                Transform sceneTransform = item.sceneInstance.transform;

                GameObject prefabInstance = Instantiate(item.prefab, sceneTransform.parent);
                prefabInstance.transform.position = sceneTransform.position;

                Messenger.Dispatch(new NSuperPrefabItemReplaced
                {
                    sceneInstance = item.sceneInstance,
                    prefabInstance = prefabInstance
                }, transform);

                Destroy(item.sceneInstance);
            }

            isComplete = true;

            Messenger.Dispatch(new NSuperPrefabComplete(), transform);
        }
    }
}
