/*
 * Builds one generic host whose container registers the core services, a hosted service and, as
 * singletons, nearly all windows, pages and view models, with only SchedulerWindow and
 * HidSharpLogs made anew on each request. On startup the saved theme is applied first,
 * BoardManagerViewModel is then resolved so it exists early, and only after that is the host
 * started, which runs the hosted service. Several view models are registered once and exposed
 * again through an interface by a factory, so the core and the views share one object. On exit the
 * host is stopped before it is disposed.
 */
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Helpers;
using RecoveryTools.Model;
using RecoveryTools.Services;
using RecoveryTools.ViewModels.BoardSettings;
using RecoveryTools.ViewModels.Header;
using RecoveryTools.ViewModels.Pages.ApplicationLogs;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Connections;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Scheduler;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Setting;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SystemSettings;
using RecoveryTools.ViewModels.Pages.M3City.Settings.WebInterface;
using RecoveryTools.ViewModels.Pages.SoftUpdate;
using RecoveryTools.ViewModels.Pages.UpdateBoardProgress;
using RecoveryTools.ViewModels.Windows;
using RecoveryTools.Views.Components;
using RecoveryTools.Views.Pages;
using RecoveryTools.Views.Pages.BoardSettings;
using RecoveryTools.Views.Pages.LogsApp;
using RecoveryTools.Views.Pages.M3City.Accidents;
using RecoveryTools.Views.Pages.M3City.Algorithm;
using RecoveryTools.Views.Pages.M3City.AlgorithmPage;
using RecoveryTools.Views.Pages.M3City.Connections;
using RecoveryTools.Views.Pages.M3City.Scheduler;
using RecoveryTools.Views.Pages.M3City.Settings;
using RecoveryTools.Views.Pages.M3City.Settings.SettingsItem;
using RecoveryTools.Views.Pages.M3City.SystemSetting;
using RecoveryTools.Views.Pages.M3City.WebInterface;
using RecoveryTools.Views.Pages.Setting;
using RecoveryTools.Views.Windows;
using Wpf.Ui;
using Wpf.Ui.Abstractions;
using Wpf.Ui.Appearance;

namespace RecoveryTools;

/// <summary>
/// The start: a host whose container builds every window, page and view model; its hosted
/// ApplicationHostService opens the main window.
/// </summary>
public partial class App
{
    /// <summary>
    /// Built in the field initializer, so the container is ready when OnStartup runs; Build itself
    /// starts no hosted service, which waits for Start.
    /// </summary>
    private readonly IHost _host = Host.CreateDefaultBuilder()
        .ConfigureServices((_, services) =>
        {
            services.AddCoreServices();
            // Its StartAsync runs inside _host.Start() in OnStartup, so only after the theme has
            // been applied and BoardManagerViewModel made.
            services.AddHostedService<ApplicationHostService>();

            // The program's view models that the core reaches through its interfaces: one instance
            // each, the same for the interface and the class.
            services.AddSingleton<ApplicationLogsViewModel>();
            // The factory hands back the concrete singleton; registering
            // AddSingleton<IApplicationLogs, ApplicationLogsViewModel>() instead would build a
            // second, separate instance, and entries written through the interface would not reach
            // the object resolved by its class.
            services.AddSingleton<IApplicationLogs>(sp => sp.GetRequiredService<ApplicationLogsViewModel>());
            services.AddSingleton<HidSharpLogsViewModel>();
            // HidSharpLogs windows are transient but every one receives this single view model, so
            // what it holds outlives each window that is closed and opened again.
            services.AddSingleton<IHidSharpLogs>(sp => sp.GetRequiredService<HidSharpLogsViewModel>());
            services.AddSingleton<UpdateBoardProgressViewModel>();
            services.AddSingleton<IUpdateBoardProgress>(sp => sp.GetRequiredService<UpdateBoardProgressViewModel>());

            services.AddSingleton<MainWindow>();
            // INavigationWindow resolves to the very MainWindow singleton above, so a consumer of
            // the interface and a consumer of the class get the same window.
            services.AddSingleton<INavigationWindow>(sp => sp.GetRequiredService<MainWindow>());
            services.AddSingleton<MainWindowViewModel>();
            services.AddSingleton<INavigationViewPageProvider, NavigationViewPageProvider>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<IThemeService, ThemeService>();
            services.AddSingleton<Header>();
            services.AddSingleton<HeaderViewModel>();
            services.AddSingleton<UpdateBoardProgress>();
            services.AddSingleton<PageEnable>();

            // Pages and their view models: one each, since the view models subscribe for good.
            services.AddSingleton<SoftwareUpdatePage>();
            // Its constructor subscribes to BoardInfo.FirmwareUpdate and
            // IHidSharpFacade.OnCloseDevice without unsubscribing; under a transient registration
            // every earlier instance would still clear and reload its own lists on each board
            // event.
            services.AddSingleton<SoftwareUpdateViewModel>();
            services.AddSingleton<SettingsPage>();
            services.AddSingleton<SettingsViewModel>();
            services.AddSingleton<ApplicationLogs>();
            services.AddSingleton<BoardManager>();
            // Also resolved directly in OnStartup before the host starts; being a singleton, that
            // early instance is the one any later resolve returns.
            services.AddSingleton<BoardManagerViewModel>();

            services.AddSingleton<AlgorithmWrapperPage>();
            services.AddSingleton<WinterSummerMode>();
            services.AddSingleton<WinterSummerModeViewModel>();
            services.AddSingleton<TimingSettingsPage>();
            services.AddSingleton<TimingSettingsViewModel>();
            services.AddSingleton<FanSettings>();
            services.AddSingleton<FanSettingsViewModel>();
            services.AddSingleton<SupplyFanSettingsPage>();
            services.AddSingleton<SupplyFanSettingsViewModel>();
            services.AddSingleton<ExhaustFanSettingsPage>();
            services.AddSingleton<ExhaustFanSettingsViewModel>();
            services.AddSingleton<PIRegulatorPage>();
            services.AddSingleton<PIRegulatorViewModel>();
            services.AddSingleton<ElectricModePage>();
            services.AddSingleton<ElectricModeViewModel>();
            services.AddSingleton<OtherSettingsPage>();
            services.AddSingleton<OtherSettingsViewModel>();
            services.AddSingleton<HeaterSettings>();
            services.AddSingleton<HeaterSettingsViewModel>();
            services.AddSingleton<SetpointInit>();
            services.AddSingleton<SetpointInitViewModel>();

            // A group header with no view model, so unlike its neighbours it is registered on its
            // own.
            services.AddSingleton<SettingWrapperPage>();
            services.AddSingleton<NameSettingsPage>();
            services.AddSingleton<NameSettingsViewModel>();
            services.AddSingleton<TimeSettingsPage>();
            services.AddSingleton<TimeSettingsViewModel>();
            services.AddSingleton<ControllerModePage>();
            services.AddSingleton<ControllerModeViewModel>();

            services.AddSingleton<ConnectionWrapperPage>();
            services.AddSingleton<EthernetSettingsPage>();
            services.AddSingleton<EthernetSettingsViewModel>();
            services.AddSingleton<ModbusSettingsPage>();
            services.AddSingleton<ModbusSettingsViewModel>();
            services.AddSingleton<WebInterfacePage>();
            services.AddSingleton<WebInterfaceViewModel>();

            services.AddSingleton<AccidentWrapperPage>();
            services.AddSingleton<AccidentDI1>();
            services.AddSingleton<AccidentDI1ViewModel>();
            services.AddSingleton<AccidentDI2>();
            services.AddSingleton<AccidentDI2ViewModel>();
            services.AddSingleton<AccidentDI3>();
            services.AddSingleton<AccidentDI3ViewModel>();
            services.AddSingleton<AccidentDI4>();
            services.AddSingleton<AccidentDI4ViewModel>();
            services.AddSingleton<AccidentDI5>();
            services.AddSingleton<AccidentDI5ViewModel>();
            services.AddSingleton<AccidentNTC1>();
            services.AddSingleton<AccidentNTC1ViewModel>();
            services.AddSingleton<AccidentNTC3>();
            services.AddSingleton<AccidentNTC3ViewModel>();
            services.AddSingleton<TemperatureHigher>();
            services.AddSingleton<TemperatureHigherViewModel>();
            services.AddSingleton<TemperatureLess>();
            services.AddSingleton<TemperatureLessViewModel>();

            services.AddSingleton<SystemSettingsPage>();
            services.AddSingleton<SystemSettingsViewModel>();
            services.AddSingleton<SchedulerPage>();
            services.AddSingleton<SchedulerPageViewModel>();

            // A closed window cannot be shown again, so each opening gets a new one.
            services.AddTransient<SchedulerWindow>();
            services.AddTransient<HidSharpLogs>();
        })
        .Build();

    /// <summary>
    /// The saved theme is applied, then the host starts on the UI thread (the main window and the log
    /// view model are made there).
    /// </summary>
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // LoadThemeConfig may return null; then nothing is applied and the theme is left as it
        // was.
        var theme = _host.Services.GetRequiredService<IConfigThemeManager>().LoadThemeConfig();
        if (theme != null)
        {
            ApplicationThemeManager.Apply(theme.Theme);
            // True only for ApplicationTheme.Light; Dark, HighContrast or any other value passes
            // false.
            CustomIconHelper.Instance.UpdateProperty(theme.Theme == ApplicationTheme.Light);
        }
        // Made at the start so auto-save keeps each written configuration before its page is shown.
        _host.Services.GetRequiredService<BoardManagerViewModel>();
        // Start blocks until each hosted service's StartAsync completes, running it here on the UI
        // thread.
        _host.Start();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Stopping first lets hosted services end while the container's services still exist;
        // Dispose then disposes the container and the disposable singletons it created.
        _host.StopAsync().GetAwaiter().GetResult();
        _host.Dispose();
        base.OnExit(e);
    }
}
