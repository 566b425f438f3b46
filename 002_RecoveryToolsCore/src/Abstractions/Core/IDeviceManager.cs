/*
 * Declares a HidSharp device connection opened by vendor and product id, with connect and
 * disconnect events.
 */
using HidSharp;

namespace RecoveryTools.Abstractions.Core;

public interface IDeviceManager
{
    event Action? Connected;
    event Action? Disconnected;
    bool IsOpen { get; }
    DeviceStream? Stream { get; }
    void Start(int vid, int pid);
    void Stop();
}
