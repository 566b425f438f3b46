namespace RecoveryTools.Abstractions.Core;

/// <summary>
/// The program's log, written from any thread; each entry is a message and the component that
/// wrote it.
/// </summary>
public interface IApplicationLogs
{
    void AddInformationLog(string log, string component = "");
    void AddWarningLog(string log, string component = "");
    void AddErrorLog(string log, string component = "");
}
