/*
 * Asks the user about an update; each button records Decision, clears IsOpen and closes the
 * window.
 */
using System.Windows;
using Wpf.Ui.Controls;


namespace RecoveryTools.Views.Windows;

public partial class UpdatePromptWindow
{
    public bool IsOpen;

    /// <summary>
    /// Closing the window any other way leaves Decision at RemindLater and IsOpen true.
    /// </summary>
    public UpdateDecision Decision { get; private set; } = UpdateDecision.RemindLater;

    public UpdatePromptWindow()
    {
        InitializeComponent();
        IsOpen = true;
    }

    private void Update_Click(object? sender, RoutedEventArgs e)
    {
        Decision = UpdateDecision.Update;
        IsOpen = false;
        Close();
    }

    private void Skip_Click(object? sender, RoutedEventArgs e)
    {
        Decision = UpdateDecision.Skip;
        IsOpen = false;
        Close();
    }

    private void RemindLater_Click(object? sender, RoutedEventArgs e)
    {
        Decision = UpdateDecision.RemindLater;
        IsOpen = false;
        Close();
    }
}
