namespace RecoveryTools.Abstractions.Core;

public interface IWriter
{
    /// <summary>
    /// Writes length bytes of data from adr in chunks; 0 on success, else the board's status or -1.
    /// </summary>
    int WriteFirmware(int adr, int length, byte[] data, Action<int, bool> progress);
}
