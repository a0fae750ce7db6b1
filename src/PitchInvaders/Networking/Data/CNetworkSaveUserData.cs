/*
 * Carries a user document that NetworkLoginManager posts to the server.
 */
using SollaVik;
using PitchInvaders.Shared.Data;

namespace PitchInvaders.Networking.Data
{
    public class CNetworkSaveUserData : Message 
    {
        public UserDocument userDocument;
    }
}
