namespace RecoveryTools.Core.Enums;

public enum FileType
{
    /// <summary>
    /// Error is the first member, so a default FileType value is Error.
    /// </summary>
    Error,
    BootLoader,
    Firmware
}
