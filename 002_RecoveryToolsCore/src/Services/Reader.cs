/*
 * Reads settings, memory blocks, MD5 digests and erase results from the board by sending command
 * packets through the facade and waiting for the matching reply. A reply echoes the request ID in
 * its first byte, so payloads are copied from index 1. The int-returning methods use 0 for success
 * and -1 for failure, and they log exceptions instead of throwing. Chunk size and MD5 length come
 * from the current board layout. InitialBoardInfo combines ReadData and ReadMD5 to confirm the
 * stored image is complete before reporting its version and MD5.
 */
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities.Structs;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Services
{
    public class Reader : IReader
    {
        private readonly IHidSharpFacade _hidSharp;
        private readonly IApplicationLogs _logs;
        private readonly IServiceProvider _provider;
        /// <summary>
        /// Timeouts in milliseconds: one per read chunk and one for the erase reply.
        /// </summary>
        private const int READ_TIME_OUT = 1500;
        private const int ERASE_TIME_OUT = 3500;

        public Reader(IHidSharpFacade hidSharp, IApplicationLogs logs, IServiceProvider provider)
        {
            _hidSharp = hidSharp;
            _logs = logs;
            _provider = provider;
        }

        public T? ReadSettings<T>(byte command)
        {
            // scheduler_t takes its own path, with a 250 ms timeout and the deserializer's extra
            // flag set.
            if (typeof(T) == typeof(scheduler_t))
                return (T?)(object)ReadScheduler(command);

            try
            {
                // On a timeout the empty reply goes to the deserializer unchanged.
                var array = _hidSharp.SendPacketAsync([command], 2000);
                return BoardEntitiesHandlerHelper.Deserialize<T>(array);
            }
            catch (Exception ex)
            {
                _logs.AddWarningLog(ex.Message ?? "", typeof(IReader).FullName + ".ReadSettings");
            }
            // Any failure returns default(T), which is null for reference types.
            return default;
        }
        public T ReadScheduler<T>(byte[] arr)
        {
            try
            {
                return BoardEntitiesHandlerHelper.Deserialize<T>(arr, true);
            }
            catch (Exception ex)
            {
                _logs.AddWarningLog(ex.Message ?? "", typeof(IReader).FullName + ".ReadScheduler");
            }
            return default;
        }

        public int ReadData(int adr, int length, out byte[] data)
        {
            var board = _provider.GetRequiredService<BoardInfo>().GetBoard();

            data = new byte[length];

            // Ceiling division: a length of 600 with 256-byte chunks gives 3 requests.
            int iterations = (length + board.GetBoardFirmwareLength() - 1) / board.GetBoardFirmwareLength();
            int currentAddress = adr;
            int buffIndex = 0;

            for (int i = 0; i < iterations; i++)
            {
                // Every chunk is full size until the remaining length is smaller; 600 becomes 256,
                // 256, then 88.
                int chankLength = length > board.GetBoardFirmwareLength() ? board.GetBoardFirmwareLength() : length;
                byte[] requestPacket = BuildPacketHelper.CreateRequestPacket(currentAddress, chankLength);

                try
                {
                    byte[] array = _hidSharp.SendPacketAsync(requestPacket, READ_TIME_OUT);
                    // An empty reply uses up one iteration without copying anything, so the data
                    // can't complete and the method ends with -1.
                    if (array.Length != 0)
                    {
                        // Skips the echoed ID byte at index 0.
                        Array.Copy(array, 1, data, buffIndex, chankLength);

                        buffIndex += chankLength;
                        length -= chankLength;
                        // 0 is returned only once every requested byte has been copied.
                        if (length == 0) return 0;
                    }
                }
                catch (Exception ex)
                {
                    _logs.AddErrorLog("Ошибка чтения данных - " + ex.Message, typeof(IReader).FullName + ".ReadData");
                    return -1;
                }
            }
            return -1;
        }
        public int ReadErase(int address, int length, Action<int, bool> progress)
        {
            byte[] packet = BuildPacketHelper.BuildErasePacket(address, length);
            try
            {
                bool stop = false;
                // Progress runs on its own timer, 101 steps 25 ms apart (about 2.5 s), regardless
                // of the erase's real state. It jumps to 100 once a reply arrives, and runs on to
                // 100 even if no reply comes.
                Task.Run(() =>
                {
                    for (int i = 0; i <= 100; i++)
                    {
                        if (stop)
                        {
                            progress(100, (true));
                            return;
                        }
                        Task.Delay(25).GetAwaiter().GetResult();
                        progress(i, (true));
                    }
                });
                byte[] array = _hidSharp.SendPacketAsync(packet, ERASE_TIME_OUT);
                if (array.Length != 0)
                {
                    stop = true;
                    // The status byte after the ID is the result; Recovery treats 0 as success.
                    return array[1];
                }
            }
            catch (Exception ex)
            {
                _logs.AddErrorLog("Ошибка очистки данных - " + ex.Message, typeof(IReader).FullName + ".ReadErase");
            }
            return -1;
        }
        public int ReadMD5(int adr, int length, out byte[] md5)
        {
            var board = _provider.GetRequiredService<BoardInfo>().GetBoard();

            md5 = new byte[board.GetMd5Length()];

            byte[] requestPacket = BuildPacketHelper.BuildMd5Packet(adr, length);

            try
            {
                byte[] array = _hidSharp.SendPacketAsync(requestPacket, 750);
                if (array.Length != 0)
                {
                    // The digest follows the ID byte; on failure md5 stays all zeros.
                    Array.Copy(array, 1, md5, 0, board.GetMd5Length());
                    return 0;
                }
            }
            catch (Exception ex)
            {
                _logs.AddErrorLog("Ошибка чтения данных - " + ex.Message, typeof(IReader).FullName + ".ReadMD5");
            }
            return -1;
        }
        public bool InitialBoardInfo(int address, int adressOffset, int board_length, int board_offset,
                                     int minFileLength, int maxFileLength, int md5offset, int md5size, int shortnameOffset,
                                     out short version, out string fileMd5)
        {
            int readResult = ReadData(adressOffset, board_length, out byte[] buff);
            version = 0;
            fileMd5 = string.Empty;

            if (readResult == 0)
            {
                // The image length is read at board_offset within the block read from
                // adressOffset, and it must be above minFileLength and no more than maxFileLength.
                uint fileLength = ExtractValue.GetUintValue(buff, board_offset);
                if (fileLength > minFileLength && fileLength <= maxFileLength)
                {
                    // Example: with fileLength 4096, md5offset 20 and md5size 16, the device
                    // hashes 4076 bytes from address, and the 16 bytes at address + 4080 are read
                    // as the stored digest. The two must be equal.
                    int md5Result = ReadMD5(address, (int)(fileLength - md5offset), out byte[] computedMd5);
                    int tailResult = ReadData(address + (int)(fileLength - md5size), md5size, out byte[] storedMd5);
                    if (md5Result == 0 && tailResult == 0 && computedMd5.SequenceEqual(storedMd5))
                    {
                        // Formatted as lowercase hex without dashes.
                        fileMd5 = BitConverter.ToString(storedMd5).Replace("-", "").ToLower();
                        // The version comes from the header block at shortnameOffset.
                        version = ExtractValue.GetShortValue(buff, shortnameOffset);
                        return true;
                    }
                }
            }
            _logs.AddWarningLog("Ошибка инициализации данных", typeof(IReader).FullName + ".InitialBoardInfo");
            return false;
        }


        #region private entity
        private scheduler_t ReadScheduler(byte command)
        {
            try
            {
                var packet = _hidSharp.SendPacketAsync([command], 250);
                return this.ReadScheduler<scheduler_t>(packet);
            }
            catch (Exception ex)
            {
                _logs.AddWarningLog(ex.Message ?? "", typeof(IReader).FullName + ".ReadScheduler");
            }
            return default;
        }
        #endregion

    }
}
