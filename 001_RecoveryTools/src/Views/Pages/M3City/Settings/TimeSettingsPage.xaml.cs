using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Settings;

public partial class TimeSettingsPage : Page, INavigableView<TimeSettingsViewModel>, INavigablePage
{
    public TimeSettingsViewModel ViewModel { get; }

    public static string NamePage = "Время";

    public string PageName { get; } = NamePage;

    public TimeSettingsPage(TimeSettingsViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();

        // The view model's OpenDataPickerCommand opens the calendar through this. The selection is
        // cleared first (the view model ignores a change raised while opening), so picking the same
        // day as last time still raises SelectedDateChanged.
        ViewModel.OpenDataPickerInvoke = () =>
        {
            DatePicker.SelectedDate = null;
            DatePicker.IsDropDownOpen = true;
        };
    }

    /// <summary>
    /// A picked date goes to the view model, which then opens the hour and minute lists.
    /// </summary>
    private void DatePicker_OnSelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        ViewModel.ChangeTimeDataPicker(DatePicker.SelectedDate);
    }
}
