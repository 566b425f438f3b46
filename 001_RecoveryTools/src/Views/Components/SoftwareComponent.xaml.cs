/*
 * Card for one software image that takes a .bin file by drop or by click-to-browse and exposes
 * versions, MD5 sums, progress, result and title as dependency properties for its XAML and the
 * page. Both input paths put the file paths in a string array and hand it to
 * DropFileHandlerCommand, but only when the DataContext is a SoftwareUpdateViewModel and
 * CanExecute agrees. The Border's AllowDrop flag gates the click path as well as dropping, so one
 * flag turns file input on and off.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using RecoveryTools.ViewModels.Pages.SoftUpdate;

namespace RecoveryTools.Views.Components;

/// <summary>
/// Interaction logic for SoftwareComponent.xaml
/// </summary>
public partial class SoftwareComponent : UserControl
{
    public SoftwareComponent()
    {
        InitializeComponent();
    }

    #region DependencyProperty

    /// <summary>
    /// These properties are registered with string names, which must stay equal to the wrapper
    /// property names below, since XAML finds the registered property by that name; File defaults
    /// to an empty byte array rather than null.
    /// </summary>
    public static readonly DependencyProperty FileProperty =
        DependencyProperty.Register("File", typeof(byte[]), typeof(SoftwareComponent), new PropertyMetadata(new byte[0]));
    public static readonly DependencyProperty IsLocalProperty =
        DependencyProperty.Register("IsLocal", typeof(bool), typeof(SoftwareComponent), new PropertyMetadata(default(bool)));

    /// <summary>
    /// The three MD5 texts default to the literal "MD5" and the two versions to "0", so an unbound
    /// card shows those placeholders.
    /// </summary>
    public static readonly DependencyProperty NewMD5Property =
        DependencyProperty.Register("NewMD5", typeof(string), typeof(SoftwareComponent), new PropertyMetadata("MD5"));
    public static readonly DependencyProperty CurrentMD5Property =
        DependencyProperty.Register("CurrentMD5", typeof(string), typeof(SoftwareComponent), new PropertyMetadata("MD5"));
    public static readonly DependencyProperty BoardMD5Property =
        DependencyProperty.Register("BoardMD5", typeof(string), typeof(SoftwareComponent), new PropertyMetadata("MD5"));


    public static readonly DependencyProperty NewVersionProperty =
        DependencyProperty.Register("NewVersion", typeof(string), typeof(SoftwareComponent), new PropertyMetadata("0"));
    public static readonly DependencyProperty CurrentVersionProperty =
        DependencyProperty.Register("CurrentVersion", typeof(string), typeof(SoftwareComponent), new PropertyMetadata("0"));


    public static readonly DependencyProperty ProgressProperty =
        DependencyProperty.Register("Progress", typeof(double), typeof(SoftwareComponent), new PropertyMetadata(default(double)));
    /// <summary>
    /// ButtonClick and ButtonClickCancel have no metadata, so both are null until bound.
    /// </summary>
    public static readonly DependencyProperty ButtonClickProperty =
        DependencyProperty.Register(nameof(ButtonClick), typeof(ICommand), typeof(SoftwareComponent));

    public static readonly DependencyProperty ButtonClickCancelProperty =
        DependencyProperty.Register(nameof(ButtonClickCancel), typeof(ICommand), typeof(SoftwareComponent));

    public static readonly DependencyProperty ProcessValueProperty =
        DependencyProperty.Register(nameof(ProcessValue), typeof(string), typeof(SoftwareComponent), new PropertyMetadata("0"));

    public static readonly DependencyProperty ResultValueProperty =
        DependencyProperty.Register(nameof(ResultValue), typeof(bool), typeof(SoftwareComponent), new PropertyMetadata(false));
    /// <summary>
    /// The default title is the Russian text shown until a page sets Title.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(SoftwareComponent), new PropertyMetadata("Тип файла"));


    /// <summary>
    /// Two font size ranges are given as min and max pairs: 14 to 26 for regular text and 24 to 66
    /// for large text.
    /// </summary>
    public static readonly DependencyProperty CustomMinFontSizeProperty =
        DependencyProperty.Register(nameof(CustomMinFontSize), typeof(double), typeof(SoftwareComponent), new PropertyMetadata(14D));
    public static readonly DependencyProperty CustomMaxFontSizeProperty =
    DependencyProperty.Register(nameof(CustomMaxFontSize), typeof(double), typeof(SoftwareComponent), new PropertyMetadata(26D));

    public static readonly DependencyProperty CustomBigMinFontSizeProperty =
    DependencyProperty.Register(nameof(CustomBigMinFontSize), typeof(double), typeof(SoftwareComponent), new PropertyMetadata(24D));
    public static readonly DependencyProperty CustomBigMaxFontSizeProperty =
    DependencyProperty.Register(nameof(CustomBigMaxFontSize), typeof(double), typeof(SoftwareComponent), new PropertyMetadata(66D));


    /// <summary>
    /// Bindings see a change only when a different array is assigned; changing bytes inside the
    /// current array raises no property change.
    /// </summary>
    public byte[] File
    {
        get => (byte[])GetValue(FileProperty);
        set => SetValue(FileProperty, value);
    }

    public bool IsLocal
    {
        get => (bool)GetValue(IsLocalProperty);
        set => SetValue(IsLocalProperty, value);
    }

 
    public string NewMD5
    {
        get => (string)GetValue(NewMD5Property);
        set => SetValue(NewMD5Property, value);
    }


    public string CurrentMD5
    {
        get => (string)GetValue(CurrentMD5Property);
        set => SetValue(CurrentMD5Property, value);
    }

    public string BoardMD5
    {
        get => (string)GetValue(BoardMD5Property);
        set => SetValue(BoardMD5Property, value);
    }
    public string NewVersion
    {
        get => (string)GetValue(NewVersionProperty);
        set => SetValue(NewVersionProperty, value);
    }
    public string CurrentVersion
    {
        get => (string)GetValue(CurrentVersionProperty);
        set => SetValue(CurrentVersionProperty, value);
    }


    public double Progress
    {
        get => (double)GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }


    public ICommand ButtonClick
    {
        get => (ICommand)GetValue(ButtonClickProperty);
        set => SetValue(ButtonClickProperty, value);
    }

    public ICommand ButtonClickCancel
    {
        get => (ICommand)GetValue(ButtonClickCancelProperty);
        set => SetValue(ButtonClickCancelProperty, value);
    }

    public string ProcessValue
    {
        get => (string)GetValue(ProcessValueProperty);
        set => SetValue(ProcessValueProperty, value);
    }
    public bool ResultValue
    {
        get => (bool)GetValue(ResultValueProperty);
        set => SetValue(ResultValueProperty, value);
    }
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public double CustomMinFontSize
    {
        get => (double)GetValue(CustomMinFontSizeProperty);
        set => SetValue(CustomMinFontSizeProperty, value);
    }

    public double CustomMaxFontSize
    {
        get => (double)GetValue(CustomMaxFontSizeProperty);
        set => SetValue(CustomMaxFontSizeProperty, value);
    }

    public double CustomBigMinFontSize
    {
        get => (double)GetValue(CustomBigMinFontSizeProperty);
        set => SetValue(CustomBigMinFontSizeProperty, value);
    }

    public double CustomBigMaxFontSize
    {
        get => (double)GetValue(CustomBigMaxFontSizeProperty);
        set => SetValue(CustomBigMaxFontSizeProperty, value);
    }

    #endregion


    /// <summary>
    /// A drop is accepted when any path has a .bin extension in any letter case, and then the full
    /// array, including any non-.bin paths, is passed on.
    /// </summary>
    private void UserControl_Drop(object sender, DragEventArgs e)
    {

        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            var droppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Проверяем, что перетаскиваемые файлы являются .bin файлами
            if (droppedFiles!.Where(file => Path.GetExtension(file).Equals(".bin", StringComparison.OrdinalIgnoreCase)).ToArray().Length > 0)
            {
                if (this.DataContext is SoftwareUpdateViewModel vm)
                {
                    // CanExecute receives the same array that Execute later gets, so the command
                    // can refuse the input based on its contents or count.
                    if (vm.DropFileHandlerCommand != null && vm.DropFileHandlerCommand.CanExecute(droppedFiles))
                    {
                        vm.DropFileHandlerCommand.Execute(droppedFiles);
                    }
                }
            }
        }
    }


    /// <summary>
    /// The handler must be attached to a Border, because sender is cast to one; any other sender
    /// type throws InvalidCastException.
    /// </summary>
    private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // When that Border has AllowDrop false, the click ends here before any dialog opens, so
        // turning off drop also turns off browsing.
        if (!((System.Windows.Controls.Border)sender).AllowDrop)
        {
            return;
        }
        OpenFileDialog openFileDialog = new OpenFileDialog();

        // Задаем фильтр для открытия файлов только с расширением .bin
        openFileDialog.Filter = "Bin files (*.bin)|*.bin";

        // Отображаем диалоговое окно для выбора файла
        bool? result = openFileDialog.ShowDialog();

        // ShowDialog returns true only when the user confirms a file; cancelling or closing the
        // dialog leaves nothing to send.
        if (result == true)
        {
            // The single path is wrapped in an array so the command receives the same argument
            // type as from a drop.
            var files = new string[] { openFileDialog.FileName };
            if (this.DataContext is SoftwareUpdateViewModel vm)
            {
                if (vm.DropFileHandlerCommand != null && vm.DropFileHandlerCommand.CanExecute(files))
                {
                    vm.DropFileHandlerCommand.Execute(files);
                }
            }
        }
    }
}
