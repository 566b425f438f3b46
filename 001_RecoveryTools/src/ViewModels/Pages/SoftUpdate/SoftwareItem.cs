using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RecoveryTools.Core.Property;

namespace RecoveryTools.ViewModels.Pages.SoftUpdate;

/// <summary>
/// One bootloader or firmware image beside what the board holds of the same kind, shown by one
/// SoftwareComponent; FlashCommand writes it to the board.
/// </summary>
public partial class SoftwareItem : ObservableObject
{
    public SoftwareItem(FileItem file, bool isLocal, Action<SoftwareItem> flash)
    {
        File = file;
        IsLocal = isLocal;
        FlashCommand = new RelayCommand(() => flash(this));
    }

    public FileItem File { get; }

    public bool IsLocal { get; }

    public ICommand FlashCommand { get; }

    [ObservableProperty] private string _boardVersion = string.Empty;

    [ObservableProperty] private string _boardMd5 = string.Empty;

    /// <summary>
    /// 0 before a flash, 1..99 while erasing or writing, 100 once the result is known
    /// (ProgressVisibilityConverter shows the bar or the result from it).
    /// </summary>
    [ObservableProperty] private double _progress;

    /// <summary>
    /// "Процесс очистки" or "Процесс прошивки", the texts ProgressVisibilityConverter knows.
    /// </summary>
    [ObservableProperty] private string _status = string.Empty;

    [ObservableProperty] private bool _result;
}
