namespace RecoveryTools.Abstractions.Core;

public interface IUpdateBoardProgress
{
    /// <summary>
    /// Gets the board's progress packet: [id, step, percent].
    /// </summary>
    void SendProgress(byte[] progress);
    void ResetProgress();
}
