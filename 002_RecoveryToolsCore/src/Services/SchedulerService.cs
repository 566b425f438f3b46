/*
 * Exposes ten scheduler tasks on one shared instance reached through Instance. Each task replaces
 * the base task's on, power and temp with checked versions. Temperatures are compared in tenths
 * against the range that the GetTemp handler returns, and messages go out through the inherited
 * ErrorProperty.
 */
using System;
using RecoveryTools.Core.Entities.Base;

namespace RecoveryTools.Core.Services;

public class SchedulerService : SchedulerSettings
{
    private SchedulerService()
    {
        for (int i = 0; i < 10; i++)
        {
            // Task offsets are 4, 12, 20 and so on up to 76, eight apart.
            Tasks[i] = new tasks_t(4 + (i * 8), this);
        }
    }

    /// <summary>
    /// The field is set once by the static initializer, and the private constructor prevents any
    /// other instance from being made.
    /// </summary>
    private static readonly SchedulerService _instanse = new SchedulerService();
    public static SchedulerService Instance => _instanse;

    public tasks_t[] Tasks = new tasks_t[10];
    /// <summary>
    /// GetTemp must be subscribed before on or temp can change; it returns MIN and MAX in the same
    /// tenths units as base.temp.
    /// </summary>
    public event Func<(ushort MIN, ushort MAX)>? GetTemp;
    public event Action? Error;

    public new  class tasks_t : SchedulerSettings.tasks_t
    {
        public tasks_t(int offset, SchedulerService parent) : base(offset, parent)
        {
        }

        public new bool on
        {
            get { return (base.on & 0x01) != 0; }
            set
            {
                // Only bit 0 of base.on is used, and setting the value it already has does
                // nothing.
                if ((base.on & 0x01) != 0 == value)
                    return;
                
                if (((SchedulerService)_parent).GetTemp == null)
                {
                    _parent.ErrorProperty?.Invoke("Не удалось получить информацию о температуре!");
                    return;
                }

                var (MIN, MAX) = ((SchedulerService)_parent).GetTemp!.Invoke();
                // m is bits 1–2 of mode. Whenever on changes, power bit 0 is set if m is 0 and
                // cleared otherwise.
                var m = (ushort)((mode >> 1) & 0x03);
                ushort t = base.temp;
                
                if (t >= MIN && t <= MAX)
                {
                    base.on = value ? (ushort)(base.on | 0x01) : (ushort)(base.on & ~(1 << 0));
                    base.power = m == 0 ? (ushort)(base.power | 0x01) : (ushort)(base.power & ~(1 << 0));
                    return;
                }

                // When the temperature is out of range and m is 0, the change still happens, but
                // Error and a message are raised first; other modes apply the change without a
                // message.
                if (m == 0)
                {
                    ((SchedulerService)_parent).Error?.Invoke();
                    _parent.ErrorProperty?.Invoke("Указанная температура за пределами допуска!");
                    base.on = value ? (ushort)(base.on | 0x01) : (ushort)(base.on & ~(1 << 0));
                    base.power = m == 0 ? (ushort)(base.power | 0x01) : (ushort)(base.power & ~(1 << 0));
                    return;
                }

                base.on = value ? (ushort)(base.on | 0x01) : (ushort)(base.on & ~(1 << 0));
                base.power = m == 0 ? (ushort)(base.power | 0x01) : (ushort)(base.power & ~(1 << 0));
            }
        }

        public new bool power
        {
            get { return (base.power & 0x01) != 0; }
            set
            {
                if (power == value)
                    return;
                base.power = value ? (ushort)(base.power | 0x01) : (ushort)(base.power & ~(1 << 0));
            }
        }

        public new double temp
        {
            // The value is stored in tenths, so raw 235 reads as 23.5.
            get { return (double)base.temp / 10; }
            set
            {
                if (temp == value)
                    return;
                
                if (((SchedulerService)_parent).GetTemp == null)
                {
                    _parent.ErrorProperty?.Invoke("Не удалось получить информацию о температуре!");
                    return;
                }
                // The cast truncates, so 23.57 becomes 235. An out-of-range raw value leaves
                // base.temp unchanged.
                ushort val = (ushort)(value * 10);
                
                var (MIN, MAX) = ((SchedulerService)_parent).GetTemp!.Invoke();
                if (val >= MIN && val <= MAX)
                    base.temp = val;
                else
                    _parent.ErrorProperty?.Invoke("Указанная температура за пределами допуска!");
            }
        }
    }
}
