/*
 * Computes MD5 digests and compares them with a digest stored in the last md5size bytes of a file
 * image; AreFilesMd5Valid requires both images to match.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Helpers;

public static class Md5Helper
{
     public static byte[] CalculateMD5(byte[] input)
    {
        using (var md5 = MD5.Create())
        {
            return md5.ComputeHash(input);
        }
    }

    public static bool IsFileMd5Valid(byte[] file, byte[] calculatedMd5,int md5size)
    {
        var md5Bytes = new byte[md5size];
        // The stored digest is the tail of the file, so a 16-byte MD5 is compared with the final
        // 16 bytes.
        Array.Copy(file, file.Length - md5size, md5Bytes, 0, md5size);
        return md5Bytes.SequenceEqual(calculatedMd5);
    }

    public static string FormatMd5(byte[] md5)
    {
        // Produces lowercase hex with no separators, 32 characters for a 16-byte digest.
        return BitConverter.ToString(md5).Replace("-","").ToLower();
    }
    
    public static bool AreFilesMd5Valid(byte[] file1, byte[] file2, byte[] calcMd5_1, byte[] calcMd5_2,int md5size)
    {
        return IsFileMd5Valid(file1, calcMd5_1,md5size) &&
               IsFileMd5Valid(file2, calcMd5_2,md5size);
    }
}
