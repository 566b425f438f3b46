using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.UpdateBoardProgress;

namespace RecoveryTools.Views.Components;

/// <summary>
/// The board's own update progress (steps, done, error).
/// </summary>
public partial class UpdateBoardProgress : UserControl
{
    public UpdateBoardProgressViewModel ViewModel { get; }

    public UpdateBoardProgress(UpdateBoardProgressViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
