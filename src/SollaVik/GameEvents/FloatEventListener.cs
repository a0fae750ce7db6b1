using UnityEngine;

namespace SollaVik.GameEvents
{
    /// <summary>
    /// Lets a scene object react to a FloatEvent asset from the inspector: while enabled it
    /// is registered with the asset and passes each payload to its response.
    /// </summary>
    public class FloatEventListener : MonoBehaviour
    {
        [SerializeField]
        private FloatEvent _event;
        [SerializeField]
        private UnityFloatEvent _response;

        private void OnEnable()
        {
            _event.AddListener(this);
        }

        private void OnDisable()
        {
            _event.RemoveListener(this);
        }

        public void OnEventInvoked(float payload)
        {
            _response.Invoke(payload);
        }
    }
}
