using UnityEngine;

namespace SollaVik.GameEvents
{
    /// <summary>
    /// Lets a scene object react to a Vector2IntEvent asset from the inspector: while enabled it
    /// is registered with the asset and passes each payload to its response.
    /// </summary>
    public class Vector2IntListener : MonoBehaviour
    {
        [SerializeField]
        private Vector2IntEvent _event;
        [SerializeField]
        private UnityVector2Int _response;

        private void OnEnable()
        {
            _event.AddListener(this);
        }

        private void OnDisable()
        {
            _event.RemoveListener(this);
        }

        public void OnEventInvoked(Vector2Int payload)
        {
            _response.Invoke(payload);
        }
    }
}
