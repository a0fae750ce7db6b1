/*
 * Forwards Unity animation events, which call AnimationEventListener with the event's string, as
 * NSimpleAnimatorEvent messages dispatched with a target GameObject. The target defaults to this
 * component's own object.
 */
using SollaVik;
using UnityEngine;

namespace PitchInvaders.Animation
{
    public class AnimatorEventReceiver : MonoBehaviour
    {
        /// <summary>
        /// One message object serves every receiver and is overwritten before each dispatch.
        /// </summary>
        private static NSimpleAnimatorEvent _animEventMsg = new NSimpleAnimatorEvent();

        [SerializeField]
        private GameObject _target;

        public GameObject target
        {
            get 
            {
                if (_target == null)
                {
                    _target = gameObject;
                }
                return _target;
            }
            set { _target = value; }
        }

        public void AnimationEventListener(string animEvent)
        {
            DispatchEvent(animEvent);
        }

        private void DispatchEvent(string animEvent)
        {
            _animEventMsg.target = target;
            _animEventMsg.animEvent = animEvent;
            Messenger.Dispatch(_animEventMsg, target);
        }
    }
}
