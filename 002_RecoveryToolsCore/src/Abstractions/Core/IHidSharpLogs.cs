namespace RecoveryTools.Abstractions.Core;

/// <summary>
/// Log of the HID exchange; both calls get the framed packet, length header included.
/// </summary>
public interface IHidSharpLogs
{
    void AddSendLog(byte[] bytes);
    void AddGottenLog(byte[] bytes);
}
