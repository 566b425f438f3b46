using Microsoft.Extensions.Hosting;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Views.Pages;
using RecoveryTools.Views.Windows;
using ReliableRequestLib;
using System.Windows;
using Wpf.Ui;

namespace RecoveryTools.Services
{
    /// <summary>
    /// Opens the main window when the host starts. Stopping does nothing.
    /// </summary>
    public class ApplicationHostService : IHostedService
    {
        private readonly IServiceProvider _serviceProvider;
        private INavigationWindow _navigationWindow = null!;
        private readonly IApplicationLogs _logs;
        private readonly ReliableRequest _request;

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
            }

            await Task.CompletedTask;
        }
    }
}
