namespace PitchInvaders.Shared.Networking
{
    /// <summary>
    /// The REST commands the server answers; the member name is the command's path on the server.
    /// </summary>
    public enum ServerCommandsEnum
    {
        _loginGuestCommand,
        _gameRules,
        _getUserDocumentCommand,
        _validateTeamSetup,
        _updateUserDocumentCommand,
        _upgradePlayerCommand,
        _upgradeCoachCommand,
        _storeItemsCommand,
        _softPurchaseCommand,
        _hardPurchaseCommand
    }
}
