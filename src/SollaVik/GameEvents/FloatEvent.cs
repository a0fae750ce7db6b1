/*
 * Provides a float event stored as an asset. AddListener registers a listener and ignores
 * duplicates, and RemoveListener drops one. Invoke passes the payload to each registered listener
 * through OnEventInvoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SollaVik.GameEvents
{
    [CreateAssetMenu(menuName = "Game Events/Float", fileName = "FloatEvent.asset")]
    public class FloatEvent : ScriptableObject
    {
        private readonly List<FloatEventListener> _evtListeners = new List<FloatEventListener>();

        public void Invoke(float payload)
        {
            // Walking backward lets a listener remove itself during dispatch without skipping the
            // rest; the most recently added listener runs first.
            for (var i = _evtListeners.Count - 1; i >= 0; i--)
                _evtListeners[i].OnEventInvoked(payload);
        }

        public void AddListener(FloatEventListener listener)
        {
            if (!_evtListeners.Contains(listener)) _evtListeners.Add(listener);
        }

        public void RemoveListener(FloatEventListener listener)
        {
            _evtListeners.Remove(listener);
        }
    }
}
