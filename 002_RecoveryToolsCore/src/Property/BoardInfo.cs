/*
 * Holds the connected board's parsed description and the last boot loader and firmware version and
 * MD5 that were read. The Reader...Info methods store these text values and raise BootLoaderUpdate
 * or FirmwareUpdate.
 */
using System;
using System.Linq;
using RecoveryTools.Abstractions.Core;

namespace RecoveryTools.Core.Property;

public class BoardInfo
{
    public event Action? BootLoaderUpdate;
    public event Action? FirmwareUpdate;
    private readonly IApplicationLogs _logs;
    private IBoardInfo _boardInfo;
    
    /// <summary>
    /// This is static, so the last firmware version is shared by every BoardInfo instance.
    /// </summary>
    public static int FirmwareVer = 0;
    private string _bootLoaderVer;
    private string _bootLoaderMd5;
    private string _firmwareVer;
    private string _firmwareMd5;
    
    public void SetBoard(byte[] inputBuffer)
    {
        _boardInfo = ReaderBoardInfo(inputBuffer);
    }

    public BoardInfo(IApplicationLogs logs)
    {
        _logs = logs;
    }

    public IBoardInfo GetBoard()
    {
        return _boardInfo;
    }
    
    public void ReaderBootLoaderInfo( string ver,string md5)
    {
        _bootLoaderVer = ver;
        _bootLoaderMd5 = md5;
        BootLoaderUpdate?.Invoke();
    }

    public void ReaderFirmwareInfo( string ver, string md5)
    {
        // ver must parse as an int; otherwise int.Parse throws before any field changes or the
        // event fires.
        FirmwareVer = int.Parse(ver);
        _firmwareVer = ver;
        _firmwareMd5 = md5;
        FirmwareUpdate?.Invoke();
    }

    public (string ver, string md5) GetBootLoaderInfo()
    {
        return (_bootLoaderVer, _bootLoaderMd5);
    }
    
    public (string ver, string md5) GetFirmwareInfo()
    {
        return (_firmwareVer, _firmwareMd5);
    }

    private IBoardInfo ReaderBoardInfo(byte[] inputBuffer)
    {
        // Layout: bytes 0–11 are the CPU id as hex, 12–13 the id and 14–15 the revision (both
        // little-endian), 16 the type, and 17 the protocol if present. A 17-byte reply gets
        // protocol 0, and a shorter buffer throws.
        string cpu_id =string.Concat(inputBuffer.Take(12).Select(b => b.ToString("X2")));
        int id =inputBuffer[12] | (inputBuffer[13] << 8);
        int revision = inputBuffer[14] | (inputBuffer[15] << 8);
        byte type = inputBuffer[16];
        byte protocol = inputBuffer.Length > 17 ? inputBuffer[17] : (byte) 0;
        // Only id 6 gives M3CityInfo; every other id, known or not, gives AtlasInfo.
        if (id == 6)
            return new M3CityInfo
            {
                CPU_Id = cpu_id,
                Id = id,
                Revision = revision,
                Type = type,
                Protocol = protocol
            };
        
        return new AtlasInfo
        {
            CPU_Id = cpu_id,
            Id = id,
            Revision = revision,
            Type = type,
            Protocol = protocol
        };
    }
}
