// Stand-in for the board's USB connection: a HidSharp device list that holds the virtual board
// while it is plugged in. Install puts it in place of HidSharp's own list (DeviceList.Local).
using HidSharp;

namespace VirtualBoard;

public class VirtualDeviceList : DeviceList
{
    private static VirtualDeviceList? _instance;
    private readonly List<Device> _devices = [];

    /// <summary>
    /// Makes the virtual list HidSharp's DeviceList.Local, once per process.
    /// </summary>
    public static VirtualDeviceList Install()
    {
        if (_instance != null)
            return _instance;
        _instance = new VirtualDeviceList();
        typeof(DeviceList).GetProperty(nameof(Local))!.SetValue(null, _instance);
        return _instance;
    }

    public override bool AreDriversBeingInstalled => false;

    public override IEnumerable<Device> GetAllDevices()
    {
        lock (_devices)
            return [.. _devices];
    }

    public void Plug(Board board)
    {
        lock (_devices)
            _devices.Add(new VirtualHidDevice(board));
        RaiseChanged();
    }

    /// <summary>
    /// Takes the board away; its open streams stop working as a pulled cable's would.
    /// </summary>
    public void Unplug()
    {
        List<Device> removed;
        lock (_devices)
        {
            removed = [.. _devices];
            _devices.Clear();
        }
        foreach (VirtualHidDevice device in removed)
            device.Board.Detach();
        RaiseChanged();
    }
}
