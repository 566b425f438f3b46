/*
 * Password field whose inner elements forward their Loaded, PreviewKeyDown and PreviewTextInput
 * events to handlers that the parent supplies through dependency properties. Because the handlers
 * are property values rather than XAML event hooks, a view can bind or style them, and an unset
 * handler lets the event pass with no action. PasswordReadText binds two-way by default, so its
 * text flows back to the source without Mode=TwoWay in the binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RecoveryTools.ViewModels.Pages.SoftUpdate;

namespace RecoveryTools.Views.Components
{
    /// <summary>
    /// Interaction logic for PasswordBoxButton.xaml
    /// </summary>
    public partial class PasswordBoxButton : UserControl
    {
        public PasswordBoxButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler delegates are stored as dependency property values with a null default, which is
        /// why each forwarding method below invokes them with a null check.
        /// </summary>
        public static readonly DependencyProperty PreviewKeyDownCallbackProperty =
            DependencyProperty.Register(nameof(PreviewKeyDownCallback), typeof(KeyEventHandler), typeof(PasswordBoxButton), new PropertyMetadata(default));

        public static readonly DependencyProperty LoadedCallbackProperty =
            DependencyProperty.Register(nameof(LoadedCallback), typeof(RoutedEventHandler), typeof(PasswordBoxButton), new PropertyMetadata(default));

        public static readonly DependencyProperty PreviewTextInputCallbackProperty =
            DependencyProperty.Register(nameof(PreviewTextInputCallback), typeof(TextCompositionEventHandler), typeof(PasswordBoxButton), new PropertyMetadata(default));

        /// <summary>
        /// Starts as an empty string, not null, so the bound text shows empty until the source
        /// supplies a value.
        /// </summary>
        public static readonly DependencyProperty PasswordReadTextProperty =
            DependencyProperty.Register(nameof(PasswordReadText), typeof(string), typeof(PasswordBoxButton), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Defaults to false, and unlike PasswordReadText it is not two-way by default, so a
        /// binding that must write back needs an explicit mode.
        /// </summary>
        public static readonly DependencyProperty ActiveReadPasswordButtonProperty =
        DependencyProperty.Register(nameof(ActiveReadPasswordButton), typeof(bool), typeof(PasswordBoxButton), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Registered with a null default, so the command stays unset until a binding or setter
        /// supplies one.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(PasswordBoxButton), new PropertyMetadata(default));

        public KeyEventHandler? PreviewKeyDownCallback
        {
            get => (KeyEventHandler?)GetValue(PreviewKeyDownCallbackProperty);
            set => SetValue(PreviewKeyDownCallbackProperty, value);
        }

        public RoutedEventHandler? LoadedCallback
        {
            get => (RoutedEventHandler?)GetValue(LoadedCallbackProperty);
            set => SetValue(LoadedCallbackProperty, value);
        }

        public TextCompositionEventHandler? PreviewTextInputCallback
        {
            get => (TextCompositionEventHandler?)GetValue(PreviewTextInputCallbackProperty);
            set => SetValue(PreviewTextInputCallbackProperty, value);
        }

        public string? PasswordReadText
        {
            get => (string?)GetValue(PasswordReadTextProperty);
            set => SetValue(PasswordReadTextProperty, value);
        }
        public bool ActiveReadPasswordButton
        {
            get => (bool)GetValue(ActiveReadPasswordButtonProperty);
            set => SetValue(ActiveReadPasswordButtonProperty, value);
        }
        public ICommand? Command
        {
            get => (ICommand?)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Each forwarder passes the original sender and event args unchanged, so a handler that
        /// sets e.Handled in a preview event stops routing just as a directly attached handler
        /// would.
        /// </summary>
        private void UIElement_OnPreviewTextInput(object sender, TextCompositionEventArgs e) => PreviewTextInputCallback?.Invoke(sender, e);

        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e) => LoadedCallback?.Invoke(sender, e);

        private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e) => PreviewKeyDownCallback?.Invoke(sender, e);
    }
}
