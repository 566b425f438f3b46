using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RecoveryTools.ViewModels;

/// <summary>
/// Base of the hand-written notifying items (SchedulerItem and its day and mode options).
/// </summary>
public abstract class NotifyBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
