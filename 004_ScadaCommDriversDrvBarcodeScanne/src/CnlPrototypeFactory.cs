/*
 * Builds the channel prototypes for a barcode scanner device: an input channel for the read count
 * and one for the read time, each named in Russian or English according to the current locale.
 */
using Scada.Comm.Devices;
using Scada.Data.Const;
using Scada.Lang;

namespace Scada.Comm.Drivers.DrvBarcodeScanner;

/// <summary>
/// Produces channel prototypes.
/// <para>Производит прототипы каналов.</para>
/// </summary>
internal static class CnlPrototypeFactory
{
    /// <summary>
    /// Creates a group of channel prototypes for a device.
    /// </summary>
    public static CnlPrototypeGroup GetGroup()
    {
        // A new group is built on every call, so callers never share one prototype list.
        CnlPrototypeGroup group = new CnlPrototypeGroup();

        // The N0 format shows the count as a whole number with no decimals.
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = Locale.IsRussian ? "Кол-во считываний" : "Read count",
            CnlTypeID = CnlTypeID.Input,
            TagCode = TagCode.ReadCount,
            FormatCode = "N0"
        });

        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = Locale.IsRussian ? "Время считывания" : "Read time",
            CnlTypeID = CnlTypeID.Input,
            TagCode = TagCode.ReadTime,
            FormatCode = "DateTime",
            QuantityCode = "t"
        });

        return group;
    }
}
