using RecoveryTools.Core.Entities.Structs;

namespace RecoveryTools.Core.Entities.Base;

/// <summary>
/// The scheduler block read from the board, and its tasks read and written in place in it.
/// </summary>
public class SchedulerSettings
{
    /// <summary>
    /// Told why a change to a task was refused.
    /// </summary>
    public Action<string>? ErrorProperty;

    /// <summary>
    /// The block as the board gives and takes it.
    /// </summary>
    public scheduler_t Scheduler = new() { data = new byte[84] };

    /// <summary>
    /// One task: 8 bytes at its offset. Byte 0 holds on (bit 0), power (bit 1), mode (bits 2-3)
    /// and day (bits 4-7); then hour, min, fan, fan2, one unused byte and temp in tenths of a
    /// degree, little-endian.
    /// </summary>
    public class tasks_t
    {
        protected readonly int _offset;
        protected readonly SchedulerSettings _parent;

        public tasks_t(int offset, SchedulerSettings parent)
        {
            _offset = offset;
            _parent = parent;
        }

        private byte[] Data => _parent.Scheduler.data;

        private ushort GetBits(int shift, int mask) => (ushort)((Data[_offset] >> shift) & mask);

        private void SetBits(int shift, int mask, ushort value) =>
            Data[_offset] = (byte)((Data[_offset] & ~(mask << shift)) | ((value & mask) << shift));

        public ushort on { get => GetBits(0, 0x01); set => SetBits(0, 0x01, value); }
        public ushort power { get => GetBits(1, 0x01); set => SetBits(1, 0x01, value); }
        public ushort mode { get => GetBits(2, 0x03); set => SetBits(2, 0x03, value); }
        public ushort day { get => GetBits(4, 0x0F); set => SetBits(4, 0x0F, value); }
        public ushort hour { get => Data[_offset + 1]; set => Data[_offset + 1] = (byte)value; }
        public ushort min { get => Data[_offset + 2]; set => Data[_offset + 2] = (byte)value; }
        public byte fan { get => Data[_offset + 3]; set => Data[_offset + 3] = value; }
        public byte fan2 { get => Data[_offset + 4]; set => Data[_offset + 4] = value; }

        public ushort temp
        {
            get => (ushort)(Data[_offset + 6] | (Data[_offset + 7] << 8));
            set
            {
                Data[_offset + 6] = (byte)value;
                Data[_offset + 7] = (byte)(value >> 8);
            }
        }
    }
}
