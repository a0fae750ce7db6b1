/*
 * Provides a Vector2Int event stored as an asset. AddListener stores each listener at most once,
 * and RemoveListener drops it. Invoke calls OnEventInvoked with the payload on every stored
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SollaVik.GameEvents
{
    [CreateAssetMenu(menuName = "Game Events/Vector2Int", fileName = "Vector2IntEvent.asset")]
    public class Vector2IntEvent : ScriptableObject
    {
        private readonly List<Vector2IntListener> _evtListeners = new List<Vector2IntListener>();

        public void Invoke(Vector2Int payload)
        {
            // Iterating from the end lets a listener remove itself during Invoke without shifting
            // unvisited entries; the most recently added listener runs first.
            for (var i = _evtListeners.Count - 1; i >= 0; i--)
                _evtListeners[i].OnEventInvoked(payload);
        }

        public void AddListener(Vector2IntListener listener)
        {
            if (!_evtListeners.Contains(listener)) _evtListeners.Add(listener);
        }

        public void RemoveListener(Vector2IntListener listener)
        {
            _evtListeners.Remove(listener);
        }
    }
}
