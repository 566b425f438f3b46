using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RecoveryTools.ViewModels.Pages.SoftUpdate;

/// <summary>
/// View model of the software update page: IsServer picks the server or the local file template
/// (UpdateTemplateSelector); DropFileHandlerCommand takes the dropped or picked file paths
/// (DragFileControl, SoftwareComponent), which skip it while it is null.
/// </summary>
public partial class SoftwareUpdateViewModel : ObservableObject
{
    [ObservableProperty] private bool _isServer = true;

    public ICommand? DropFileHandlerCommand { get; protected set; }
}
