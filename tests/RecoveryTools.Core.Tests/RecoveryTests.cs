/*
 * Tests flashing through IRecovery on the shared virtual board. An image written at the bootloader
 * address lands in memory and the bytes after it stay erased. Progress reaches 100, and reading
 * the region back gives the image's version and MD5. A board that refuses the erase gets nothing
 * written, and RecoveryStart returns false.
 */
using System.Collections.Concurrent;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using VirtualBoard;

namespace RecoveryTools.Core.Tests;

[Collection("board")]
public class RecoveryTests(BoardFixture rig)
{
    private readonly M3CityInfo _layout = new();

    private M3CityInfo Connect(Board board)
    {
        var info = rig.Get<BoardInfo>();
        // The CRC check on the new block is what makes BoardInfo set its board, and Connect
        // returns that board's layout.
        CRCHelper.IsValidCRC(rig.Replug(board), info, rig.Get<IReader>());
        return (M3CityInfo)info.GetBoard();
    }

    [Fact]
    public void FlashingWritesTheImageAndTheBoardThenReportsIt()
    {
        var board = new Board();
        var m3 = Connect(board);
        var image = Images.Create(_layout, 40_000, "M3CITY2BBIN", 9);
        var progress = new ConcurrentQueue<(int, bool)>();

        Assert.True(rig.Get<IRecovery>().RecoveryStart(image, m3.GetBootLoaderAdress(), (p, erase) => progress.Enqueue((p, erase))));

        Assert.Equal(image, board.Memory[m3.GetBootLoaderAdress()..][..image.Length]);
        // The 256 bytes after the image must still read 0xFF.
        Assert.All(board.Memory[(m3.GetBootLoaderAdress() + image.Length)..][..256], b => Assert.Equal(0xFF, b));
        // The callback receives a percentage and an erase flag, and the final report is 100 with
        // the flag false.
        Assert.Contains((100, false), progress);
        Assert.True(rig.Get<IReader>().InitialBoardInfo(m3.GetBootLoaderAdress(), m3.GetReadDataBootLoaderAddress(), m3.GetBoardFirmwareLength(),
            m3.GetOffset(), m3.GetMinBootLoaderFileSize(), m3.GetMaxBootLoaderFileSize(), m3.GetMd5Offset(), m3.GetMd5Length(),
            m3.GetVersionOffset(), out var version, out var md5));
        Assert.Equal((9, Convert.ToHexStringLower(image[^16..])), (version, md5));
    }

    [Fact]
    public void ABoardThatRefusesTheEraseGetsNothingWritten()
    {
        var board = new Board { RefuseErase = true };
        var m3 = Connect(board);
        var image = Images.Create(_layout, 40_000, "M3CITY2BBIN", 9);

        Assert.False(rig.Get<IRecovery>().RecoveryStart(image, m3.GetBootLoaderAdress(), (_, _) => { }));
        // The refused erase leaves the whole target region at 0xFF.
        Assert.All(board.Memory[m3.GetBootLoaderAdress()..][..image.Length], b => Assert.Equal(0xFF, b));
    }
}
