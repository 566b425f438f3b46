// Stand-in for the outside DeviceListenerChanged library: tells when a HID device with the given
// VID/PID appears or goes away, by following HidSharp's device list, written from how
// HidSharpFacade calls it.
using HidSharp;

namespace DeviceListenerChanged;

public record TargetVidPid(int Vid, int Pid);

public record DevineInterface(bool allSamePath, bool includeAllSerialNumber, bool includeAllInterfaces);

public class DeviceNotificationListener
{
    public event Action? DeviceMatchedConnected;
    public event Action? DeviceMatchedDisconnected;

    private readonly TargetVidPid _target;
    private readonly object _lock = new();
    private bool _present;

    /// <summary>
    /// A device already there when the listener starts raises nothing; only later changes of
    /// presence do, once each.
    /// </summary>
    public DeviceNotificationListener(TargetVidPid target, DevineInterface deviceInterface)
    {
        _target = target;
        _present = IsPresent();
        // The device list holds the handler, so the listener lives as long as the list does.
        DeviceList.Local.Changed += OnChanged;
    }

    private bool IsPresent() => DeviceList.Local.GetHidDevices(_target.Vid, _target.Pid).Any();

    private void OnChanged(object? sender, DeviceListChangedEventArgs e)
    {
        bool present;
        lock (_lock)
        {
            present = IsPresent();
            if (present == _present)
                return;
            _present = present;
        }
        if (present)
            DeviceMatchedConnected?.Invoke();
        else
            DeviceMatchedDisconnected?.Invoke();
    }
}
