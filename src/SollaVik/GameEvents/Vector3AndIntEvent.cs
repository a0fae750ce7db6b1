/*
 * Provides an event stored as an asset that carries a Vector3 and an int together. AddListener
 * registers each listener once, and RemoveListener unregisters it. Invoke forwards both payloads,
 * in the same order, to each listener's OnEventInvoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SollaVik.GameEvents
{
    [CreateAssetMenu(menuName = "Game Events/Vector3 and Int", fileName = "Vector3AndIntEvent.asset")]
    public class Vector3AndIntEvent : ScriptableObject
    {
        private readonly List<Vector3AndIntEventListener> _evtListeners = new List<Vector3AndIntEventListener>();

        public void Invoke(Vector3 payload1, int payload2)
        {
            // Backward iteration tolerates a listener removing itself during dispatch; the most
            // recently added listener is called first.
            for (var i = _evtListeners.Count - 1; i >= 0; i--)
                _evtListeners[i].OnEventInvoked(payload1, payload2);
        }

        public void AddListener(Vector3AndIntEventListener listener)
        {
            if (!_evtListeners.Contains(listener)) _evtListeners.Add(listener);
        }

        public void RemoveListener(Vector3AndIntEventListener listener)
        {
            _evtListeners.Remove(listener);
        }
    }
}
