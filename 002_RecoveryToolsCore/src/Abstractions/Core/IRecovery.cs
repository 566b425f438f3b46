namespace RecoveryTools.Abstractions.Core;

public interface IRecovery
{
    /// <summary>
    /// Erases, writes and verifies firmware at address; progress gets the percent and true while
    /// erasing.
    /// </summary>
    bool RecoveryStart(byte[] firmware, int address, Action<int, bool> progress);
}
