/*
 * Declares reading from the board: a settings block by command byte, memory ranges, erasing with
 * progress, the MD5 of a range, and a board's information with its version and file MD5.
 */
namespace RecoveryTools.Abstractions.Core;

public interface IReader
{
    T? ReadSettings<T>(byte command);
    int ReadData(int adr, int length, out byte[] data);
    int ReadErase(int address, int length, Action<int, bool> progress);
    int ReadMD5(int adr, int length, out byte[] md5);
    bool InitialBoardInfo(int address, int adressOffset, int board_length, int board_offset,
                          int minFileLength, int maxFileLength, int md5offset, int md5size, int shortnameOffset,
                          out short version, out string fileMd5);
}
