/*
 * Writes an image to the board through the HID facade in chunks of up to 256 bytes, one
 * acknowledged request per chunk, and reports progress. It returns 0 once the last chunk is
 * acknowledged, the status byte from a refusal, or -1 on an empty reply, an exception, or chunks
 * running out first.
 */
using System;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;

namespace RecoveryTools.Core.Services;

public class Writer : IWriter
{
    private readonly IHidSharpFacade _hidSharp;
    private readonly IApplicationLogs _logs;
    
    public Writer(IHidSharpFacade hidSharp, IApplicationLogs logs)
    {
        _hidSharp = hidSharp;
        _logs = logs;
    }
    
    private const int MAX_CHUNK_SIZE = 256;
    private const int PACKET_SIZE = 261;
    private const int WRITE_TIME_OUT = 4000;

    public int WriteFirmware(int adr, int length, byte[] data, Action<int, bool> progress)
    {
        // The count rounds up, so 600 bytes give chunks of 256, 256 and 88.
        int chunkCount = (length + MAX_CHUNK_SIZE - 1) / MAX_CHUNK_SIZE;
        int address = adr;
        int chunkOffset = 0;

        for (int i = 0; i < chunkCount; i++)
        {
            int chunkSize = length > MAX_CHUNK_SIZE ? MAX_CHUNK_SIZE : length;

            byte[] packet =
                BuildPacketHelper.BuildWritePacket(address, chunkSize, data, chunkOffset, PACKET_SIZE, MAX_CHUNK_SIZE);
            try
            {
                byte[] outBuff = _hidSharp.SendPacketAsync(packet, 8000);
                if(outBuff.Length == 0)
                    return -1;
                // An acknowledgement echoes command 0x08 with status 0; only then do the address,
                // offset and remaining length move forward.
                if (outBuff[0] == 0x08 && outBuff[1] == 0x00)
                {
                    address += chunkSize;
                    chunkOffset += chunkSize;
                    length -= chunkSize;
                    // Progress is measured against the whole data array, so it reaches 100 only
                    // when length equals data.Length.
                    progress.Invoke((int)((chunkOffset * 100.0) / data.Length),false);
                    if (length == 0)
                        return 0;
                }
                else
                {
                    return outBuff[1];
                }
            }
            catch (TimeoutException timeoutEx)
            {
                return -1;
                //ошибка таймаута отправки
            }
            catch (Exception ex)
            {
                return -1;
                //прочие ошибки отправки
            }
        }

        return -1;
    }
}
