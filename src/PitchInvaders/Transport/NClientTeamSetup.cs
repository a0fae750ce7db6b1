/*
 * Message types: team setup carrying match data, and an empty bonus-reward action.
 */
using SollaVik;
using PitchInvaders.Shared.Data;

namespace PitchInvaders.Transport
{
    public class NClientTeamSetup : Message
    {
        public ServerMatchSetupData data;
    }

    public class CSendBonusRewardAction : Message { }
}
