/*
 * Loads firmware and bootloader images, either downloaded for a device ID or read from a local
 * file, and validates them against the current board layout. An image must carry its own length at
 * the board's validation offset. Md5Helper must also accept the MD5 computed over the image minus
 * a board-defined tail. Finally, its short name must match the configured name before it becomes a
 * FileItem with type, display name, version and formatted MD5. Both generic methods build FileItem
 * values and cast them to T, so T must be a type that cast accepts.
 */
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Abstractions.Core.Contracts;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using ReliableRequestLib;
using System.Text;

namespace RecoveryTools.Core.Services
{
    public class LoadFile(IApplicationLogs logs, ReliableRequest request, IServiceProvider provider) : ILoadFile
    {
        /// <summary>
        /// Per-request timeout handed to ReliableRequest, together with _maxAttempts as the attempt
        /// count.
        /// </summary>
        private readonly int _timeout = 2500;
        private readonly int _maxAttempts = 3;
        private readonly IApplicationLogs _logs = logs;
        private readonly ReliableRequest _request = request;
        private readonly IServiceProvider _provider = provider;

        public async Task<List<T>> GetFilesServerAsync<T>(int DeviceId)
        {
            // The board layout is fetched from the service provider on each call, so it follows
            // the board selected at that time.
            var board = _provider.GetRequiredService<BoardInfo>().GetBoard();
            var files = new List<FileItem>();
            var itemConfig = DeviceItems.GetItem(DeviceId);
            // An unknown device ID yields an empty list before anything is downloaded.
            if (itemConfig == null)
                return [.. files.Cast<T>()];

            var firmwareBytes = await _request.GetAsyncBytes(itemConfig.firmware, _timeout, _maxAttempts, null, SetLogs).ConfigureAwait(false);
            var bootloaderBytes = await _request.GetAsyncBytes(itemConfig.recovery, _timeout, _maxAttempts, null, SetLogs).ConfigureAwait(false);

            // If either image fails the length check, both are rejected and the result is empty.
            if (!IsValidFileLength(firmwareBytes, board.GetValidationOffset()) ||
                !IsValidFileLength(bootloaderBytes, board.GetValidationOffset()))
                return [];


            // Only the copy used for hashing is truncated; the full bytes go to the MD5 check and
            // into each FileItem.
            byte[] firmwareTruncated = TruncateFile(firmwareBytes, board.GetFileTailToRemove());
            byte[] bootloaderTruncated = TruncateFile(bootloaderBytes, board.GetFileTailToRemove());

            byte[] firmwareMd5 = Md5Helper.CalculateMD5(firmwareTruncated);
            byte[] bootloaderMd5 = Md5Helper.CalculateMD5(bootloaderTruncated);
            if (!Md5Helper.AreFilesMd5Valid(firmwareBytes, bootloaderBytes, firmwareMd5, bootloaderMd5, board.GetMd5Length()))
            {
                _logs.AddWarningLog("MD5 файлов не совпадают", typeof(LoadFile).FullName + ".GetFilesServerAsync");
                return [];
            }

            // Each image is added only when its short name matches, so the list can hold zero, one
            // or two items and the success message is logged in every case.
            if (itemConfig.mainName == GetShortNameFromFile(firmwareBytes, board.GetShortNameOffset(), board.GetShortNameSize()))
            {
                var (fwName, fwVer) = GetFileInfo(firmwareBytes, itemConfig.mainFormName, board.GetFirmwareVersionOffset());
                files.Add(new FileItem { Type = FileType.Firmware, Name = fwName, Ver = fwVer, Md5 = Md5Helper.FormatMd5(firmwareMd5), File = firmwareBytes });
            }

            if (itemConfig.bootName == GetShortNameFromFile(bootloaderBytes, board.GetShortNameOffset(), board.GetShortNameSize()))
            {
                var (btName, btVer) = GetFileInfo(bootloaderBytes, itemConfig.bootFormName, board.GetFirmwareVersionOffset());
                files.Add(new FileItem { Type = FileType.BootLoader, Name = btName, Ver = btVer, Md5 = Md5Helper.FormatMd5(bootloaderMd5), File = bootloaderBytes });
            }
            _logs.AddInformationLog("Файлы успешно загружены", "");
            return [.. files.Cast<T>()];
        }
        public T GetInfoFileString<T>(string filePath, int DeviceId)
        {
            var board = _provider.GetRequiredService<BoardInfo>().GetBoard();

            // FileShare.ReadWrite allows reading a file that another process still has open for
            // writing.
            using var reader = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            // The whole file is read in one call, and the int cast limits it to files below 2 GB.
            byte[] file = reader.ReadBytes((int)reader.BaseStream.Length);
            // May be null; the null-conditional comparisons below then fail and the method ends at
            // the no-pattern warning.
            var itemConfig = DeviceItems.GetItem(DeviceId);

            if (!IsValidFileLength(file, board.GetValidationOffset()))
            {
                _logs.AddWarningLog("Длина файла не совпадает - " + filePath, typeof(LoadFile).FullName + ".GetInfoFileString");
                return (T)(object)new FileItem
                {
                    Type = FileType.Error,
                };
            }

            byte[] fileTruncated = TruncateFile(file, board.GetFileTailToRemove());
            byte[] fileMd5 = Md5Helper.CalculateMD5(fileTruncated);

            if (!Md5Helper.IsFileMd5Valid(file, fileMd5, board.GetMd5Length()))
            {
                _logs.AddWarningLog("MD5 файла не совпадает - " + filePath, typeof(LoadFile).FullName + ".GetInfoFileString");
                return (T)(object)new FileItem
                {
                    Type = FileType.Error,
                };
            }

            string fShortName = GetShortNameFromFile(file, board.GetShortNameOffset(), board.GetShortNameSize());

            // The bootloader name is checked first, so a short name matching both configured names
            // is reported as a bootloader.
            if (itemConfig?.bootName == fShortName)
            {
                var (btName, btVer) = GetFileInfo(file, itemConfig.bootFormName, board.GetFirmwareVersionOffset());
                return (T)(object)new FileItem { Type = FileType.BootLoader, Name = btName, Ver = btVer, Md5 = Md5Helper.FormatMd5(fileMd5), File = file };
            }
            else if (itemConfig?.mainName == fShortName)
            {
                var (fName, fVer) = GetFileInfo(file, itemConfig.mainFormName, board.GetFirmwareVersionOffset());
                return (T)(object)new FileItem { Type = FileType.Firmware, Name = fName, Ver = fVer, Md5 = Md5Helper.FormatMd5(fileMd5), File = file };
            }

            _logs.AddWarningLog("Не найден паттерн для данного файла - " + filePath, typeof(LoadFile).FullName + ".GetInfoFileString");
            return (T)(object)new FileItem
            {
                Type = FileType.Error,
            };
        }
        #region private
        private bool IsValidFileLength(byte[] file, int validOffset)
        {
            // An empty file fails. Otherwise the uint read at validOffset must equal the byte
            // count; for example, a 4096-byte image must store 4096 there.
            if (file.Length == 0) return false;

            // Проверка, совпадает ли длина файла с указанным значением в файле
            return ExtractValue.GetUintValue(file, validOffset) == file.Length;
        }
        private byte[] TruncateFile(byte[] file, int tailLength)
        {
            // An empty file is returned unchanged. Otherwise all but the last tailLength bytes are
            // copied, so tailLength must not exceed the file length; for example, 4096 bytes with
            // a tail of 16 gives 4080.
            if (file.Length == 0) return file;

            int newLength = file.Length - tailLength;
            byte[] buffer = new byte[newLength];
            Array.Copy(file, buffer, newLength);
            return buffer;
        }
        private string GetShortNameFromFile(byte[] file, int offset, int shortName)
        {
            if (file.Length == 0) return string.Empty;

            byte[] buffer = new byte[shortName];
            Array.Copy(file, offset, buffer, 0, buffer.Length);
            // Nul bytes become spaces, so a padded field such as "AB\0\0" reads as "AB  ", and the
            // configured names must include that padding to match.
            return Encoding.UTF8.GetString(buffer).Replace('\0', ' ');
        }
        private (string, string) GetFileInfo(byte[] file, string defaultName, int offset)
        {
            if (file.Length == 0) return ("", "");

            // The version is a little-endian 16-bit value: bytes 0x2C, 0x01 give "300". The name
            // comes from configuration, not from the file.
            int version = file[offset] | file[offset + 1] << 8;
            return (defaultName, version.ToString());
        }
        private void SetLogs(string value)
        {
            // Passed to ReliableRequest as its message callback; each message is logged as a
            // warning.
            _logs.AddWarningLog(value, "");
        }
        #endregion
    }
}
