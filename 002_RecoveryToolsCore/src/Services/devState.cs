/*
 * Keeps a 388-byte in-memory copy of a device state block and exposes its fields as static
 * properties that decode little-endian values at fixed byte offsets. Every setter encodes its
 * value to bytes and passes them, with the field offset and length, to the SendData event. Only
 * when the handler returns 0 are those bytes copied into the local copy, so a refused or unhandled
 * write leaves the copy as it was. The nested classes rtcTimeNow_t, tunState_t, alarms_t, sets_t,
 * algo_t (with pi_t and pi2_t) and pu_t map sub-blocks; each takes its base offset from a
 * constructor call made by devState's own static fields. Init fills the whole copy from a received
 * buffer without sending anything.
 */
using System.Text;

namespace RecoveryTools.Core.Services;

public class devState {
    /// <summary>
    /// Layout of this copy: verStruct at 0..1, the HTTP fields at 4..27, the CRCs at 28..43, flags
    /// and network values at 44..67, timeUtc and the rtcTimeNow_t clock at 68..78, tunState_t from
    /// 84, alarms_t from 188, sets_t from 249, algo_t from 260 with its controller blocks at 292
    /// and 328, and pu_t at 376..385. The array holds only what Init loaded or what a SendData
    /// handler accepted.
    /// </summary>
    public static byte[] data = new byte[388];

    /// <summary>
    /// Does nothing, because all state is static; the instance exists only so Init can be called on
    /// it and chained.
    /// </summary>
    public devState() {
    }

    /// <summary>
    /// Write hook for every setter. It receives the encoded bytes, the target offset in data and
    /// the byte count. Returning 0 commits the bytes to data, and any other value discards them.
    /// With several subscribers, C# returns the last handler's result, so only that handler
    /// decides.
    /// </summary>
    public static event Func<byte[], ushort, ushort, int>? SendData;

    /// <summary>
    /// Example: setting httpLen to 1280 on a little-endian machine sends bytes 00 05 00 00 with
    /// offset 8 and length 4; on a 0 reply data[8..11] take those bytes and the getter returns 1280
    /// again. With no subscriber the call does nothing, so setters leave data unchanged without any
    /// error. An exception from the handler propagates and also leaves data unchanged.
    /// </summary>
    private static void TrySendAndApply(byte[] bytes, int offset) {
        if (SendData != null) {
            // The ushort casts lose nothing here, because every offset passed stays below 388 and
            // the longest write is 91 bytes.
            if (SendData(bytes, (ushort)offset, (ushort)bytes.Length) == 0) {
                // The copy happens only after the handler accepts, so data holds accepted values,
                // never merely requested ones.
                Array.Copy(bytes, 0, data, offset, bytes.Length);
            }
        }
    }

    /// <summary>Версия структуры</summary>
    public static ushort verStruct {
        get {
            // Low byte first: bytes 02 01 give 0x0102 = 258. Bytes 2..3 are not mapped by any
            // property.
            return (ushort)(data[0] | (data[1] << 8));
        }
        set {
            var c = BitConverter.GetBytes(value);
            // The whole two-byte value goes out in one SendData call at offset 0.
            TrySendAndApply(c, 0);
        }
    }
    /// <summary>
    /// Адрес и размер указатея на конец страницы HTTP сервера,
    /// </summary>
    public static uint httpAddr {
        get {
            // Same assembly as every uint getter here: bytes 78 56 34 12 give 0x12345678. When the
            // top byte is 0x80 or more, the shift by 24 makes the int negative, and the cast to
            // uint restores the full unsigned value.
            return (uint)(data[4] | (data[5] << 8) | (data[6] << 16) | (data[7] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 4);
        }
    }

    public static uint httpLen {
        get {
            return (uint)(data[8] | (data[9] << 8) | (data[10] << 16) | (data[11] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 8);
        }
    }

    /// <summary>
    /// md5 хэш
    /// </summary>
    public static uint[] httpMd5 {
        // Builds a new four-element array on every read, so changing its elements changes nothing
        // in data; a whole array must be assigned to write.
        get => [
            BitConverter.ToUInt32(data, 12),
            BitConverter.ToUInt32(data, 16),
            BitConverter.ToUInt32(data, 20),
            BitConverter.ToUInt32(data, 24),
        ];
        set {
            // Null, or any length other than 4, throws before anything is sent.
            if (value == null || value.Length != 4) {
                throw new ArgumentException("Массив должен быть длиной 4");
            }
            // All 16 bytes go out in a single SendData call, so the four words are accepted or
            // rejected together. Example: the word 0x04030201 fills tmp[0..3] with 01 02 03 04.
            byte[] tmp = new byte[16];
            for (int i = 0; i < 4; i++) {
                tmp[(i * 4)] = (byte)(value[i]);
                tmp[(i * 4) + 1] = (byte)(value[i] >> 8);
                tmp[(i * 4) + 2] = (byte)(value[i] >> 16);
                tmp[(i * 4) + 3] = (byte)(value[i] >> 24);
            }
            TrySendAndApply(tmp, 12);
        }
    }

    /// <summary>
    /// CRC настроек
    /// </summary>
    public static uint crcSettings {
        get {
            return (uint)(data[28] | (data[29] << 8) | (data[30] << 16) | (data[31] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 28);
        }
    }

    /// <summary>
    /// CRC имени
    /// </summary>
    public static uint crcName {
        get {
            return (uint)(data[32] | (data[33] << 8) | (data[34] << 16) | (data[35] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 32);
        }
    }
    /// <summary>
    /// CRC расписания
    /// </summary>
    public static uint crcSched {
        get {
            return (uint)(data[36] | (data[37] << 8) | (data[38] << 16) | (data[39] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 36);
        }
    }

    /// <summary>
    /// CRC не используется
    /// </summary>
    public static uint crcBinds {
        get {
            return (uint)(data[40] | (data[41] << 8) | (data[42] << 16) | (data[43] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 40);
        }
    }

    /// <summary>
    /// Номер текущего сценария
    /// </summary>
    public static sbyte schedulerNum {
        get {
            // Read as signed: byte 0xFF comes back as -1.
            return (sbyte)(data[44]);
        }
        set {
            // The byte cast keeps the bit pattern, so -1 is sent as 0xFF.
            var c = new[] { (byte)value };
            TrySendAndApply(c, 44);
        }
    }

    /// <summary>
    /// Кабель подключен
    /// </summary>
    public static byte isLinkUp {
        get {
            // Bytes 46..47 are not mapped, so ipAddr starts at 48.
            return data[45];
        }
        set {
            var c = new[] { value };
            TrySendAndApply(c, 45);
        }
    }
    /// <summary>
    /// IP адрес
    /// </summary>
    public static uint ipAddr {
        get {
            return (uint)(data[48] | (data[49] << 8) | (data[50] << 16) | (data[51] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 48);
        }
    }
    /// <summary>
    /// Маска IP
    /// </summary>
    public static uint netmask {
        get {
            return (uint)(data[52] | (data[53] << 8) | (data[54] << 16) | (data[55] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 52);
        }
    }

    /// <summary>
    /// Шлюз
    /// </summary>
    public static uint gw {
        get {
            return (uint)(data[56] | (data[57] << 8) | (data[58] << 16) | (data[59] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 56);
        }
    }

    /// <summary>
    /// MAC адрес
    /// </summary>
    public static byte[] macAddr {
        // Copies bytes 60..65 into a new array; edits to that array do not reach data.
        get => data.AsSpan(60, 6).ToArray();
        set {
            // Exactly six bytes are required; otherwise the setter throws and nothing is sent.
            if (value == null || value.Length != 6) {
                throw new ArgumentException("Массив должен быть длиной 6");
            }
            // The caller's array is sent as it is. On acceptance, Array.Copy copies its content
            // into data, so later edits to that array do not change the state.
            TrySendAndApply(value, 60);
        }
    }

    /// <summary>
    /// Версия главного кода роутера
    /// </summary>
    public static ushort verMain {
        get {
            return (ushort)(data[66] | (data[67] << 8));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 66);
        }
    }

    /// <summary>
    /// Clock sub-block: year in two bytes, then month, day, hour, min and sec in one byte each, at
    /// _offset through _offset + 6. All members are static, so they are reached through the type
    /// name, and the instance only serves to set _offset.
    /// </summary>
    public class rtcTimeNow_t {
        /// <summary>
        /// Shared by every instance: constructing another rtcTimeNow_t moves all of these
        /// properties to the new base.
        /// </summary>
        private static int _offset;

        public rtcTimeNow_t(int offset) {
            _offset = offset;
        }

        public static ushort year {
            get {
                // With base 72, year reads bytes 72..73, so bytes 01 02 give 0x0201 = 513.
                return (ushort)(data[_offset] | (data[_offset + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset);
            }
        }

        public static byte month {
            get {
                return data[_offset + 2];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 2);
            }
        }

        public static byte day {
            get {
                return data[_offset + 3];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 3);
            }
        }

        public static byte hour {
            get {
                return data[_offset + 4];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 4);
            }
        }

        public static byte min {
            get {
                return data[_offset + 5];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 5);
            }
        }

        public static byte sec {
            get {
                return data[_offset + 6];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 6);
            }
        }

    }

    /// <summary>
    /// Running this constructor during static initialisation is what sets the clock's base to 72.
    /// The sub-block spans bytes 72..78, and bytes 79..83 are not mapped.
    /// </summary>
    public static rtcTimeNow_t rtcTimeNow = new(72);
    /// <summary>
    /// Время с последней инвертации
    /// </summary>
    public static uint timeUtc {
        get {
            return (uint)(data[68] | (data[69] << 8) | (data[70] << 16) | (data[71] << 24));
        }
        set {
            var c = BitConverter.GetBytes(value);
            TrySendAndApply(c, 68);
        }
    }

    /// <summary>
    /// Sub-block at base 84: five one-byte flags at +0..+4, remoteIp at +8, metricAddrOk at +12,
    /// and then a 91-byte text field at +13..+103. That field ends at byte 187, right before
    /// alarms_t begins at 188.
    /// </summary>
    public class tunState_t {
        /// <summary>
        /// Static, so like the other sub-blocks this is one shared base, not a value per instance.
        /// </summary>
        private static int _offset;

        public tunState_t(int offset) {
            _offset = offset;
        }

        public static byte isConnect {
            get {
                return data[_offset];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset);
            }
        }

        public static byte isAlarm {
            get {
                return data[_offset + 1];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 1);
            }
        }

        public static byte isBind {
            get {
                return data[_offset + 2];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 2);
            }
        }

        public static byte useHelpDesk {
            get {
                return data[_offset + 3];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 3);
            }
        }

        public static byte encryptMode {
            get {
                return data[_offset + 4];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 4);
            }
        }

        public static uint remoteIp {
            get {
                // Bytes +5..+7 are skipped, so with base 84 remoteIp sits at 92..95.
                return (uint)(data[_offset + 8] | (data[_offset + 8 + 1] << 8) | (data[_offset + 8 + 2] << 16) | (data[_offset + 8 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 8);
            }
        }

        public static byte metricAddrOk {
            get {
                return data[_offset + 12];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 12);
            }
        }

        /// <summary>
        /// Text stored as UTF-8, ending at a zero byte, inside a fixed 91-byte field.
        /// </summary>
        public static string metricAddr {
            get {
                int length = 0;
                // The scan stops at the first zero byte. If none of the 91 bytes is zero, all 91
                // are decoded, so the stored field may lack a terminator.
                for (; length < 91; length++) {
                    if (data[_offset + 13 + length] == 0) {
                        break;
                    }
                }
                // Bytes that are not valid UTF-8 decode to replacement characters rather than
                // throwing.
                return Encoding.UTF8.GetString(data.AsSpan(_offset + 13, length));
            }
            // A null value throws on value.Length before anything is sent. Example: 60 Cyrillic
            // letters take 120 UTF-8 bytes, so the loop drops one letter at a time until 45
            // remain, which is exactly 90 bytes.
            set {
                // The cut keeps at most 90 UTF-8 bytes, whole characters only. A 90-character
                // ASCII string becomes 91 bytes with the terminator.
                string truncated = value.Length > 90 ? value.Substring(0, 90) : value;
                while (Encoding.UTF8.GetByteCount(truncated) > 90) truncated = truncated[..^1];

                // Only the text and its terminator are sent, so a shorter value leaves older bytes
                // after the zero in data. The getter stops at the zero and never shows them.
                var utf8Bytes = Encoding.UTF8.GetBytes(truncated + "\0");
                TrySendAndApply(utf8Bytes, _offset + 13);
            }
        }

    }

    public static tunState_t tunState = new(84);
    /// <summary>
    /// Sub-block at base 188: four uint words named ...Bits at +0..+15, eleven uint time values at
    /// +16..+59, and restartCount at +60. With base 188, restartCount is byte 248, the last byte
    /// before sets_t.
    /// </summary>
    public class alarms_t {
        private static int _offset;

        public alarms_t(int offset) {
            _offset = offset;
        }

        public static uint testedBits {
            get {
                return (uint)(data[_offset] | (data[_offset + 1] << 8) | (data[_offset + 2] << 16) | (data[_offset + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset);
            }
        }

        public static uint activeBits {
            get {
                return (uint)(data[_offset + 4] | (data[_offset + 4 + 1] << 8) | (data[_offset + 4 + 2] << 16) | (data[_offset + 4 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 4);
            }
        }

        public static uint stopBits {
            get {
                return (uint)(data[_offset + 8] | (data[_offset + 8 + 1] << 8) | (data[_offset + 8 + 2] << 16) | (data[_offset + 8 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 8);
            }
        }

        public static uint restartBits {
            get {
                return (uint)(data[_offset + 12] | (data[_offset + 12 + 1] << 8) | (data[_offset + 12 + 2] << 16) | (data[_offset + 12 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 12);
            }
        }

        public static uint[] time {
            // Each read builds a new 11-element array from +16..+59. Element i comes from +16 +
            // 4*i, so element 10 is read at base + 56.
            get => [
                BitConverter.ToUInt32(data, _offset + 16 + (0 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (1 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (2 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (3 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (4 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (5 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (6 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (7 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (8 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (9 * 4)),
                BitConverter.ToUInt32(data, _offset + 16 + (10 * 4)),
            ];
            set {
                // Null, or any length other than 11, throws before sending.
                if (value == null || value.Length != 11) {
                    throw new ArgumentException("Массив должен быть длиной 11");
                }
                // 44 bytes hold 11 words of 4, packed low byte first and sent in one call, so the
                // whole array is accepted or rejected together.
                byte[] tmp = new byte[44];
                for (int i = 0; i < 11; i++) {
                    tmp[(i * 4)] = (byte)(value[i]);
                    tmp[(i * 4) + 1] = (byte)(value[i] >> 8);
                    tmp[(i * 4) + 2] = (byte)(value[i] >> 16);
                    tmp[(i * 4) + 3] = (byte)(value[i] >> 24);
                }
                TrySendAndApply(tmp, _offset + 16);
            }
        }

        public static byte restartCount {
            get {
                return data[_offset + 60];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 60);
            }
        }

    }

    public static alarms_t alarms = new(188);

    /// <summary>
    /// Sub-block at base 249, packed without alignment. temp is a two-byte signed value at +1..+2
    /// (bytes 250..251), and +4 is not mapped. fan2Percent at +10 is byte 259, just before algo_t
    /// at 260.
    /// </summary>
    public class sets_t {
        private static int _offset;

        public sets_t(int offset) {
            _offset = offset;
        }

        public static byte power {
            get {
                return data[_offset];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset);
            }
        }

        public static short temp {
            get {
                // Signed read: bytes 06 FF give 0xFF06, which the short cast turns into -250.
                return (short)(data[_offset + 1] | (data[_offset + 1 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 1);
            }
        }

        public static byte fan {
            get {
                return data[_offset + 3];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 3);
            }
        }

        public static byte sched {
            get {
                return data[_offset + 5];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 5);
            }
        }

        public static byte mark {
            get {
                return data[_offset + 6];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 6);
            }
        }

        public static byte version {
            get {
                return data[_offset + 7];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 7);
            }
        }

        public static byte fan2 {
            get {
                return data[_offset + 8];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 8);
            }
        }

        public static byte fanPercent {
            get {
                return data[_offset + 9];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 9);
            }
        }

        public static byte fan2Percent {
            get {
                return data[_offset + 10];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 10);
            }
        }

    }

    public static sets_t sets = new(249);

    /// <summary>
    /// Sub-block at base 260 that holds two nested 36-byte controller blocks: pi_t at +32
    /// (292..327) and pi2_t at +68 (328..363). Its own fields fill +2..+31 and +104..+115, around
    /// those blocks. Bytes +0..+1 and +3 are not mapped.
    /// </summary>
    public class algo_t {
        private static int _offset;

        /// <summary>
        /// Sets the shared base and then creates pi and pi2, whose constructors set their own
        /// shared bases. Until this constructor runs, pi and pi2 stay null.
        /// </summary>
        public algo_t(int offset) {
            _offset = offset;
            pi = new(_offset + 32);
            pi2 = new(_offset + 68);
        }

        /// <summary>
        /// All members are static and are read through algo_t.pi_t. The layout is P_Part at +0,
        /// I_Part at +4..+11, _out at +12, integerTimer at +16, error at +20, Kp at +22, Ki at +24,
        /// output_max at +28 and output_min at +32..+35. Bytes +14..+15 and +26..+27 are not
        /// mapped.
        /// </summary>
        public class pi_t {
            private static int _offset;

            public pi_t(int offset) {
                _offset = offset;
            }
            /// <summary>
            /// Пропорционалбная состовляющая
            /// </summary>
            public static int P_Part {
                get {
                    // The int result keeps the sign of the top byte, so 0xFFFFFFFF reads back as -1.
                    return data[_offset] | (data[_offset + 1] << 8) | (data[_offset + 2] << 16) | (data[_offset + 3] << 24);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset);
                }
            }
            public static long I_Part {
                get {
                    // Reads the eight bytes at +4..+11 in one call, so _out must start at +12.
                    return BitConverter.ToInt64(data, _offset + 4);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 4);
                }
            }

            public static short _out {
                get {
                    return (short)(data[_offset + 12] | (data[_offset + 12 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 12);
                }
            }

            public static uint integerTimer {
                get {
                    return (uint)(data[_offset + 16] | (data[_offset + 16 + 1] << 8) | (data[_offset + 16 + 2] << 16) | (data[_offset + 16 + 3] << 24));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 16);
                }
            }

            public static short error {
                get {
                    return (short)(data[_offset + 20] | (data[_offset + 20 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 20);
                }
            }
            /// <summary>
            /// Пропорциональный коэффициент
            /// </summary>
            public static ushort Kp {
                get {
                    return (ushort)(data[_offset + 22] | (data[_offset + 22 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 22);
                }
            }
            /// <summary>
            /// Интегральный коэффициент
            /// </summary>
            public static ushort Ki {
                get {
                    return (ushort)(data[_offset + 24] | (data[_offset + 24 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 24);
                }
            }
            /// <summary>
            /// Максимальное значение выхода
            /// </summary>
            public static int output_max {
                get {
                    // No cast is needed, because the top byte shifted by 24 already sets the sign
                    // of the int.
                    return data[_offset + 28] | (data[_offset + 28 + 1] << 8) | (data[_offset + 28 + 2] << 16) | (data[_offset + 28 + 3] << 24);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 28);
                }
            }
            /// <summary>
            /// Минимальное значение выхода
            /// </summary>
            public static int output_min {
                get {
                    return data[_offset + 32] | (data[_offset + 32 + 1] << 8) | (data[_offset + 32 + 2] << 16) | (data[_offset + 32 + 3] << 24);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 32);
                }
            }
        }

        /// <summary>
        /// Placeholder until algo_t's constructor assigns it; null! only suppresses the nullable
        /// warning.
        /// </summary>
        public static pi_t pi = null!;

        /// <summary>
        /// Same 36-byte layout as pi_t, but with its own shared base. algo_t's constructor sets
        /// that base to 328, directly after pi_t's block ends at 327, so the two blocks do not
        /// overlap.
        /// </summary>
        public class pi2_t {
            private static int _offset;

            public pi2_t(int offset) {
                _offset = offset;
            }
            /// <summary>
            /// Пропорционалбная состовляющая
            /// </summary>
            public static int P_Part {
                get {
                    return data[_offset] | (data[_offset + 1] << 8) | (data[_offset + 2] << 16) | (data[_offset + 3] << 24);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset);
                }
            }
            public static long I_Part {
                get {
                    return BitConverter.ToInt64(data, _offset + 4);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 4);
                }
            }

            public static short _out {
                get {
                    return (short)(data[_offset + 12] | (data[_offset + 12 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 12);
                }
            }

            public static uint integerTimer {
                get {
                    return (uint)(data[_offset + 16] | (data[_offset + 16 + 1] << 8) | (data[_offset + 16 + 2] << 16) | (data[_offset + 16 + 3] << 24));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 16);
                }
            }

            public static short error {
                get {
                    return (short)(data[_offset + 20] | (data[_offset + 20 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 20);
                }
            }
            /// <summary>
            /// Пропорциональный коэффициент
            /// </summary>
            public static ushort Kp {
                get {
                    return (ushort)(data[_offset + 22] | (data[_offset + 22 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 22);
                }
            }
            /// <summary>
            /// Интегральный коэффициент
            /// </summary>
            public static ushort Ki {
                get {
                    return (ushort)(data[_offset + 24] | (data[_offset + 24 + 1] << 8));
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 24);
                }
            }
            /// <summary>
            /// Максимальное значение выхода
            /// </summary>
            public static int output_max {
                get {
                    return data[_offset + 28] | (data[_offset + 28 + 1] << 8) | (data[_offset + 28 + 2] << 16) | (data[_offset + 28 + 3] << 24);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 28);
                }
            }
            /// <summary>
            /// Минимальное значение выхода
            /// </summary>
            public static int output_min {
                get {
                    return data[_offset + 32] | (data[_offset + 32 + 1] << 8) | (data[_offset + 32 + 2] << 16) | (data[_offset + 32 + 3] << 24);
                }
                set {
                    var c = BitConverter.GetBytes(value);
                    TrySendAndApply(c, _offset + 32);
                }
            }
        }

        /// <summary>
        /// Assigned in algo_t's constructor, together with pi.
        /// </summary>
        public static pi2_t pi2 = null!;

        /// <summary>
        /// Отработанное время вентилятора
        /// </summary>
        public static uint timeOff {
            // With base 260 this is bytes 280..283. timeWork and timeWarmUp follow it and end at
            // 291, just before pi at 292.
            get {
                return (uint)(data[_offset + 20] | (data[_offset + 20 + 1] << 8) | (data[_offset + 20 + 2] << 16) | (data[_offset + 20 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 20);
            }
        }
        /// <summary>
        /// Отработанное время обогревателя
        /// </summary>
        public static uint timeWork {
            get {
                return (uint)(data[_offset + 24] | (data[_offset + 24 + 1] << 8) | (data[_offset + 24 + 2] << 16) | (data[_offset + 24 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 24);
            }
        }

        /// <summary>
        /// Если на улице -273, значит нет связи с ВБ
        /// </summary>
        public static short tempPv {
            // Example: -273 is stored as EF FE. 0xFEEF is 65263, and the short cast turns it back
            // into -273.
            get {
                return (short)(data[_offset + 6] | (data[_offset + 6 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 6);
            }
        }
        /// <summary>
        /// Температура на улице с ВБ
        /// </summary>
        public static short tempExt {
            get {
                return (short)(data[_offset + 8] | (data[_offset + 8 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 8);
            }
        }

        /// <summary>
        /// Если на НВС -273, значит нет связи с ВБ
        /// </summary>
        public static short tempBWater {
            get {
                return (short)(data[_offset + 10] | (data[_offset + 10 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 10);
            }
        }

        /// <summary>
        /// PWM вентилятора
        /// </summary>
        public static byte pwmFan1 {
            get {
                return data[_offset + 12];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 12);
            }
        }

        /// <summary>
        /// PWM вентилятора2
        /// </summary>
        public static byte pwmFan2 {
            get {
                return data[_offset + 13];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 13);
            }
        }

        /// <summary>
        /// PWM регулятора
        /// </summary>
        public static byte pwmValve {
            get {
                return data[_offset + 14];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 14);
            }
        }


        /// <summary>
        /// Состояние нагревательного элемента
        /// </summary>
        public static byte stateHeat {
            get {
                return data[_offset + 15];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 15);
            }
        }

        /// <summary>
        /// Состояние нагревательного элемента 2
        /// </summary>
        public static byte stateHeat2 {
            get {
                return data[_offset + 16];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 16);
            }
        }

        /// <summary>
        /// Состояние циркулятора
        /// </summary>
        public static byte stateCap {
            get {
                return data[_offset + 17];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 17);
            }
        }

        /// <summary>
        /// Состояние циркуляционного насоса
        /// </summary>
        public static byte statePump {
            get {
                return data[_offset + 18];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 18);
            }
        }

        /// <summary>
        /// Должен ли алгоритм работать
        /// </summary>
        public static byte isMustWork {
            get {
                return data[_offset + 2];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset + 2);
            }
        }

        /// <summary>
        /// Задержка изменения мощности
        /// </summary>
        public static ushort delayTick {
            get {
                return (ushort)(data[_offset + 4] | (data[_offset + 4 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 4);
            }
        }

        /// <summary>
        /// Длительность включенного состояния
        /// </summary>
        public static uint timeWarmUp {
            get {
                return (uint)(data[_offset + 28] | (data[_offset + 28 + 1] << 8) | (data[_offset + 28 + 2] << 16) | (data[_offset + 28 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 28);
            }
        }

        /// <summary>
        /// Мощность
        /// </summary>
        public static int heatDuty {
            get {
                // +104 lies past the end of pi2's block at +103, so heatDuty uses bytes 364..367.
                return data[_offset + 104] | (data[_offset + 104 + 1] << 8) | (data[_offset + 104 + 2] << 16) | (data[_offset + 104 + 3] << 24);
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 104);
            }
        }


        /// <summary>
        /// Задержка перед выключением вентилятора
        /// </summary>
        public static ushort blowTick {
            get {
                // Bytes +110..+111 are not mapped. counterHeaterMax at +112..+115 ends at byte
                // 375, one byte before pu_t at 376.
                return (ushort)(data[_offset + 108] | (data[_offset + 108 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 108);
            }
        }

        /// <summary>
        /// Счетчик времени работы на максимуме
        /// </summary>
        public static uint counterHeaterMax {
            get {
                return (uint)(data[_offset + 112] | (data[_offset + 112 + 1] << 8) | (data[_offset + 112 + 2] << 16) | (data[_offset + 112 + 3] << 24));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 112);
            }
        }
    }

    /// <summary>
    /// Creating algo here sets algo_t's base, and through its constructor also the bases of pi_t
    /// and pi2_t.
    /// </summary>
    public static algo_t algo = new(260);

    /// <summary>
    /// Sub-block at base 376: isConnect at +0, with +1..+3 not mapped, two version words at +4 and
    /// +6, and a signed temperature at +8..+9. It ends at byte 385, and bytes 386..387 are not
    /// mapped.
    /// </summary>
    public class pu_t {
        private static int _offset;

        public pu_t(int offset) {
            _offset = offset;
        }
        /// <summary>
        /// Состояние подключения
        /// </summary>
        public static byte isConnect {
            get {
                return data[_offset];
            }
            set {
                var c = new[] { value };
                TrySendAndApply(c, _offset);
            }
        }

        /// <summary>
        /// Версия основной прошивки
        /// </summary>
        public static ushort fwMainVer {
            get {
                return (ushort)(data[_offset + 4] | (data[_offset + 4 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 4);
            }
        }

        /// <summary>
        /// Версия прошивки загрузчика
        /// </summary>
        public static ushort fwBootVer {
            get {
                return (ushort)(data[_offset + 6] | (data[_offset + 6 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 6);
            }
        }

        /// <summary>
        /// Температура ВУ
        /// </summary>
        public static short temp {
            get {
                return (short)(data[_offset + 8] | (data[_offset + 8 + 1] << 8));
            }
            set {
                var c = BitConverter.GetBytes(value);
                TrySendAndApply(c, _offset + 8);
            }
        }
    }

    public static pu_t pu = new(376);

    /// <summary>
    /// Overwrites all 388 bytes of data from ar, starting at ar[offset]; the default of 1 skips
    /// ar[0], so ar[1] becomes data[0]. ar needs at least offset + 388 elements. A shorter array
    /// throws IndexOutOfRangeException part way, after the earlier bytes have already been
    /// replaced. No SendData call is made.
    /// </summary>
    public devState Init(byte[] ar, int offset = 1) {
        for (int i = 0; i < data.Length; i++) {
            data[i] = ar[i + offset];
        }
        return this;
    }
}
