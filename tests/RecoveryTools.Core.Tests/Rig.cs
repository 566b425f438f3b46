using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Helpers;
using VirtualBoard;

namespace RecoveryTools.Core.Tests;

/// <summary>
/// Takes what the program's log, exchange log and progress dialog would get.
/// </summary>
public sealed class Recorder : IApplicationLogs, IHidSharpLogs, IUpdateBoardProgress
{
    public ConcurrentQueue<string> Warnings { get; } = new();
    public ConcurrentQueue<byte[]> Progress { get; } = new();

    public void AddInformationLog(string log, string component = "") { }
    public void AddWarningLog(string log, string component = "") => Warnings.Enqueue(log);
    public void AddErrorLog(string log, string component = "") => Warnings.Enqueue(log);
    public void AddSendLog(byte[] bytes) { }
    public void AddGottenLog(byte[] bytes) { }
    public void SendProgress(byte[] progress) => Progress.Enqueue(progress);
    public void ResetProgress() { }

    /// <summary>
    /// The core as the program wires it, with this recorder in the program's place.
    /// </summary>
    public ServiceProvider Services() => new ServiceCollection()
        .AddCoreServices()
        .AddSingleton<IApplicationLogs>(this)
        .AddSingleton<IHidSharpLogs>(this)
        .AddSingleton<IUpdateBoardProgress>(this)
        .BuildServiceProvider();
}

public static class Images
{
    /// <summary>
    /// An image as the board's layout wants it: its length, short name and version in the
    /// header, and the MD5 of all but its tail in its last bytes.
    /// </summary>
    public static byte[] Create(IBoardInfo layout, int length, string shortName, short version)
    {
        var image = new byte[length];
        new Random(length).NextBytes(image);
        BitConverter.GetBytes((uint)length).CopyTo(image, layout.GetValidationOffset());
        Encoding.ASCII.GetBytes(shortName).CopyTo(image, layout.GetShortNameOffset());
        BitConverter.GetBytes(version).CopyTo(image, layout.GetFirmwareVersionOffset());
        MD5.HashData(image.AsSpan(0, length - layout.GetFileTailToRemove())).CopyTo(image, length - layout.GetMd5Length());
        return image;
    }
}

/// <summary>
/// One program's core, connected to the virtual board for a whole test class collection, since
/// HidSharp's device list is one per process.
/// </summary>
public sealed class BoardFixture
{
    public VirtualDeviceList Devices { get; } = VirtualDeviceList.Install();
    public Recorder Recorder { get; } = new();
    public ServiceProvider Services { get; }
    public Board Board { get; private set; } = new();
    public BlockingCollection<byte[]> Identified { get; } = new();
    public BlockingCollection<bool> Closed { get; } = new();

    public BoardFixture()
    {
        Environment.SetEnvironmentVariable("RECOVERYTOOLS_CONFIG", Directory.CreateTempSubdirectory().FullName);
        Services = Recorder.Services();
        var facade = Services.GetRequiredService<IHidSharpFacade>();
        facade.OnGetStructsBoard += Identified.Add;
        facade.OnCloseDevice += () => Closed.Add(true);
        Devices.Plug(Board);
        facade.Initial(0x314B, 0x107);
        Take(Identified);
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// Takes the board away and plugs in another; gives its identification block.
    /// </summary>
    public byte[] Replug(Board board)
    {
        Devices.Unplug();
        Take(Closed);
        Board = board;
        Devices.Plug(board);
        return Take(Identified);
    }

    public static T Take<T>(BlockingCollection<T> items) =>
        items.TryTake(out var item, 10000) ? item : throw new TimeoutException();
}

[CollectionDefinition("board")]
public class BoardCollection : ICollectionFixture<BoardFixture>;
