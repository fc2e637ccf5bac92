using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Callback function used buffer encryption or decryption.
    /// </summary>
    /// <param name="encrypt">If set to <c>true</c> encrypt.</param>
    /// <param name="data">Data.</param>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);

    /// <summary>
    /// Callback function to support invitation handling for real-time multiplayer.
    /// </summary>
    /// <param name="invitation">The invitation.</param>
    /// <param name="shouldAutoAccept">If <c>true</c>, then the SDK cannot autmatically accept the
    /// invitation and the invitation must be accepted via
    /// <see cref="AcceptInvitation(string, RealTimeMultiplayerListener)">AcceptInvitation</see></param>
    /// <returns><c>true</c> if the invitation should be accepted</returns>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation, bool shouldAutoAccept);
}
