/*
 * Reads and writes length-prefixed packets over the device manager's current stream. Once
 * listening starts, a background task pushes each received packet body to PacketReceived
 * subscribers. Each packet begins with a two-byte little-endian total length that counts itself,
 * and callers get only the body after it.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;

namespace RecoveryTools.Core.Services
{
    public class HidPacketTransceiver : IPacketTransceiver
    {
        public event Action<byte[]>? PacketReceived;
        private readonly IDeviceManager _devMgr;
        private readonly IHidSharpLogs _logs;

        /// <summary>
        /// Looked up on every use, so reads and writes go to whatever stream the manager holds at
        /// that moment, including after a reconnect.
        /// </summary>
        private HidSharp.DeviceStream? _stream => _devMgr.Stream!;
        private SemaphoreSlim _semaphore = new(1, 1);

        public HidPacketTransceiver(IDeviceManager devMgr, IHidSharpLogs logs)
        {
            _devMgr = devMgr;
            _logs = logs;
        }

        public void SendRaw(byte[] buffer)
        {
            _stream!.Write(buffer, 0, buffer.Length);
            // The write comes first, so a write that throws is never logged.
            _logs.AddSendLog(buffer);
        }

        public byte[] ReadRaw()
        {
            byte[] lenBuf = new byte[2];
            int total = 0;
            // Read may return fewer bytes than asked for, so this loops until both length bytes
            // arrive; a zero or negative count ends the read with an empty result.
            while (total < lenBuf.Length)
            {
                int n = _stream!.Read(lenBuf, total, lenBuf.Length - total);
                if (n <= 0) return []; // таймаут/ничего не пришло
                total += n;
            }
            // Example: bytes 0x05, 0x00 give a total of 5, leaving a 3-byte body to read.
            int packetTotal = lenBuf[0] | (lenBuf[1] << 8);

            // A total of 0 or 1 can't even cover the two prefix bytes, so the packet is dropped.
            if (packetTotal < 2) return []; // некорректная длина

            int bodyLength = packetTotal - 2;
            byte[] body = new byte[bodyLength];
            total = 0;
            while (total < bodyLength)
            {
                int n = _stream!.Read(body, total, bodyLength - total);
                if (n <= 0) return [];
                total += n;
            }

            // The log gets the whole packet with its prefix, while the caller receives only the
            // body.
            byte[] fullPacket = new byte[packetTotal];
            fullPacket[0] = lenBuf[0];
            fullPacket[1] = lenBuf[1];
            Array.Copy(body, 0, fullPacket, 2, body.Length);
            _logs.AddGottenLog(fullPacket);
            return body;
        }

        public void StartListening(CancellationToken token)
        {
            Task.Run(() =>
            {
                // Runs until the device closes or the token is cancelled. Read exceptions are
                // swallowed and the loop retries, and empty results from timeouts or bad lengths
                // are not forwarded.
                while (_devMgr.IsOpen && !token.IsCancellationRequested)
                {
                    try
                    {
                        var packet = ReadRaw();
                        if (packet.Length > 0)
                            PacketReceived?.Invoke(packet);
                    }
                    catch { }
                }
            }, token);
        }
    }
}
