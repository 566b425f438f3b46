// Stand-in for the board's HID interface (VID 0x314B, PID 0x0107) and its open stream: each
// Write is one framed packet for the board, each reply is framed and read back as a byte stream.
using HidSharp;

namespace VirtualBoard;

public class VirtualHidDevice(Board board) : HidDevice
{
    public Board Board { get; } = board;

    public override string DevicePath => "virtual-board";
    public override int VendorID => 0x314B;
    public override int ProductID => 0x0107;
    public override int ReleaseNumberBcd => 0x0100;
    public override int GetMaxInputReportLength() => 512;
    public override int GetMaxOutputReportLength() => 512;
    public override int GetMaxFeatureReportLength() => 0;
    public override string GetFileSystemName() => DevicePath;
    public override string GetFriendlyName() => "Virtual board";
    public override string GetManufacturer(GetStringFlags flags = 0) => "";
    public override string GetProductName(GetStringFlags flags = 0) => "";
    public override string GetSerialNumber(GetStringFlags flags = 0) => "";

    protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig) => new VirtualHidStream(this);
}

public class VirtualHidStream : HidStream
{
    private readonly Board _board;
    private readonly Queue<byte> _incoming = new();
    private bool _closed;

    public VirtualHidStream(VirtualHidDevice device) : base(device)
    {
        _board = device.Board;
        _board.Attach(Enqueue);
        ReadTimeout = 100;
    }

    public override int ReadTimeout { get; set; }
    public override int WriteTimeout { get; set; }

    /// <summary>
    /// Takes one packet: a two-byte little-endian total length, then the body.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (_closed || !_board.IsAttached)
            throw new IOException("The device is not connected.");
        int total = buffer[offset] | (buffer[offset + 1] << 8);
        var reply = _board.Handle(buffer.AsSpan(offset + 2, Math.Min(total, count) - 2).ToArray());
        if (reply != null)
            Enqueue(reply);
    }

    /// <summary>
    /// Gives what has come from the board; 0 when nothing came within ReadTimeout.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        // When nothing arrives within ReadTimeout this returns 0, whereas HidSharp's own HidStream
        // throws TimeoutException. It also hands back as many queued bytes as fit in count,
        // possibly part of a reply, where HidSharp's stream gives one whole input report per read.
        lock (_incoming)
        {
            if (_incoming.Count == 0)
                Monitor.Wait(_incoming, ReadTimeout);
            if ((_closed || !_board.IsAttached) && _incoming.Count == 0)
                throw new IOException("The device is not connected.");
            int n = 0;
            while (n < count && _incoming.Count > 0)
                buffer[offset + n++] = _incoming.Dequeue();
            return n;
        }
    }

    private void Enqueue(byte[] body)
    {
        lock (_incoming)
        {
            int total = body.Length + 2;
            _incoming.Enqueue((byte)total);
            _incoming.Enqueue((byte)(total >> 8));
            foreach (var b in body)
                _incoming.Enqueue(b);
            Monitor.PulseAll(_incoming);
        }
    }

    public override void GetFeature(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    public override void SetFeature(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        lock (_incoming)
        {
            _closed = true;
            Monitor.PulseAll(_incoming);
        }
        base.Dispose(disposing);
    }
}
