using System.Runtime.InteropServices;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;

namespace RecoveryTools.Core.Services
{
    /// <summary>
    /// Starts reading packets for each connection, identifies the board and, with fullInit, reads
    /// its settings, limits and scheduler into the store; while main firmware is connected it
    /// keeps reading the board's status into DevState. Works on the transceiver and the awaiter
    /// only, since the facade is built on top of it.
    /// </summary>
    public class BoardInitializer : IBoardInitializer
    {
        private const int STATE_PERIOD = 1000;

        private readonly IPacketTransceiver _transceiver;
        private readonly IResponseAwaiter _awaiter;
        private readonly SettingsStore _store;
        private readonly IObservableProperty _observableProperty;
        private readonly IUpdateBoardProgress _progress;
        private readonly IApplicationLogs _logs;
        private readonly SynchronizationContext? _syncContext;
        private CancellationToken _listening;

        public BoardInitializer(IPacketTransceiver transceiver, IResponseAwaiter awaiter, SettingsStore store,
            IObservableProperty observableProperty, IUpdateBoardProgress progress, IApplicationLogs logs)
        {
            _transceiver = transceiver;
            _awaiter = awaiter;
            _store = store;
            _observableProperty = observableProperty;
            _progress = progress;
            _logs = logs;
            // The pages are told of new settings on the thread that built this, normally the UI
            // thread.
            _syncContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// The identification block is the reply without its id byte: 12-byte CPU id, board id,
        /// revision, type, protocol and CRC.
        /// </summary>
        public (bool valid, byte[] data) InitializeAsync(int timeout, CancellationToken token, bool fullInit)
        {
            try
            {
                // One read loop per connection, however often the board is initialised again.
                if (_listening != token)
                {
                    _listening = token;
                    _transceiver.StartListening(token);
                }

                var reply = _awaiter.SendAndWaitAsync([(byte)DeviceCmd.Identify], timeout);
                if (reply.Length < 18 || token.IsCancellationRequested)
                    return (false, []);
                byte[] block = reply[1..];

                // Only the main firmware (type 3) has settings and a status block.
                if (block[16] == 3)
                {
                    if (fullInit)
                        ReadSettings(timeout);
                    Task.Run(() => ReadStateLoop(token), token);
                }
                return (true, block);
            }
            catch (Exception ex)
            {
                _logs.AddErrorLog("Ошибка инициализации платы - " + ex.Message, typeof(BoardInitializer).FullName + ".InitializeAsync");
                return (false, []);
            }
        }

        public void RecipientSendPacket(byte[] data)
        {
            if (data.Length >= 3 && data[0] == (byte)DeviceCmd.UpdateProgress)
                _progress.SendProgress(data);
        }

        private void ReadSettings(int timeout)
        {
            if (TryRead(12, timeout, out devSettings_t dev) && TryRead(12, timeout, out devSettings_t comm))
                _store.UpdateDevSettings(dev, comm);
            if (TryRead((byte)DeviceCmd.ReciveMinSettings, timeout, out devSettings_t min))
                _store._minValueDevSettings = min;
            if (TryRead((byte)DeviceCmd.ReciveMaxSettings, timeout, out devSettings_t max))
                _store._maxValueDevSettings = max;
            if (TryRead((byte)DeviceCmd.ReciveSettings, timeout, out devSysSettings_t sys) &&
                TryRead((byte)DeviceCmd.ReciveSettings, timeout, out devSysSettings_t sysComm))
                _store.UpdateSysSettings(sys, sysComm);
            if (TryRead((byte)DeviceCmd.ReciveScheduler, timeout, out scheduler_t scheduler))
                SchedulerService.Instance.Scheduler = scheduler;

            if (_syncContext == null)
                _observableProperty.NotifyObserversProperty();
            else
                _syncContext.Post(_ => _observableProperty.NotifyObserversProperty(), null);
        }

        /// <summary>
        /// A reply shorter than the struct is refused rather than read past its end.
        /// </summary>
        private bool TryRead<T>(byte command, int timeout, out T value)
        {
            var reply = _awaiter.SendAndWaitAsync([command], timeout);
            bool whole = reply.Length > Marshal.SizeOf<T>();
            value = whole ? BoardEntitiesHandlerHelper.Deserialize<T>(reply) : default!;
            return whole;
        }

        private void ReadStateLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var reply = _awaiter.SendAndWaitAsync([(byte)DeviceCmd.ReciveState], STATE_PERIOD);
                    if (reply.Length > devState.data.Length)
                        DevState.Update(reply);
                }
                catch (Exception ex)
                {
                    _logs.AddWarningLog(ex.Message, typeof(BoardInitializer).FullName + ".ReadStateLoop");
                }
                // The connection's token is disposed on disconnect.
                try { token.WaitHandle.WaitOne(STATE_PERIOD); }
                catch (ObjectDisposedException) { return; }
            }
        }
    }
}
