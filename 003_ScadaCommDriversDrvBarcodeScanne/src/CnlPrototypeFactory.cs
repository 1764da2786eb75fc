/*
 * Builds the channel prototype group for the barcode scanner device. The group holds two input
 * channels, read count and read time, each keyed by a TagCode constant and named in Russian or
 * English according to the current locale. The device logic turns this group into its device tags.
 */
using Scada.Comm.Devices;
using Scada.Data.Const;
using Scada.Lang;

namespace Scada.Comm.Drivers.DrvBarcodeScanner
{
    /// <summary>
    /// Создает прототипы каналов
    /// </summary>
    internal static class CnlPrototypeFactory
    {
        public static CnlPrototypeGroup GetGroup()
        {
            var group = new CnlPrototypeGroup();

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = Locale.IsRussian ?
                    "Кол-во считываний" :
                    "Read count",
                CnlTypeID = CnlTypeID.Input,
                TagCode = TagCode.ReadCount,
                FormatCode = "N0"
            });

            // Read time is formatted as a date and time, matching the value the device stores with
            // SetDateTime.
            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = Locale.IsRussian ?
                    "Время считывания" :
                    "Read time",
                CnlTypeID = CnlTypeID.Input,
                TagCode = TagCode.ReadTime,
                FormatCode = "DateTime",
                QuantityCode = "t"
            });

            return group;
        }
    }
}
