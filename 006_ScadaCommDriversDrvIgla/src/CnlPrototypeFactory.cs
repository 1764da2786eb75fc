/*
 * Builds the fixed set of channel prototypes the driver offers, arranged as six groups: levels,
 * product temperatures, product densities, layer separation, densitometer temperatures and
 * calculated values. Each prototype pairs a display name with a tag code, a number format, and
 * quantity and unit codes. Per-sensor channels are generated in loops whose upper bounds come from
 * DeviceConst, so the number of prototypes follows those limits. The groups, and the prototypes
 * inside each group, are returned in the order they are added.
 */
using Scada.Comm.Devices;
using System.Collections.Generic;

namespace Scada.Comm.Drivers.DrvIgla
{
    /// <summary>
    /// Creates channel prototypes.
    /// <para>Создаёт прототипы каналов.</para>
    /// </summary>
    internal class CnlPrototypeFactory
    {
        /// <summary>
        /// Gets the channel groups.
        /// </summary>
        public static List<CnlPrototypeGroup> GetGroups()
        {
            // A new list is built on every call, so each caller gets its own groups and prototype
            // objects.
            List<CnlPrototypeGroup> groups = new List<CnlPrototypeGroup>();
            CnlPrototypeGroup group;
            List<CnlPrototype> cnlPrototypes;

            group = new CnlPrototypeGroup("Уровни");
            groups.Add(group);
            // cnlPrototypes is an alias for the current group's list. It must be re-pointed right
            // after each new group is created, or the following Add calls would fill the previous
            // group.
            cnlPrototypes = group.CnlPrototypes;
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Уровень НП",
                TagCode = "OilLevel",
                FormatCode = "N1",
                QuantityCode = "l",
                UnitCode = "mm"
            });
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Уровень ПТВ",
                TagCode = "WaterLevel",
                FormatCode = "N1",
                QuantityCode = "l",
                UnitCode = "mm"
            });

            group = new CnlPrototypeGroup("Температуры НП");
            groups.Add(group);
            cnlPrototypes = group.CnlPrototypes;
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Средняя темп. НП",
                TagCode = "AvgTemp",
                FormatCode = "N1",
                QuantityCode = "T",
                UnitCode = "Celsius"
            });
            // TermCnt holds a count rather than a measurement, hence the N0 format, the pcs unit
            // and no quantity code. DensCnt below follows the same pattern.
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Погруж. терм.",
                TagCode = "TermCnt",
                FormatCode = "N0",
                UnitCode = "pcs"
            });
            // Point tags are numbered from 1 to DeviceConst.MaxTermCnt inclusive, producing Temp1,
            // Temp2 and so on. The same number appears in the display name.
            for (int i = 1; i <= DeviceConst.MaxTermCnt; i++)
            {
                cnlPrototypes.Add(new CnlPrototype
                {
                    Name = "Темп. НП в т. " + i,
                    TagCode = "Temp" + i,
                    FormatCode = "N1",
                    QuantityCode = "T",
                    UnitCode = "Celsius"
                });
            }

            group = new CnlPrototypeGroup("Плотности НП");
            groups.Add(group);
            cnlPrototypes = group.CnlPrototypes;
            // The plain Dens tag and the per-point Dens1, Dens2 tags added below differ only by
            // the numeric suffix.
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Плотность НП",
                TagCode = "Dens",
                FormatCode = "N1",
                QuantityCode = "Density",
                UnitCode = "kg/m3"
            });
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Привед. плот. НП",
                TagCode = "CalcDens",
                FormatCode = "N1",
                QuantityCode = "Density",
                UnitCode = "kg/m3"
            });
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Погруж. плот.",
                TagCode = "DensCnt",
                FormatCode = "N0",
                UnitCode = "pcs"
            });
            for (int i = 1; i <= DeviceConst.MaxDensCnt; i++)
            {
                cnlPrototypes.Add(new CnlPrototype
                {
                    Name = "Плот. НП в т. " + i,
                    TagCode = "Dens" + i,
                    FormatCode = "N1",
                    QuantityCode = "Density",
                    UnitCode = "kg/m3"
                });
            }

            group = new CnlPrototypeGroup("Расслоение НП");
            groups.Add(group);
            cnlPrototypes = group.CnlPrototypes;
            // Layer values use the length quantity in millimetres with the N0 format, so they show
            // as whole numbers, unlike the N1 level channels.
            for (int i = 1; i <= DeviceConst.MaxLayerCnt; i++)
            {
                cnlPrototypes.Add(new CnlPrototype
                {
                    Name = "Рассл. НП слоя " + i,
                    TagCode = "Layer" + i,
                    FormatCode = "N0",
                    QuantityCode = "l",
                    UnitCode = "mm"
                });
            }

            group = new CnlPrototypeGroup("Темп. плотномеров");
            groups.Add(group);
            cnlPrototypes = group.CnlPrototypes;
            // One temperature prototype is made per possible densitometer. It is bounded by the
            // same DeviceConst.MaxDensCnt as the density points, so DensTempN pairs with DensN by
            // number.
            for (int i = 1; i <= DeviceConst.MaxDensCnt; i++)
            {
                cnlPrototypes.Add(new CnlPrototype
                {
                    Name = "Темп. плот. " + i,
                    TagCode = "DensTemp" + i,
                    FormatCode = "N1",
                    QuantityCode = "T",
                    UnitCode = "Celsius"
                });
            }

            group = new CnlPrototypeGroup("Расчётные значения");
            groups.Add(group);
            cnlPrototypes = group.CnlPrototypes;
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Объем топлива",
                TagCode = "OilVolume",
                FormatCode = "N1",
                QuantityCode = "Vol",
                UnitCode = "L"
            });
            cnlPrototypes.Add(new CnlPrototype
            {
                Name = "Масса топлива",
                TagCode = "OilMass",
                FormatCode = "N1",
                QuantityCode = "m",
                UnitCode = "kg"
            });

            return groups;
        }
    }
}
