/*
 * Registers the core's services with Microsoft's dependency injection, one singleton each, so
 * every consumer shares the same transceiver, store, observables and board objects. The container
 * builds each singleton when it is first asked for, resolving constructor dependencies such as
 * BoardInitializer's on the transceiver, awaiter and store. ReliableRequest, BoardInfo and
 * SettingsStore are registered as their own types, so they are asked for by class rather than by
 * interface.
 */
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Abstractions.Core.Contracts;
using RecoveryTools.Core.Entities;
using RecoveryTools.Core.Property;
using RecoveryTools.Core.Services;
using ReliableRequestLib;

namespace RecoveryTools.Core.Helpers;

public static class CoreServicesHelper
{
    /// <summary>
    /// The core's services, one instance each, wired through their events. The program adds
    /// IApplicationLogs, IHidSharpLogs and IUpdateBoardProgress.
    /// </summary>
    public static IServiceCollection AddCoreServices(this IServiceCollection services) => services
        .AddSingleton<IDeviceManager, HidDeviceManager>()
        .AddSingleton<IPacketTransceiver, HidPacketTransceiver>()
        .AddSingleton<IResponseAwaiter, ResponseAwaiter>()
        .AddSingleton<IBoardInitializer, BoardInitializer>()
        .AddSingleton<IHidSharpFacade, HidSharpFacade>()
        .AddSingleton<IReader, Reader>()
        .AddSingleton<IWriter, Writer>()
        .AddSingleton<IRecovery, Recovery>()
        .AddSingleton<ILoadFile, LoadFile>()
        .AddSingleton<ReliableRequest>()
        .AddSingleton<BoardInfo>()
        .AddSingleton<SettingsStore>()
        .AddSingleton<IObservable, RecoveryObservable>()
        .AddSingleton<IObservableProperty, RecoveryObservableProperty>()
        .AddSingleton<IConfigBoardManager, ConfigBoardManager>()
        .AddSingleton<IConfigThemeManager, ConfigThemeManager>();
}
