/*
 * Carries a device's network state (IP, mask, gateway, MAC, link status) and a time held both as
 * text and as a DateTime.
 */
using System;

namespace RecoveryTools.Core.Property;

public class DevStateItem
{
    public string Ip { get; set; }
    public string Mask { get; set; }
    public string GateWay { get; set; }
    public string MacAddr { get; set; }
    public bool IsLinkUp { get; set; }
    public string Time { get; set; }
    public DateTime DateTime { get; set; }
}
