/*
 * Lets the user pass .bin firmware files to the page's SoftwareUpdateViewModel in two ways: by
 * dropping them onto the control, or by clicking it and picking one in a file dialog. Both paths
 * build a string array of paths and pass it to the view model's DropFileHandlerCommand. The
 * command runs only when the control's DataContext is that view model and CanExecute accepts the
 * array; otherwise the input is silently ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using RecoveryTools.ViewModels.Pages.SoftUpdate;

namespace RecoveryTools.Views.Components
{
    /// <summary>
    /// Interaction logic for DragFileControl.xaml
    /// </summary>
    public partial class DragFileControl : UserControl
    {
        public DragFileControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// A drop is accepted when at least one path has a .bin extension in any letter case, and
        /// then the whole dropped array goes to the command. For example, dropping a.bin and b.txt
        /// passes both paths.
        /// </summary>
        private void UserControl_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var droppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Проверяем, что перетаскиваемые файлы являются .bin файлами
                if (droppedFiles.Where(file => Path.GetExtension(file).Equals(".bin", StringComparison.OrdinalIgnoreCase)).ToArray().Length > 0)
                {
                    if (this.DataContext is SoftwareUpdateViewModel vm)
                    {
                        if (vm.DropFileHandlerCommand != null && vm.DropFileHandlerCommand.CanExecute(droppedFiles))
                        {
                            vm.DropFileHandlerCommand.Execute(droppedFiles);
                        }
                    }
                }
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Задаем фильтр для открытия файлов только с расширением .bin
            openFileDialog.Filter = "Bin files (*.bin)|*.bin";

            // Отображаем диалоговое окно для выбора файла
            bool? result = openFileDialog.ShowDialog();

            if (result == true)
            {
                // The single chosen path is wrapped in an array so the command gets the same
                // argument type as it does from a drop.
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
}
