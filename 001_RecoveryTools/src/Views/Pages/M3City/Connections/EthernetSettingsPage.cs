/*
 * WPF page for Ethernet settings that intercepts typing and deletion in the MAC and IP text boxes.
 * Each handler reads the box's text, caret and selection, hands them to the view model, writes
 * back the returned text and caret, and marks the event handled so the TextBox never applies its
 * own edit. The MAC handlers also pass a fixed prefix length and total length worked out once in
 * the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Connections;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Connections;

public partial class EthernetSettingsPage : Page, INavigableView<EthernetSettingsViewModel>
{
    private readonly int _prefixLength;
    private readonly int _totalLength;
    
    public static string NamePage = "Ethernet";
    
    public EthernetSettingsViewModel ViewModel { get; }

    public EthernetSettingsPage(EthernetSettingsViewModel viewModel)
    {
        ViewModel = viewModel;
        DataContext = this;

        InitializeComponent();
        
        // Taken from MacAddr after InitializeComponent, so it is the prefix length at construction
        // time; later changes to MacAddr don't update either length.
        _prefixLength = ViewModel.MacAddr.Length;
        // The total adds six characters laid out as 1+2+1+2; for example, a prefix of 11
        // characters gives a total of 17.
        _totalLength  = _prefixLength + 1 + 2 + 1 + 2;
    }
    
    private void TextBox_Mac_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        var tb = (TextBox)sender;
        var selStart = tb.SelectionStart;
        var selLen   = tb.SelectionLength;
        var caret    = tb.CaretIndex;

        // Only the first character of the composed input is passed on, together with the current
        // caret and selection.
        var (text, newCaret) = ViewModel.OnMacTextInput(
            tb.Text, caret, selStart, selLen, e.Text[0],
            ViewModel.MacAddr, _prefixLength, _totalLength);

        // Text is assigned before CaretIndex because replacing the text moves the caret; Handled
        // stops the TextBox from inserting the character itself.
        tb.Text = text;
        tb.CaretIndex = newCaret;
        e.Handled = true;
    }

    private void TextBox_Mac_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Only Delete and Backspace are rerouted; any other key keeps its normal TextBox
        // behaviour.
        if (e.Key != Key.Delete && e.Key != Key.Back)
            return;

        var tb       = (TextBox)sender;
        var selLen   = tb.SelectionLength;
        var caret    = tb.CaretIndex;

        var (text, newCaret) = ViewModel.OnMacKeyDown(
            tb.Text, caret, selLen, e.Key,
            ViewModel.MacAddr, _prefixLength, _totalLength);

        tb.Text = text;
        tb.CaretIndex = newCaret;
        e.Handled = true;
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        var tb    = (TextBox)sender;
        var start = tb.SelectionStart;
        var len   = tb.SelectionLength;

        // Unlike the MAC handler, the whole input string is passed and the returned position is
        // applied as SelectionStart.
        var (text, newStart) = ViewModel.OnIpTextInput(tb.Text, start, len, e.Text);

        tb.Text           = text;
        tb.SelectionStart = newStart;
        e.Handled         = true;
    }

    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Delete && e.Key != Key.Back)
            return;

        var tb    = (TextBox)sender;
        var start = tb.SelectionStart;
        var len   = tb.SelectionLength;

        // Both Delete and Backspace go to the view model, which works out the new text and
        // selection start from the current selection.
        var (text, newStart) = ViewModel.OnIpKeyDown(tb.Text, start, len, e.Key);

        tb.Text           = text;
        tb.SelectionStart = newStart;
        e.Handled         = true;
    }

}
