/*
 * Implements IBoardInfo for the board id that BoardInfo maps here. It pairs identity fields from
 * the poll reply with constant flash addresses, offsets and size limits. Identity values are
 * init-only, and the MD5 and version fields may be set later. Several values differ from
 * AtlasInfo's even where the member names are the same.
 */
using System.Collections.Generic;
using RecoveryTools.Abstractions.Core;

namespace RecoveryTools.Core.Property;

public class M3CityInfo: IBoardInfo
{
    /// <summary>
    /// Type values 1 to 3 have names; GetBoardType returns null for any other value.
    /// </summary>
    private Dictionary<int, string> _typeFile = new Dictionary<int, string> { { 1, "Рекавери" }, { 2, "Bootloader" }, { 3, "Основная прошивка" } };
    public int Id { get; init; }
    public int Revision { get; init; }
    public string CPU_Id { get; init; }
    public int Type { get; init; }
    public byte Protocol { get; init; }
    public string Md5BootLoader { get; set; }
    public short VersionBootLoader { get; set; }
    public short VersionFirmware { get; set; }
    public string Md5Firmware { get; set; }
    public string GetBoardType()
    {
        _typeFile.TryGetValue( Type,out var typeName);
        return typeName;
    }

    public int GetFirmwareAdress()
    {
        return 1310720;
    }

    /// <summary>
    /// The board firmware address is 0. Both read-data addresses lie 416 above their bases: 416
    /// above this one, and 3932576 against 3932160 for the boot loader.
    /// </summary>
    public int GetBoardFirmwareAdress()
    {
        return 0;
    }

    public int GetBootLoaderAdress()
    {
        return 3932160;
    }

    public int GetReadDataBootLoaderAddress()
    {
        return 3932576;
    }

    public int GetReadDataFirmwareAddress()
    {
        return 416;
    }
    
    public int GetBoardFirmwareLength()
    {
        return 256;
    }

    public int GetOffset()
    {
        return 92;
    }

    public int GetMinBootLoaderFileSize()
    {
        return 32768;
    }

    public int GetMaxBootLoaderFileSize()
    {
        return 65536;
    }

    public int GetMinFirmwareFileSize()
    {
        return 131072;
    }

    /// <summary>
    /// The largest firmware size is the same number that GetFirmwareAdress returns.
    /// </summary>
    public int GetMaxFirmwareFileSize()
    {
        return 1310720;
    }

    public int GetVersionOffset()
    {
        return 96;
    }

    public int GetFileTailToRemove()
    {
        return 20;
    }

    public int  GetShortNameOffset(){
        return 480;
    }
    
    public int GetShortNameSize(){
        return 11;
    }
    
    public int GetValidationOffset(){
        return 508;
    }
    public int GetFirmwareVersionOffset(){
        return 512;
    }

    public int GetMd5Offset()
    {
        return 20;
    }

    public int GetMd5Length()
    {
        return 16;
    }
}
