/*
 * Serializable coach record: a character ID plus a level that defaults to 99.
 */
using System;

namespace PitchInvaders.Shared.Data
{
    [Serializable]
    public class ServerCoachData
    {
        public CoachCharacterEnum characterID;
        public int level = 99;
    }
}
