namespace RecoveryTools.Abstractions.Core;

public interface IBoardInitializer
{
    /// <summary>
    /// Identifies the connected board and gives its identification block; with fullInit it also
    /// reads the board's settings. Gives (false, []) on timeout or cancellation.
    /// </summary>
    (bool valid, byte[] data) InitializeAsync(int timeout, CancellationToken token, bool fullInit);

    /// <summary>
    /// Gets every received packet body on the listener's thread.
    /// </summary>
    void RecipientSendPacket(byte[] data);
}
