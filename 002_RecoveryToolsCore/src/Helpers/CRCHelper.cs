/*
 * Computes the reflected CRC-32 (polynomial 0xEDB88320, start and final XOR 0xFFFFFFFF) over hex
 * text or raw bytes, and uses it to accept board replies. IsValidCRC passes the buffer to
 * BoardInfo.SetBoard when it accepts the reply.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Helpers;

public static class CRCHelper
{
    public static uint ComputeCrc32IsoHdlc(string hexInput, byte[] bytes = null)
    {
        byte[] data;

        // Raw bytes take priority, and hexInput is parsed only when bytes is null.
        if (bytes != null)
        {
            data = bytes;
        }
        else
        {
            data = ConvertHexStringToByteArray(hexInput);
        }
        uint crc = 0xFFFFFFFFu;

        foreach (byte b in data)
        {
            crc ^= b;

            // For each bit the value shifts right and XORs in the polynomial if the bit shifted
            // out was set; empty input returns 0 after the final inversion.
            for (int i = 0; i < 8; i++)
            {
                if ((crc & 1) != 0)
                    crc = (crc >> 1) ^ 0xEDB88320u;
                else
                    crc >>= 1;
            }
        }

        return crc ^ 0xFFFFFFFFu;
    }

    public static bool IsValidCRC(byte[] buffer,BoardInfo board,IReader _reader)
    {
        //опрос
        if (buffer.Length == 17)
        {
            // A 17-byte poll reply whose type byte is 1, 2 or 3 is accepted without a CRC check;
            // any other 17-byte buffer goes on to the CRC test.
            if (buffer[16] == 0x01 || buffer[16] == 0x02 || buffer[16] == 0x03)
            {
                board.SetBoard(buffer);
                return true;
            }
        }

        var crc = CalculateCrc32(buffer, buffer.Length - 4);
        var crcByte0 = buffer[buffer.Length - 4];
        var crcByte1 = buffer[buffer.Length - 3];
        var crcByte2 = buffer[buffer.Length - 2];
        var crcByte3 = buffer[buffer.Length - 1];
        // The stored CRC is little-endian, so trailing bytes 78 56 34 12 are compared with
        // 0x12345678.
        if (crc != (uint)(crcByte0 | crcByte1 << 8 | crcByte2 << 16 | crcByte3 << 24))
            return false;

        board.SetBoard(buffer);

        return true;
    }

    public static uint CalculateCrc32(byte[] bytes, int length)
    {
        const uint polynomial = 0xEDB88320;

        uint crc = 0xFFFFFFFF; // начальное значение

        for (int i = 0; i < length; i++)
        {
            crc ^= bytes[i];

            for (int j = 0; j < 8; j++)
            {
                if ((crc & 1) != 0)
                    crc = (crc >> 1) ^ polynomial;
                else
                    crc >>= 1;
            }
        }

        return crc ^ 0xFFFFFFFF; // финальное XOR
    }

    public static string StringToHex(string input)
    {
        // Each UTF-8 byte becomes two uppercase hex digits, so "A" gives "41".
        byte[] bytes = Encoding.UTF8.GetBytes(input);
        StringBuilder sb = new StringBuilder(bytes.Length * 2);
        foreach (byte b in bytes)
            sb.AppendFormat("{0:X2}", b); // преобразование в hex
        return sb.ToString();
    }

    private static byte[] ConvertHexStringToByteArray(string hex)
    {
        int length = hex.Length;
        byte[] bytes = new byte[length / 2];

        for (int i = 0; i < length; i += 2)
        {
            // Each pair of hex digits, in either case, becomes one byte.
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }

        return bytes;
    }
}
