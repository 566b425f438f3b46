/*
 * Tests connecting to the virtual board. A replugged board yields an identification block whose
 * CRC is checked, and BoardInfo picks the board class from that block. The reader then takes the
 * version and MD5 from the firmware in board memory. Other tests check that initialising fails
 * when nothing is plugged in, that another board id gives AtlasInfo, and that progress the board
 * reports on its own reaches the recorder.
 */
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;
using RecoveryTools.Core.Property;
using VirtualBoard;

namespace RecoveryTools.Core.Tests;

[Collection("board")]
public class ConnectionTests(BoardFixture rig)
{
    [Fact]
    public void ConnectingIdentifiesTheBoardAndReadsItsImages()
    {
        var board = new Board();
        var layout = new M3CityInfo();
        var firmware = Images.Create(layout, 200_000, "M3CITY2 BIN", 17);
        // The image goes into board memory before the board is plugged in, so the reads after
        // connecting find it.
        firmware.CopyTo(board.Memory, layout.GetBoardFirmwareAdress());

        var block = rig.Replug(board);
        var info = rig.Get<BoardInfo>();
        var reader = rig.Get<IReader>();
        // Inverting the last byte of the block makes the CRC check fail; the unchanged block
        // passes it.
        Assert.False(CRCHelper.IsValidCRC([.. block[..^1], (byte)~block[^1]], info, reader));
        Assert.True(CRCHelper.IsValidCRC(block, info, reader));
        var m3 = Assert.IsType<M3CityInfo>(info.GetBoard());
        Assert.Equal(Convert.ToHexString(board.CpuId), m3.CPU_Id);
        Assert.Equal((board.Revision, 3), (m3.Revision, m3.Type));

        Assert.True(reader.InitialBoardInfo(m3.GetBoardFirmwareAdress(), m3.GetReadDataFirmwareAddress(), m3.GetBoardFirmwareLength(),
            m3.GetOffset(), m3.GetMinFirmwareFileSize(), m3.GetMaxFirmwareFileSize(), m3.GetMd5Offset(), m3.GetMd5Length(),
            m3.GetVersionOffset(), out var version, out var md5));
        // The version is the 17 written into the header, and the MD5 is the image's last 16 bytes,
        // which Images.Create fills with the hash.
        Assert.Equal((17, Convert.ToHexStringLower(firmware[^16..])), (version, md5));

        // The bootloader region holds nothing.
        Assert.False(reader.InitialBoardInfo(m3.GetBootLoaderAdress(), m3.GetReadDataBootLoaderAddress(), m3.GetBoardFirmwareLength(),
            m3.GetOffset(), m3.GetMinBootLoaderFileSize(), m3.GetMaxBootLoaderFileSize(), m3.GetMd5Offset(), m3.GetMd5Length(),
            m3.GetVersionOffset(), out _, out _));
    }

    [Fact]
    public void InitialisingWhileNoBoardIsConnectedFails()
    {
        // Unplugging and waiting for Closed ensures no board is open. The fixture's board is
        // plugged back in afterwards and Identified is awaited, so later tests find it connected.
        rig.Devices.Unplug();
        BoardFixture.Take(rig.Closed);
        Assert.False(rig.Get<IHidSharpFacade>().InitializeBoardAsync(100).Item1);
        rig.Devices.Plug(rig.Board);
        BoardFixture.Take(rig.Identified);
    }

    [Fact]
    public void AnotherBoardIdIsAnAtlas()
    {
        // Board id 3 with type 2 is classed as AtlasInfo. A default board is plugged back in at
        // the end so the rest of the collection sees an M3 City again.
        var block = rig.Replug(new Board { BoardId = 3, Type = 2 });
        var info = rig.Get<BoardInfo>();
        info.SetBoard(block);
        Assert.Equal((3, 2), (Assert.IsType<AtlasInfo>(info.GetBoard()).Id, info.GetBoard().Type));
        rig.Replug(new Board());
    }

    [Fact]
    public void TheBoardsOwnUpdateProgressReachesTheDialog()
    {
        rig.Replug(new Board());
        // Progress packets left over from earlier tests are drained first.
        while (rig.Recorder.Progress.TryDequeue(out _)) { }

        rig.Board.SelfUpdate();

        // The test waits up to 5 s for five packets. Byte 1 counts 0 to 4, and byte 2 of the last
        // packet is 100.
        SpinWait.SpinUntil(() => rig.Recorder.Progress.Count == 5, 5000);
        Assert.Equal([0, 1, 2, 3, 4], rig.Recorder.Progress.Select(p => (int)p[1]));
        Assert.Equal(100, rig.Recorder.Progress.Last()[2]);
    }
}
