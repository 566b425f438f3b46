/*
 * Plain settable data for one scheduler entry's initial state: on flag, time and day, power, mode,
 * temperatures, two fan values and a temperature range.
 */
namespace RecoveryTools.Model;

public class SchedulerInitElement
{
    public bool On { get; set; }
    public ushort PrevTemp { get; set; }
    public ushort Hour { get; set; }
    public ushort Min { get; set; }
    public ushort Day { get; set; }
    public bool Power { get; set; }
    public ushort Mode { get; set; }
    public ushort Temp { get; set; }
    public ushort Fan { get; set; }
    public ushort Fan2 { get; set; }
    public double MinTemp { get; set; }
    public double MaxTemp { get; set; }
}
