/*
 * Builds the byte packets sent to the board: a command byte, then a little-endian address and a
 * length. Write packets also carry a data chunk at a fixed tail position, and PrependLength adds a
 * two-byte total-length header.
 */
using System;

namespace RecoveryTools.Core.Helpers;

public static class BuildPacketHelper
{
    public static byte[] BuildWritePacket(int address, int chunkSize, byte[] data, int dataOffset,int PACKET_SIZE, int MAX_CHUNK_SIZE)
    {
        byte[] buffer = new byte[PACKET_SIZE];
        
        buffer[0] = 0x08;
        // The address is written as three bytes, low byte first, so only its low 24 bits reach the
        // packet.
        buffer[1] = (byte) address;
        buffer[2] = (byte) (address >> 8);
        buffer[3] = (byte) (address >> 16);
        buffer[4] = (byte) chunkSize;
        // Data starts at PACKET_SIZE - MAX_CHUNK_SIZE, which is offset 5 with Writer's 261 and
        // 256, right after the five header bytes; a short final chunk leaves the rest of the
        // buffer zero.
        Array.Copy(data, dataOffset, buffer, PACKET_SIZE - MAX_CHUNK_SIZE, chunkSize);

        return buffer;
    }

    public static byte[] BuildReadPacket(int address, int chunkSize)
    {
        return [0x05, (byte)address, (byte)(address >> 8), (byte)(address >> 16), (byte)chunkSize];
    }
    public static byte[] CreateRequestPacket(int address, int length)
    {
        return
        [
            0x05, // Код запроса чтения
            (byte)(address),
            (byte)(address >> 8),
            (byte)(address >> 16),
            (byte)length
        ];

    }

    public static byte[] BuildErasePacket(int address, int length)
    {
       return BuidPacket(address,length, 6);
    }
    
    public static byte[] BuildMd5Packet(int address, int length)
    {
        return BuidPacket(address,length, 3);
    }
    
    /// <summary>
    /// Erase and MD5 packets share this 7-byte layout: command, then a 24-bit address and a 24-bit
    /// length, each low byte first, so address 0x010203 is written as 03 02 01.
    /// </summary>
    public static byte[] BuidPacket(int address, int length, byte command)
    {
        byte[] packet = new byte[7];
        packet[0] = command;

        packet[1] = (byte)address;
        packet[2] = (byte)(address >> 8);
        packet[3] = (byte)(address >> 16);

        packet[4] = (byte)length;
        packet[5] = (byte)(length >> 8);
        packet[6] = (byte)(length >> 16);

        return packet;
    }

    public static byte[] PrependLength(byte[] data)
    {
        byte[] result = new byte[data.Length + 2];
        Array.Copy(data, 0, result, 2, data.Length);
        // The header counts its own two bytes, so 10 data bytes give a total of 12, written as 0C
        // 00.
        result[0] = (byte)(result.Length & 0xFF);
        result[1] = (byte)((result.Length >> 8) & 0xFF);
        return result;
    }
}
