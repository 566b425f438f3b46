/*
 * Serves as the application's main window: it hosts the navigation view, follows the system theme
 * with a Mica backdrop and registers itself as an observer. The constructor connects the view
 * model's menu-refresh and navigate events to the navigation control. Certain observer messages
 * become popups. ShowPopup queues them behind a one-slot semaphore, so only one popup is on screen
 * at a time, and each popup's Closed event lets the next one in. Closing is refused while
 * ViewModel.IsFlashed is true, and once the window has closed the whole application shuts down.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using ContentFontSizeChanged;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Services;
using RecoveryTools.ViewModels.Windows;
using Wpf.Ui;
using Wpf.Ui.Abstractions;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Frame = System.Windows.Controls.Frame;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;


namespace RecoveryTools.Views.Windows;

public partial class MainWindow : FluentWindow, INavigationWindow, IObserver
{
    /// <summary>
    /// Set in the constructor and replaced by SetServiceProvider.
    /// </summary>
    private System.IServiceProvider _provider;
    /// <summary>
    /// Initial and maximum count are both 1, so a second ShowPopup call waits in WaitAsync until
    /// the current popup has closed and Release runs.
    /// </summary>
    private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    private double _initialHeight = 650;

    public MainWindow(MainWindowViewModel viewModel,
        INavigationViewPageProvider navigationViewPageProvider,
        INavigationService navigationService,
        IObservable observable,
        System.IServiceProvider provider,
        Components.Header header,
        Components.UpdateBoardProgress progress)
    {
        // Reads ContentSizeChanged.Instance and discards the value, so whatever that access sets
        // up happens before the XAML is built.
        _ = ContentSizeChanged.Instance;
        Progress = progress;
        Header = header;
        ViewModel = viewModel;
        // The window is its own data context, so XAML bindings reach the view model, header and
        // progress through these properties, which are assigned just above.
        DataContext = this;

        _provider = provider;
        observable.AddObserver(this);

        SystemThemeWatcher.Watch(
            this, WindowBackdropType.Mica, true);
        // Must come before SetPageService and SetNavigationControl, because both cast
        // RootNavigation.Content, which exists only after the XAML loads.
        InitializeComponent();
        SetPageService(navigationViewPageProvider);

        // Uses the CancelEventArgs overload of CloseWindow, which can veto the close.
        Closing += CloseWindow;

        //Создание навигационной панели
        navigationService.SetNavigationControl((NavigationView)RootNavigation.Content);
        ViewModel.UpdateMenuInvoke += UpdateTextMenu;
        ViewModel.Navigate += Navigate;
    }

    public INavigationView GetNavigation() => (NavigationView)RootNavigation.Content;

    /// <summary>
    /// Перейти на определенную страницу
    /// </summary>
    /// <param name="pageType">Тип страницы (полное имя включая namespace )</param>
    /// <returns>Удалось ли перейти на страницу.</returns>
    public bool Navigate(Type pageType)
    {
        return ((NavigationView)RootNavigation.Content).Navigate(pageType);
    }

    /// <summary>
    /// Сервис страниц
    /// </summary>
    public void SetPageService(INavigationViewPageProvider navigationViewPageProvider)
    {
        ((NavigationView)RootNavigation.Content).SetPageProviderService(navigationViewPageProvider);
    }

    public MainWindowViewModel ViewModel { get; }
    public Components.Header Header { get; }
    public Components.UpdateBoardProgress Progress { get; }
    public BreadcrumbBar BreadcrumbBar { get; } = new BreadcrumbBar();


    /// <summary>
    /// Показать окно
    /// </summary>
    public void ShowWindow() => Show();

    /// <summary>
    /// Закрыть окно
    /// </summary>
    public void CloseWindow() => Close(); //WINDOW CLOSE

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        // Gracefully shutdown the application
        Application.Current.Shutdown();
    }

    public void SetServiceProvider(IServiceProvider serviceProvider)
    {
        _provider = serviceProvider;
    }

    /// <summary>
    /// When IsFlashed is false the close goes ahead untouched; otherwise a warning is shown and
    /// e.Cancel stops the close.
    /// </summary>
    public void CloseWindow(object sender, CancelEventArgs e)
    {
        if (!ViewModel.IsFlashed)
        {
            return;
        }

        MessageBox.Show(
            "Вы не можете закрыть окно, пока идет процесс обновления",
            "Предупреждение",
            MessageBoxButton.OK,
            MessageBoxImage.Warning);
        e.Cancel = true;
    }

    /// <summary>
    /// objs is { text, success }: a success or an error message. Null or any other shape: no
    /// text. The popup slides in by 100.
    /// </summary>
    public void ShowPopup(object?[] objs)
    {
        // Runs on a thread-pool task so the caller returns at once; three quick messages, for
        // example, appear one after another, each after the previous popup closes.
        Task.Run(async () =>
        {
            // Захватываем семафор (блокируем вход в секцию)
            await _semaphore.WaitAsync();

            try
            {
                var tcs = new TaskCompletionSource();

                // Popup windows and this window's events belong to the UI thread, so building and
                // wiring the popup is marshalled there with a synchronous Invoke.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    EventHandler handler = (_, _) =>
                    {
                        tcs.TrySetResult();
                    };

                    var popup = new Popup();
                    popup.Opacity = 0;
                    // The popup is shown fully transparent first, then made visible only after its
                    // position is computed, so it is never seen at a default location.
                    popup.Show();

                    // The list pattern needs at least a string followed by a bool; any elements
                    // after those two are ignored by the slice.
                    if (objs is [string text, bool success, ..])
                    {
                        if (success)
                            popup.InitSuccessfully(text);
                        else
                            popup.InitError(text);
                    }
                    // Starts the slide animation, whose completion closes the popup and so fires
                    // the Closed handler that completes tcs.
                    popup.Popup_Init(100);

                    // Owner must be set before UpdatePopupPosition, which only moves the popup
                    // when its Owner is a Window.
                    popup.Owner = this;
                    // These handlers keep the popup pinned to the window's bottom-right corner
                    // when the window is activated, resized or moved.
                    Activated += (_, _) => popup.UpdatePopupPosition();
                    SizeChanged += (_, _) => popup.UpdatePopupPosition();
                    LocationChanged += (_, _) => popup.UpdatePopupPosition();
                    popup.Closed += handler;

                    popup.UpdatePopupPosition();

                    popup.Topmost = true;
                    popup.Opacity = 1;
                    popup.Show();
                });


                // Keeps the semaphore until the popup closes, which is 1.6 s after the animation
                // starts: the return slide begins at 1.25 s and lasts 0.35 s.
                await tcs.Task;
            }
            finally
            {
                // Освобождаем семафор, чтобы следующее окно могло отобразиться
                _semaphore.Release();
            }
        });
    }


    /// <summary>
    /// Publishes the width once after layout and again on every size change.
    /// </summary>
    private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
    {
        UpdateWindowSize();

        this.SizeChanged += (s, e) =>
        {
            this.UpdateWindowSize();
        };
    }

    private void UpdateWindowSize()
    {
        WindowSizeManager.Instance.WindowWidth = ActualWidth;
    }

    private void UpdateTextMenu()
    {
        ((NavigationView)RootNavigation.Content).UpdateAutoSuggestBoxSuggestions();
    }
    /// <summary>
    /// Clears the back history before going to SoftwareUpdatePage, so that page starts a fresh
    /// journal.
    /// </summary>
    private void Navigate()
    {
        ((NavigationView)RootNavigation.Content).Journal.Clear();
        Navigate(typeof(Pages.SoftwareUpdatePage));
    }

    /// <summary>
    /// The messages that carry { text, success } are shown as popups.
    /// </summary>
    public void Update<T>(T message, object msg)
    {
        // Only these six message kinds produce a popup, and all others are ignored; a msg that is
        // not an object[] arrives as null.
        if (message is Core.Enums.Message.SnackbarMessage or Core.Enums.Message.Snackbar or Core.Enums.Message.Confirm
            or Core.Enums.Message.NotificationCallActive or Core.Enums.Message.ErrorDialogControl or Core.Enums.Message.UpdateStatisticAsync)
        {
            ShowPopup(msg as object[]);
        }
    }
}
