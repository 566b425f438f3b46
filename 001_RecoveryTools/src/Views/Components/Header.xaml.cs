/*
 * Header bar that exposes its HeaderViewModel to XAML bindings and opens a ChangeLog window for
 * either the bootloader or the firmware link. Both buttons share one window field, so while the
 * last window created reports IsOpen, a click on either button does nothing.
 */
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using RecoveryTools.Models;
using RecoveryTools.ViewModels.Header;
using RecoveryTools.Views.Windows;

namespace RecoveryTools.Views.Components
{
    /// <summary>
    /// Interaction logic for Header.xaml
    /// </summary>
    public partial class Header : UserControl
    {
        public HeaderViewModel ViewModel { get; }
        public Header(HeaderViewModel vm)
        {
            ViewModel = vm;
            // DataContext is the control itself, so the XAML binds through ViewModel paths and to
            // the font size properties declared here.
            DataContext = this;
            InitializeComponent();
        }

        public static readonly DependencyProperty CustomMinFontSizeProperty =
    DependencyProperty.Register(nameof(CustomMinFontSize), typeof(double), typeof(Header), new PropertyMetadata(12D));

        public double CustomMinFontSize
        {
            get { return (double)GetValue(CustomMinFontSizeProperty); }
            set { SetValue(CustomMinFontSizeProperty, value); }
        }
        public static readonly DependencyProperty CustomMaxFontSizeProperty =
            DependencyProperty.Register(nameof(CustomMaxFontSize), typeof(double), typeof(Header), new PropertyMetadata(26D));
        public double CustomMaxFontSize
        {
            get { return (double)GetValue(CustomMaxFontSizeProperty); }
            set { SetValue(CustomMaxFontSizeProperty, value); }
        }



        /// <summary>
        /// Starts as a window built with an empty link so that IsOpen can be read on the first
        /// click without a null check.
        /// </summary>
        private ChangeLog _window = new ChangeLog("");

        private void Button_ClickBootLoader(object sender, RoutedEventArgs e)
        {
            if (_window.IsOpen) return;
            _window = new ChangeLog(ViewModel.UrlBootloader);
            _window.ShowWindow();
        }



        /// <summary>
        /// A new ChangeLog replaces the field on each accepted click, so the next IsOpen check
        /// looks at this latest window.
        /// </summary>
        private void Button_ClickFirmware(object sender, RoutedEventArgs e)
        {
            if (_window.IsOpen) return;
            _window = new ChangeLog( ViewModel.UrlFirmware);
            _window.ShowWindow();
        }
    }
}
