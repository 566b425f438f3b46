namespace RecoveryTools.Core.Entities;

/// <summary>
/// Command bytes of the board's protocol beside the ones the code writes as literals (0x03 MD5,
/// 0x05 read, 0x06 erase, 0x08 write, 12 settings, 0x10 clock). A reply's first byte is its
/// request's command.
/// </summary>
public enum DeviceCmd : byte
{
    Identify = 0x01,
    reset = 0x02,
    ReciveMinSettings = 0x0A,
    ReciveMaxSettings = 0x0B,
    ReciveSettings = 0x0D,
    SendSettings = 0x0E,
    AutorisationSend = 0x0F,
    ReciveState = 0x11,
    ReciveScheduler = 0x12,
    SendScheduler = 0x13,

    /// <summary>
    /// Sent by the board on its own while it updates itself: [UpdateProgress, step, percent].
    /// </summary>
    UpdateProgress = 0x14
}
