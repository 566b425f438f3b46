/*
 * Reads little-endian integers at an offset, and returns 0 when the whole array is shorter than
 * the value being read.
 */
namespace RecoveryTools.Core.Helpers;

public class ExtractValue
{
    public static uint GetUintValue(byte[] fileBytes, int offset)
    {
        if (fileBytes.Length < 4)
        {
            return 0;
        }

        // Bytes 01 02 03 04 at the offset give 0x04030201.
        return fileBytes[offset] | (uint)(fileBytes[offset + 1] << 8) | (uint)(fileBytes[offset + 2] << 16) | (uint)(fileBytes[offset + 3] << 24);
    }
    public static short GetShortValue(byte[] fileBytes, int offset)
    {
        if (fileBytes.Length < 2)
        {
            return 0;
        }

        return (short)(fileBytes[offset] | (fileBytes[offset + 1] << 8));
    }
    
}
