/*
 * Holds a fixed table with one recovery entry for each of the two board ids, containing display
 * names, file names and download addresses. GetItem finds an entry by board id. When
 * RECOVERYTOOLS_SERVER is set, it returns a copy whose download addresses keep their path and
 * query but point at that server.
 */
using System.Collections.Generic;
using System.Linq;

namespace RecoveryTools.Core.Property;

public static class DeviceItems
{
    static DeviceItems()
    {
        Items = [
            new RecoveryItem(
                BoardId: 6,
                name: "M3 City2L",
                bootName: "M3CITY2BBIN",
                bootFormName: "M3CITY2B.BIN",
                mainName: "M3CITY2 BIN",
                mainFormName: "M3CITY2.BIN",
                recovery: "https://firmware.example/download/M3_City2/M3CITY2B.BIN",
                firmware: "https://firmware.example/download/M3_City2/M3CITY2.BIN"),
            new RecoveryItem(
                BoardId: 3,
                name: "Atlas",
                bootName: "ATLAS_B BIN",
                bootFormName: "ATLAS_B.BIN",
                mainName: "ATLAS   BIN",
                mainFormName: "ATLAS.BIN",
                recovery: "https://firmware.example/download/Atlas/ATLAS_B.BIN",
                firmware: "https://firmware.example/download/Atlas/ATLAS.BIN")
        ];
    }

    private static List<RecoveryItem> Items { get; }

    /// <summary>
    /// With RECOVERYTOOLS_SERVER set (e.g. http://127.0.0.1:8080), the download addresses keep
    /// their paths on that server.
    /// </summary>
    public static RecoveryItem GetItem(int id)
    {
        // An unknown id gives null, which is returned whatever the variable holds.
        var item = Items.FirstOrDefault(x => x.BoardId.Equals(id));
        var server = Environment.GetEnvironmentVariable("RECOVERYTOOLS_SERVER");
        if (item == null || string.IsNullOrEmpty(server))
            return item;
        // The with-expression makes a copy, so the static table keeps its original addresses.
        return item with { recovery = OnServer(item.recovery, server), firmware = OnServer(item.firmware, server) };
    }

    private static string OnServer(string address, string server) =>
        new Uri(new Uri(server), new Uri(address).PathAndQuery).ToString();
}
