namespace RecoveryTools.Abstractions.Core;

public interface IResponseAwaiter
{
    /// <summary>
    /// Sends data and blocks until the reply with the same first byte arrives; [] on timeout.
    /// </summary>
    byte[] SendAndWaitAsync(byte[] data, int timeout);
}
