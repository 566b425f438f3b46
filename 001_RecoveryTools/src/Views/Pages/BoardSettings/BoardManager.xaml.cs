/*
 * Code-behind for a page listing the view model's board entries with inline-editable names.
 * Text-box handlers commit edits through each entry's EditName and save through SaveSettings. The
 * page is its own DataContext, so XAML binds through its ViewModel property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.BoardSettings;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.BoardSettings;

/// <summary>
/// Interaction logic for BoardManager.xaml
/// </summary>
public partial class BoardManager : Page, INavigableView<BoardManagerViewModel>, INavigablePage
{
    public BoardManagerViewModel ViewModel { get; }

    /// <summary>
    /// Taken from the static NamePage when the page is built, so later assignments to NamePage
    /// don't reach an existing page.
    /// </summary>
    public string PageName { get; } = NamePage;
    public static string NamePage = "Сохраненные конфигурации";


    public BoardManager(BoardManagerViewModel vm)
    {
        ViewModel   = vm;
        DataContext = this;

        InitializeComponent();
    }

    private void UI_TextBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox) return;
        // Commits each entry still being edited, then clears IsEdit on every entry. BoardName and
        // _boardName are read by the same index.
        for (var i = 0; i < ViewModel.BoardName.Count; i++)
        {
            if (ViewModel.BoardName[i].IsEdit)
            {
                ViewModel._boardName[i].EditName();
            }

            ViewModel.BoardName[i].IsEdit = false;
        }
    }

    private void UI_TextBox_OnIsVisibleChanged(object sender,
                                               DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
        if (sender is not TextBox textBox) return;
        // Acts only when the box becomes visible: it focuses the box and puts the caret after the
        // last character.
        if (!(bool)dependencyPropertyChangedEventArgs.NewValue) return;
        {
            textBox.Focus();
            textBox.CaretIndex = textBox.Text.Length;
        }
    }

    private void UI_TextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (sender is not TextBox) return;
        if (e.Key != Key.Enter) return;
        {
            // Enter commits the entries flagged _isEdit but leaves the flag set; the lost-focus
            // handler clears it.
            for (var i = 0; i < ViewModel.BoardName.Count; i++)
            {
                if (ViewModel._boardName[i]._isEdit)
                {
                    ViewModel._boardName[i].EditName();
                }
            }
        }
    }

    private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter) return;

        if (sender is not TextBox) return;
        {
            ViewModel.SaveSettings();
        }
    }
}
