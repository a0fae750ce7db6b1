/*
 * Provides a Vector3Int event stored as an asset. AddListener skips listeners that are already
 * registered, and RemoveListener drops one. Invoke delivers the payload to each registered
 * listener through OnEventInvoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SollaVik.GameEvents
{
    [CreateAssetMenu(menuName = "Game Events/Vector3Int", fileName = "Vector3IntEvent.asset")]
    public class Vector3IntEvent : ScriptableObject
    {
        private readonly List<Vector3IntEventListener> _evtListeners = new List<Vector3IntEventListener>();

        public void Invoke(Vector3Int payload)
        {
            // Going from the last index down lets a listener unsubscribe mid-dispatch without
            // another being skipped; the most recently added listener runs first.
            for (var i = _evtListeners.Count - 1; i >= 0; i--)
                _evtListeners[i].OnEventInvoked(payload);
        }

        public void AddListener(Vector3IntEventListener listener)
        {
            if (!_evtListeners.Contains(listener)) _evtListeners.Add(listener);
        }

        public void RemoveListener(Vector3IntEventListener listener)
        {
            _evtListeners.Remove(listener);
        }
    }
}
