/*
 * Erases the target region, writes the firmware and then verifies it. The check compares the
 * device-computed MD5 of the written image with the digest in its last 16 bytes, both as read back
 * from the device and as held in the firmware array. A failed erase or write returns false and
 * skips the later steps.
 */
using RecoveryTools.Abstractions.Core;

namespace RecoveryTools.Core.Services
{
    public class Recovery : IRecovery
    {
        private readonly IReader _reader;
        private readonly IWriter _writer;
        private const int MD5_LENGTH = 16;
        private const int MD5_ADDRESS = 20;

        public Recovery(IReader reader, IWriter writer)
        {
            _reader = reader;
            _writer = writer;
        }

        public bool RecoveryStart(byte[] firmware, int address, Action<int, bool> progress)
        {
            // The erase must report status 0 before anything is written.
            if (_reader.ReadErase(address, firmware.Length, progress) != 0) return false;
            return _writer.WriteFirmware(address, firmware.Length, firmware, progress) == 0 && IsValidMD5(address, firmware);
        }

        private bool IsValidMD5(int address, byte[] firmware)
        {
            byte[] md5Array, firmwareMd5;
            byte[] md5CalculateArray = new byte[MD5_LENGTH];

            // Hashes all but the last 20 bytes: for a 4096-byte image, 4076 bytes are hashed and
            // the digest is read back from address + 4080. The return codes of both reads are not
            // checked.
            _reader.ReadMD5(address, firmware.Length - MD5_ADDRESS, out md5Array);
            _reader.ReadData(address + firmware.Length - MD5_LENGTH, MD5_LENGTH, out firmwareMd5);

            Array.Copy(firmware, firmware.Length - MD5_LENGTH, md5CalculateArray, 0, MD5_LENGTH);

            return md5Array.SequenceEqual(firmwareMd5) && md5Array.SequenceEqual(md5CalculateArray);
        }
    }
}
