using System.Diagnostics;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Hosting;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Property;
using RecoveryTools.Views.Pages;
using RecoveryTools.Views.Windows;
using ReliableRequestLib;
using System.Windows;
using Wpf.Ui;

namespace RecoveryTools.Services
{
    /// <summary>
    /// Opens the main window when the host starts and checks for a newer program. Stopping does
    /// nothing.
    /// </summary>
    public class ApplicationHostService : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;
        private INavigationWindow _navigationWindow = null!;
        private readonly IApplicationLogs _logs;
        private readonly ReliableRequest _request;
        private const string UpdateInfoAddress = "https://firmware.example/download/RecoveryTools/version.json";

        public ApplicationHostService(IServiceProvider serviceProvider, IApplicationLogs logs, ReliableRequest request)
        {
            _serviceProvider = serviceProvider;
            _logs = logs;
            _request = request;
        }

        /// <summary>
        /// Triggered when the application host is ready to start the service.
        /// </summary>
        /// <param name="cancellationToken">Indicates that the start process has been aborted.</param>
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            await HandleActivationAsync();
        }

        /// <summary>
        /// Triggered when the application host is performing a graceful shutdown.
        /// </summary>
        /// <param name="cancellationToken">Indicates that the shutdown process should no longer be graceful.</param>
        public async Task StopAsync(CancellationToken cancellationToken)
        {
            await Task.CompletedTask;
        }


        private async Task HandleActivationAsync()
        {
            // A window is created only when no MainWindow is open, so a repeated start does not
            // open a second one.
            if (!Application.Current.Windows.OfType<MainWindow>().Any())
            {
                // Resolved from the service container so the window's dependencies are injected.
                _navigationWindow = (_serviceProvider.GetService(typeof(INavigationWindow)) as INavigationWindow)!;
                _navigationWindow!.ShowWindow();

                // Navigation happens after ShowWindow, with SoftwareUpdatePage as the first page.
                _navigationWindow.Navigate(typeof(SoftwareUpdatePage));

                // Not awaited: the host starts on the UI thread, which the check comes back to.
                _ = CheckUpdateAsync();
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Offers a newer program when the server has one; the prompt opens its download link.
        /// </summary>
        private async Task CheckUpdateAsync()
        {
            var bytes = await _request.GetAsyncBytes(UpdateInfoAddress, 2500, 3, null, log => _logs.AddWarningLog(log, typeof(ApplicationHostService).FullName!));
            if (bytes.Length == 0)
                return;

            ApplicationInfo? info = null;
            try
            {
                info = JsonSerializer.Deserialize<ApplicationInfo>(bytes, new JsonSerializerOptions(JsonSerializerDefaults.Web));
            }
            catch (JsonException ex)
            {
                _logs.AddWarningLog(ex.Message, typeof(ApplicationHostService).FullName!);
            }
            if (info is not { IsSeccuses: true } || !Version.TryParse(info.Version, out var version) ||
                version <= Assembly.GetExecutingAssembly().GetName().Version)
                return;

            var prompt = new UpdatePromptWindow { Title = $"{info.Name} {info.Version}", Owner = Application.Current.MainWindow };
            prompt.ShowDialog();
            if (prompt.Decision == UpdateDecision.Update)
                Process.Start(new ProcessStartInfo(info.Link) { UseShellExecute = true });
        }
    }
}
