namespace RecoveryTools.Abstractions.Core;

/// <summary>
/// One board model: its identity, the versions and MD5s read from it and the constants of its
/// memory and image layout.
/// </summary>
public interface IBoardInfo
{
    int Id { get; }
    int Revision { get; }
    string CPU_Id { get; }
    int Type { get; }
    byte Protocol { get; }
    string Md5BootLoader { get; set; }
    short VersionBootLoader { get; set; }
    short VersionFirmware { get; set; }
    string Md5Firmware { get; set; }
    string GetBoardType();
    int GetFirmwareAdress();
    int GetBoardFirmwareAdress();
    int GetBootLoaderAdress();
    int GetReadDataBootLoaderAddress();
    int GetReadDataFirmwareAddress();
    int GetBoardFirmwareLength();
    int GetOffset();
    int GetMinBootLoaderFileSize();
    int GetMaxBootLoaderFileSize();
    int GetMinFirmwareFileSize();
    int GetMaxFirmwareFileSize();
    int GetVersionOffset();
    int GetFileTailToRemove();
    int GetShortNameOffset();
    int GetShortNameSize();
    int GetValidationOffset();
    int GetFirmwareVersionOffset();
    int GetMd5Offset();
    int GetMd5Length();
}
