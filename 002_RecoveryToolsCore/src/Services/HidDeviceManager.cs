/*
 * Polls the local HID device list on a background task until a device with the requested vendor
 * and product IDs appears, opens a stream to it and raises Connected. Stop cancels the poll,
 * closes the stream and raises Disconnected if a device was open. Start and Stop take one lock
 * around the shared flag, stream and cancellation source. Once a readable device is open the watch
 * loop ends, so picking up a later replug needs Stop followed by Start again.
 */
using HidSharp;
using RecoveryTools.Abstractions.Core;

namespace RecoveryTools.Core.Services
{
    public class HidDeviceManager(IApplicationLogs logs) : IDeviceManager
    {
        /// <summary>
        /// Created anew by each Start that runs; Stop cancels it so the watch loop ends at its next
        /// check.
        /// </summary>
        private CancellationTokenSource? _cts;

        private int _vid;
        private int _pid;
        private Device? _device;
        /// <summary>
        /// Second stop signal read by the watch loop alongside the token; Start clears it.
        /// </summary>
        private bool _isStopping;

        public event Action? Connected;
        public event Action? Disconnected;
        public bool IsOpen { get; private set; } = false;

        private readonly object _lock = new(); // объект, который может быть захвачен только одним потоком за раз.
        private IApplicationLogs _logs = logs;

        public DeviceStream? Stream { get; set; }

        public void Start(int vid, int pid)
        {
            lock (_lock)
            {
                // A device that is already open keeps its stream, and the call changes nothing.
                if (IsOpen)
                    return;

                _vid = vid;
                _pid = pid;
                _isStopping = false;


                _cts = new CancellationTokenSource();
                var token = _cts.Token;
                Task.Run(() => WatchLoop(token)); // Запускаем воркер в отдельном потоке
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _isStopping = true;
                _cts?.Cancel();

                // The stream is closed before the IsOpen check, so it is closed even when the flag
                // was already cleared.
                Stream?.Close();

                // Disconnected fires only when a device was open, so repeated Stop calls raise it
                // at most once.
                if (!IsOpen) return;
                IsOpen = false;
                Disconnected?.Invoke();
            }
        }

        private void WatchLoop(CancellationToken token)
        {
            while (!_isStopping && !token.IsCancellationRequested)
            {
                try
                {
                    // After a connection the loop leaves here on its next pass, so it stops
                    // polling while the device stays open.
                    if (IsOpen)
                        break;

                    // The first matching HID device wins; any others with the same IDs are
                    // ignored.
                    var device = DeviceList.Local
                                   .GetDevices(DeviceTypes.Hid)
                                   .FirstOrDefault(d => MatchesVidPid(d, _vid, _pid));

                    if (device != null)
                    {
                        _device = device;
                        Stream = device.Open();
                        IsOpen = true;
                        Connected?.Invoke();
                    }
                }
                catch (Exception ex)
                {
                    // Open failures are logged, and polling resumes after the delay below.
                    _logs.AddErrorLog("Ошибка при открытии устройства - " + ex.Message, "");
                }

                if (!IsOpen)
                {
                    // Waits 200 ms between scans while nothing is open, blocking the worker
                    // thread.
                    Task.Delay(200).GetAwaiter().GetResult();
                    continue;
                }
                // A stream that can't be read counts as a disconnect: it is closed, Disconnected
                // fires and polling starts again.
                if (!Stream!.CanRead)
                {
                    Stream.Close();
                    IsOpen = false;
                    Disconnected?.Invoke();
                    continue;
                }
            }
        }

        private bool MatchesVidPid(Device d, int vid, int pid)
        {
            // Only HidDevice instances can match; other device types never do.
            return d is HidDevice hid && hid.VendorID == vid && hid.ProductID == pid;
        }
    }
}
