/*
 * Turns the transceiver's one-way packet stream into request-and-reply calls. A semaphore allows
 * one outstanding request at a time, and the request's first byte is its ID. ProcessPacket signals
 * the waiter registered under that ID when a packet with the same first byte arrives, and the
 * reply is handed over through the second dictionary. Packets whose ID has no waiter are dropped.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;
using System.Collections.Concurrent;

namespace RecoveryTools.Core.Services
{
    public class ResponseAwaiter : IResponseAwaiter
    {
        private readonly IPacketTransceiver _transceiver;
        private readonly IApplicationLogs _logs;
        private readonly SemaphoreSlim _semaphore = new(1, 1);

        // храним ожидающие запросы: ID пакета → событие ожидания
        private readonly ConcurrentDictionary<byte, AutoResetEvent> _responseWaiters = new();

        // буфер ответов: ID пакета → данные
        private readonly ConcurrentDictionary<byte, byte[]> _responses = new();

        public ResponseAwaiter(IPacketTransceiver transceiver, IApplicationLogs logs)
        {
            _logs = logs;
            _transceiver = transceiver;
            _transceiver.PacketReceived += ProcessPacket;
        }

        public byte[] SendAndWaitAsync(byte[] data, int timeout)
        {
            // The ID is data[0], so null or empty data is rejected.
            if (data == null || data.Length == 0)
                throw new ArgumentException(nameof(data));

            // A second caller blocks here until the first request finishes, even when the IDs
            // differ.
            _semaphore.Wait();
            try
            {
                byte requestId = data[0];

                // A new event per request, released and unregistered when the request ends.
                using var waiter = new AutoResetEvent(false);
                // Registered before sending, so a reply that arrives quickly still finds its
                // waiter.
                _responseWaiters[requestId] = waiter;

                _transceiver.SendRaw(BuildPacketHelper.PrependLength(data));

                // On timeout the method logs a warning and returns an empty array, which callers
                // treat as failure.
                if (!waiter.WaitOne(timeout))
                {
                    _logs.AddWarningLog($"Timeout ожидания ответа для пакета ID={requestId} ({timeout} мс)", typeof(ResponseAwaiter) + "SendAndWaitAsync");
                    return [];
                }

                if (_responses.TryRemove(requestId, out var response))
                    return response;
            }
            finally
            {
                // Removes the waiter and any late reply, so a packet arriving after this finds no
                // waiter and is dropped.
                _responses.TryRemove(data[0], out _);
                _responseWaiters.TryRemove(data[0], out _);
                _semaphore.Release();
            }
            return [];
        }

        private void ProcessPacket(byte[] packet)
        {
            if (packet.Length == 0) return;

            byte requestId = packet[0];
            // TryRemove lets only the first reply per request signal; later duplicates are
            // dropped.
            if (!_responseWaiters.TryRemove(requestId, out var waiter))
                return; // ответ не ожидается

            // сохраняем пакет и даём сигнал
            _responses[requestId] = packet;
            waiter.Set();
        }
    }
}
