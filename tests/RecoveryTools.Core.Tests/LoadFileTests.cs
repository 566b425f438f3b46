using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core.Contracts;
using RecoveryTools.Core.Enums;
using RecoveryTools.Core.Property;

namespace RecoveryTools.Core.Tests;

public class LoadFileTests
{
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
        Assert.Equal("M3CITY2.BIN", item.Name);
        Assert.Equal("17", item.Ver);
        Assert.Equal(Convert.ToHexStringLower(image[^16..]), item.Md5);

        image[^1] ^= 0xFF;
        Assert.Equal(FileType.Error, Info(image).Type);
    }
}
