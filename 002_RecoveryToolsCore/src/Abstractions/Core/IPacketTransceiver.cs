namespace RecoveryTools.Abstractions.Core;

public interface IPacketTransceiver
{
    /// <summary>
    /// Raised with the body of each received packet; byte 0 is its packet id.
    /// </summary>
    event Action<byte[]>? PacketReceived;
    void SendRaw(byte[] buffer);
    void StartListening(CancellationToken token);
}
