/*
 * Carries an animation event's name and the GameObject it targets.
 */
using SollaVik;
using UnityEngine;

namespace PitchInvaders.Animation
{
    public class NSimpleAnimatorEvent : Message
    {
        public GameObject target;
        public string animEvent;
    }
}
