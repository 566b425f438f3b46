/*
 * Keeps a list of application log entries for display, newest first. The three Add methods tag a
 * message with an I, W or E title and pass it to InsertLog, which posts the insert to the
 * synchronization context captured when the view model was built. Posting returns at once, so an
 * entry shows up in Logs a little after the call. CopyLog puts one entry on the clipboard as text.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Threading;

namespace RecoveryTools.ViewModels.Pages.ApplicationLogs;

public class ApplicationLogItem(LogTitle title, string component, string log)
{
    public LogTitle Title { get; init; } = title;

    public string Component { get; init; } = component;

    public string Log { get; init; } = log;
}

public partial class ApplicationLogsViewModel : ObservableObject, IApplicationLogs
{
    private readonly SynchronizationContext _syncContext;

    [ObservableProperty]
    private ObservableCollection<ApplicationLogItem> _logs = [];

    public ApplicationLogsViewModel()
    {
        // Captures the constructing thread's context so that later inserts into Logs run there,
        // whichever thread logs.
        _syncContext = SynchronizationContext.Current ?? new SynchronizationContext();
    }

    private void InsertLog(ApplicationLogItem item)
    {
        // Inserting at index 0 keeps the newest entry on top.
        _syncContext.Post(_ => Logs.Insert(0, item), null);
    }

    public void AddInformationLog(string log, string component = "")
    {
        InsertLog(new ApplicationLogItem(LogTitle.I, component, log));
    }

    public void AddWarningLog(string log, string component = "")
    {
        InsertLog(new ApplicationLogItem(LogTitle.W, component, log));
    }

    public void AddErrorLog(string log, string component = "")
    {
        InsertLog(new ApplicationLogItem(LogTitle.E, component, log));
    }

    [RelayCommand]
    private void CopyLog(ApplicationLogItem item)
    {
        // For example, a warning from component "Hid" with text "timeout" is copied as "[W] Hid:
        // timeout".
        System.Windows.Clipboard.SetText($"[{item.Title}] {item.Component}: {item.Log}");
    }
}
