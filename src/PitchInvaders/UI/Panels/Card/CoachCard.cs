using Sirenix.OdinInspector;
using PitchInvaders.Shared;
using UnityEngine;

namespace PitchInvaders.UI.Panels.Card
{
    /// <summary>
    /// Card of one coach: name and level badge, or a lock when not bought. Banners and blockers
    /// are left to the subclasses.
    /// </summary>
    public class CoachCard : BaseCard
    {
        [BoxGroup("Level Elements")]
        [SerializeField]
        private LevelIndicator _levelIndicator;

        /// <summary>
        /// experiencePercent is a 0 to 1 fraction, or -1 at the top level, which shows a full
        /// badge.
        /// </summary>
        public virtual void SetData(
            TeamsEnum teamID, CoachCharacterEnum coachID
            , int level, bool isBought = false, float experiencePercent = 1f, bool isTraining = false, bool isInSquad = false)
        {
            this.teamID = teamID;
            SetCoachID(coachID);

            if (isBought)
            {
                _levelIndicator.SetLevel(GetTeamColour(), level, experiencePercent < 0 ? 1.0f : experiencePercent);
            }
            else
            {
                _levelIndicator.SetLocked();
            }
        }
    }
}
