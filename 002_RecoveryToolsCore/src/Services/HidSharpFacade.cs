/*
 * Joins the device manager, packet transceiver, response awaiter and board initializer behind one
 * entry point. Initial stores the IDs, starts the manager and registers a listener that starts or
 * stops it on matching plug and unplug events. On each connection the facade subscribes to
 * incoming packets, raises OnOpenDevice, creates a fresh cancellation source and runs board
 * initialization inside the Connected handler. On disconnect it unsubscribes, raises
 * OnCloseDevice, and cancels and disposes that source. Each received packet goes both to
 * PacketReceived subscribers and to the initializer.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;


namespace RecoveryTools.Core.Services
{
    public class HidSharpFacade : IHidSharpFacade
    {
        public event Action? OnOpenDevice;
        public event Action? OnCloseDevice;
        public event Action<byte[]> OnGetStructsBoard;
        public event Action<byte[]>? PacketReceived;

        private readonly IDeviceManager _devMgr;
        private readonly IPacketTransceiver _transceiver;
        private readonly IResponseAwaiter _awaiter;
        private readonly IBoardInitializer _initializer;

        private int _vidHex;
        private int _pidHex;
        /// <summary>
        /// Set only between Connected and Disconnected; null means no board is connected.
        /// </summary>
        private CancellationTokenSource? _cts;

        public HidSharpFacade(
            IDeviceManager devMgr,
            IPacketTransceiver transceiver,
            IResponseAwaiter awaiter,
            IBoardInitializer initializer)
        {
            _devMgr = devMgr;
            _transceiver = transceiver;
            _awaiter = awaiter;
            _initializer = initializer;

            _devMgr.Connected += () =>
            {
                // Subscribed before initialization so that replies during initialization reach the
                // initializer through OnPacket; the Disconnected handler removes it, so it stays
                // attached once per connection.
                _transceiver.PacketReceived += OnPacket;

                OnOpenDevice?.Invoke();

                _cts = new CancellationTokenSource();

                // Runs synchronously inside the handler, so the thread that raised Connected waits
                // until initialization returns.
                var (valid, data) = _initializer.InitializeAsync(2000, _cts.Token, true);
                // OnGetStructsBoard fires only when the initializer reports valid data.
                if (valid) OnGetStructsBoard?.Invoke(data);
            };
            _devMgr.Disconnected += () =>
            {
                _transceiver.PacketReceived -= OnPacket;

                OnCloseDevice?.Invoke();

                // Cancelling stops any initialization still using the token, and clearing the
                // field makes InitializeBoardAsync see no board.
                _cts!.Cancel();
                _cts!.Dispose();
                _cts = null;
            };
        }
        public void Initial(int vidHex, int pidHex)
        {
            _vidHex = vidHex;
            _pidHex = pidHex;
            this.Start();
            // The listener calls Start when a matching device is plugged in and Stop when it is
            // removed, which restarts the manager's watch loop after each replug.
            var listener = new DeviceListenerChanged.DeviceNotificationListener(
                                new DeviceListenerChanged.TargetVidPid(vidHex, pidHex),
                                new DeviceListenerChanged.DevineInterface(
                                    allSamePath: true,
                                    includeAllSerialNumber: false,
                                    includeAllInterfaces: true
                                    )
                                );
            listener.DeviceMatchedConnected += () => this.Start();
            listener.DeviceMatchedDisconnected += () => this.Stop();
            Task.Delay(50).GetAwaiter().GetResult();
        }
        private void Start()
        {
            _devMgr.Start(_vidHex, _pidHex);
        }
        private void Stop()
        {
            _devMgr.Stop();
        }
        public (bool, byte[]) InitializeBoardAsync(int timeout, bool fullInit = true)
        {
            // With no board connected the token is already cancelled, so the initializer fails.
            return _initializer.InitializeAsync(timeout, _cts?.Token ?? new CancellationToken(true), fullInit);
        }

        public void SendPacket(byte[] data)
        {
            // Sends without waiting: the data gets its length prefix and is written directly, with
            // no reply matching.
            _transceiver.SendRaw(BuildPacketHelper.PrependLength(data));
        }
        public byte[] SendPacketAsync(byte[] data, int timeout)
        {
            // The awaiter adds the length prefix and matches the reply by the data's first byte.
            return _awaiter.SendAndWaitAsync(data, timeout);
        }

        private void OnPacket(byte[] data)
        {
            PacketReceived?.Invoke(data);
            // Subscribers see the packet first, then the initializer.
            _initializer.RecipientSendPacket(data);
        }
    }
}
