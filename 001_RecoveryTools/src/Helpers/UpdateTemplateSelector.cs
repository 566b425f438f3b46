/*
 * Chooses the server or local data template for a SoftwareUpdateViewModel by its IsServer flag.
 * Any other item falls back to the base selector's choice.
 */
using System.Windows;
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.SoftUpdate;

namespace RecoveryTools.Helpers;

public class UpdateTemplateSelector : DataTemplateSelector
{
    public DataTemplate ServerTemplate { get; set; }
    public DataTemplate LocalTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is SoftwareUpdateViewModel viewModel)
        {
            return viewModel.IsServer ? ServerTemplate : LocalTemplate;
        }

        return base.SelectTemplate(item, container);
    }
}
