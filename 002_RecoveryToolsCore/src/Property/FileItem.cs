/*
 * Describes one firmware file: its type, name, version, MD5 text and raw bytes.
 */
using RecoveryTools.Core.Enums;

namespace RecoveryTools.Core.Property;

public class FileItem
{
    public FileType Type { get; set; }
    public string Name { get; set; }
    public string Ver { get; set; }
    public string Md5 { get; set; }
    public byte[] File { get; set; }
}
