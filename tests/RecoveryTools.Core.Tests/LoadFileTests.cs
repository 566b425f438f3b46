/*
 * Tests ILoadFile on its own service container, without the virtual board. Image files written to
 * temporary paths are classed as firmware, bootloader or error for a board id, from their short
 * name and MD5. Images served by a local HttpListener under the board's download paths are fetched
 * and checked the same way. The server address comes from the RECOVERYTOOLS_SERVER environment
 * variable.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core.Contracts;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Tests;

public class LoadFileTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh recorder, container
    /// and board block.
    /// </summary>
    private readonly Recorder _recorder = new();
    private readonly ServiceProvider _services;
    private readonly M3CityInfo _layout = new();

    public LoadFileTests()
    {
        _services = _recorder.Services();
        // CPU id, board id 6, revision 1, main firmware.
        _services.GetRequiredService<BoardInfo>().SetBoard([.. new byte[12], 6, 0, 1, 0, 3]);
    }

    private FileItem Info(byte[] image)
    {
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, image);
        return _services.GetRequiredService<ILoadFile>().GetInfoFileString<FileItem>(path, 6);
    }

    [Fact]
    public void LocalFirmwareIsRecognisedAndOneWithAWrongMd5IsNot()
    {
        var image = Images.Create(_layout, 200_000, "M3CITY2 BIN", 17);

        var item = Info(image);
        Assert.Equal(FileType.Firmware, item.Type);
        // The header short name "M3CITY2 BIN" is reported as the file name "M3CITY2.BIN".
        Assert.Equal("M3CITY2.BIN", item.Name);
        Assert.Equal("17", item.Ver);
        Assert.Equal(Convert.ToHexStringLower(image[^16..]), item.Md5);

        // Flipping the last byte breaks the stored MD5, so the file is classed as Error.
        image[^1] ^= 0xFF;
        Assert.Equal(FileType.Error, Info(image).Type);
    }

    [Fact]
    public void ALocalBootloaderIsRecognisedAndAnotherShortNameIsNot()
    {
        Assert.Equal(FileType.BootLoader, Info(Images.Create(_layout, 40_000, "M3CITY2BBIN", 5)).Type);
        // An image with the same layout but another board's short name is refused for board 6.
        Assert.Equal(FileType.Error, Info(Images.Create(_layout, 40_000, "ATLAS_B BIN", 5)).Type);
    }

    [Fact]
    public void AFileOpenElsewhereIsReadAndAnUnknownBoardGetsAnError()
    {
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, Images.Create(_layout, 40_000, "M3CITY2BBIN", 5));
        var load = _services.GetRequiredService<ILoadFile>();
        // Another handle keeps the file open with FileShare.Read, and the loader still reads it.
        using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            Assert.Equal(FileType.BootLoader, load.GetInfoFileString<FileItem>(path, 6).Type);
        Assert.Equal(FileType.Error, load.GetInfoFileString<FileItem>(path, 99).Type);
    }

    /// <summary>
    /// Serves the board's images under the paths of its download addresses, on this machine.
    /// </summary>
    private async Task<List<FileItem>> FromServer(Dictionary<string, byte[]> files)
    {
        using var listener = new HttpListener();
        var port = Random.Shared.Next(20000, 60000);
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // A background loop answers each request: 200 with the body for a known path, or 404 with
        // an empty body.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var found = files.TryGetValue(context.Request.Url!.AbsolutePath, out var body);
                context.Response.StatusCode = found ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(body ?? []);
                context.Response.Close();
            }
        });
        // This points the loader at the listener. The variable is process-wide, so it stays set
        // for the later tests.
        Environment.SetEnvironmentVariable("RECOVERYTOOLS_SERVER", $"http://127.0.0.1:{port}");
        // The result is awaited before the using block disposes the listener, so the listener
        // serves the whole fetch.
        return await _services.GetRequiredService<ILoadFile>().GetFilesServerAsync<FileItem>(6);
    }

    [Fact]
    public async Task TheServerGivesBothImagesOnlyWhenBothAreValid()
    {
        var firmware = Images.Create(_layout, 200_000, "M3CITY2 BIN", 17);
        var bootloader = Images.Create(_layout, 40_000, "M3CITY2BBIN", 5);
        var files = new Dictionary<string, byte[]>
        {
            ["/download/M3_City2/M3CITY2.BIN"] = firmware,
            ["/download/M3_City2/M3CITY2B.BIN"] = bootloader
        };

        var items = await FromServer(files);
        Assert.Equal([(FileType.Firmware, "M3CITY2.BIN", "17"), (FileType.BootLoader, "M3CITY2B.BIN", "5")],
            items.Select(i => (i.Type, i.Name, i.Ver)));
        Assert.Equal(Convert.ToHexStringLower(bootloader[^16..]), items[1].Md5);

        bootloader[^1] ^= 0xFF;
        // With the bootloader's MD5 broken, the result is empty; the valid firmware is not
        // returned alone either.
        Assert.Empty(await FromServer(files));
    }

    [Fact]
    public async Task AServerThatDoesNotAnswerGivesNothingAndIsLogged()
    {
        // No listener is set up on this address. The loader gives an empty list and logs a warning
        // that names the firmware file.
        Environment.SetEnvironmentVariable("RECOVERYTOOLS_SERVER", "http://127.0.0.1:9");
        Assert.Empty(await _services.GetRequiredService<ILoadFile>().GetFilesServerAsync<FileItem>(6));
        Assert.Contains(_recorder.Warnings, w => w.Contains("M3CITY2.BIN"));
    }
}
