/*
 * Stores a card's current and maximum stamina, and derives its "current/max" text, a fill fraction
 * and an exhausted flag from those two values.
 */
using System;
using Sirenix.OdinInspector;

namespace PitchInvaders.UI.Panels.Card
{
    [Serializable]
    [InlineProperty(LabelWidth = 12)]
    public class StaminaLevel
    {
        [HorizontalGroup]
        public int currentLevel = 1;

        [HorizontalGroup]
        public int currentMaxLevel = 1;

        public StaminaLevel(int level, int max)
        {
            this.currentLevel = level;
            this.currentMaxLevel = max;
        }

        public override string ToString()
        {
            return currentLevel + "/" + currentMaxLevel;
        }

        /// <summary>
        /// A max of zero reads as full. Otherwise the ratio is clamped, so 3/4 gives 0.75, 5/4
        /// gives 1 and -1/4 gives 0.
        /// </summary>
        public float ToPercent()
        {
            if (currentMaxLevel == 0)
            {
                return 1;
            }

            return UnityEngine.Mathf.Clamp01((float)currentLevel / (float)currentMaxLevel);
        }

        /// <summary>
        /// A max of zero never counts as exhausted, even at level 0.
        /// </summary>
        public bool GetIsExhausted()
        {
            bool isExhausted = currentMaxLevel > 0 && currentLevel <= 0;
            return isExhausted;
        }
    }

}
