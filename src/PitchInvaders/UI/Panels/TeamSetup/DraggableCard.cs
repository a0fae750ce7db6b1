/*
 * A BaseCard that is enabled on initialisation and exposes settable references to a player card
 * and slot and to a coach card and slot; it does nothing with them itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PitchInvaders.Shared;
using PitchInvaders.UI.Panels.Card;

namespace PitchInvaders.UI.Panels.TeamSetup
{
    public class DraggableCard : BaseCard
    {
        public TeamSetupPlayerCard currentPlayerCard { get; set; }
        public TeamPlayerTargetSlot currentPlayerSlot { get; set; }

        public TeamSetupCoachCard currentCoachCard { get; set; }
        public CoachTargetSlot currentCoachSlot { get; set; }


        protected override void InternalInitialise()
        {
            base.InternalInitialise();

            SetEnabled(true, true);
        }
    }
}
