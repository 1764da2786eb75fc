/*
 * Builds the channel prototype list for this driver as four named groups: phase voltages and
 * currents, active and reactive powers, frequency and cos, and tariff energies. Each group is
 * filled from parallel name/tag suffix arrays, where the display name and the tag code share a
 * prefix. The device view passes the result to CommUtils.GetCnlPrototypes.
 */
using Scada.Comm.Devices;
using Scada.Data.Models;
using System.Collections.Generic;

namespace Scada.Comm.Drivers.DrvCe301
{
    /// <summary>
    /// Produces channel prototypes.
    /// <para>Производит прототипы каналов.</para>
    /// </summary>
    internal static class CnlPrototypeFactory
    {
        /// <summary>
        /// Gets a list of channel prototype groups.
        /// </summary>
        public static List<CnlPrototypeGroup> GetGroups()
        {
            // Every call builds new group and prototype objects, so callers can change the result
            // without affecting later calls.
            var groups = new List<CnlPrototypeGroup>();
            // names and tags are matched by index. Index 3 is the sum, so a loop bound of 3 gives
            // phases only and a bound of 4 adds the total. For example, i=3 gives Name "P сум."
            // and TagCode "Psum".
            var names = new string[] { "a", "b", "c", " сум." };
            var tags = new string[] { "a", "b", "c", "sum" };

            var group = new CnlPrototypeGroup("Напряжения и токи");
            groups.Add(group);
            // Voltages cover phases a to c only: "Ua"/"Ua", "Ub"/"Ub", "Uc"/"Uc".
            for (int i = 0; i < 3; i++)
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "U" + names[i],
                    TagCode = "U" + tags[i],
                    FormatCode = "N1",
                    QuantityCode = "V",
                    UnitCode = "V"
                });
            // Currents also stop at phase c, so the group holds six prototypes in total.
            for (int i = 0; i < 3; i++)
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "I" + names[i],
                    TagCode = "I" + tags[i],
                    FormatCode = "N2",
                    QuantityCode = "I",
                    UnitCode = "A"
                });

            group = new CnlPrototypeGroup("Мощности");
            groups.Add(group);
            // Active power includes the sum element, which gives four prototypes.
            for (int i = 0; i < 4; i++)
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "P" + names[i],
                    TagCode = "P" + tags[i],
                    FormatCode = "N2",
                    QuantityCode = "Power",
                    UnitCode = "kW"
                });
            // Reactive power follows the same four-element pattern and is added after all P
            // prototypes.
            for (int i = 0; i < 4; i++)
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "Q" + names[i],
                    TagCode = "Q" + tags[i],
                    FormatCode = "N2",
                    QuantityCode = "Q",
                    UnitCode = "kVAR"
                });

            group = new CnlPrototypeGroup("Частота и cos");
            groups.Add(group);
            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "F",
                TagCode = "F",
                FormatCode = "N2",
                QuantityCode = "f",
                UnitCode = "Hz"
            });
            // UnitCode is not set here, so Cos gets no unit, unlike every other prototype.
            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Cos",
                TagCode = "Cos",
                FormatCode = "N2",
                QuantityCode = "cos"
            });

            group = new CnlPrototypeGroup("Энергии");
            groups.Add(group);
            // Both arrays are reassigned for tariffs. Index 0 is empty, which yields the
            // total-energy channels "+Wa" with no suffix.
            names = new string[] { "", " 1 тар.", " 2 тар.", " 3 тар.", " 4 тар.", " 5 тар." };
            tags = new string[] { "", "_tar1", "_tar2", "_tar3", "_tar4", "_tar5" };
            // Six passes times four prototypes gives 24 prototypes, ordered per tariff as +Wa,
            // -Wa, +Wr, -Wr. For example, i=2 gives "+Wa 2 тар." with tag "+Wa_tar2".
            for (int i = 0; i < names.Length; i++)
            {
                string nm = names[i];
                string tg = tags[i];

                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "+Wa" + nm,
                    TagCode = "+Wa" + tg,
                    FormatCode = "N2",
                    QuantityCode = "Ea",
                    UnitCode = "kWh"
                });
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "-Wa" + nm,
                    TagCode = "-Wa" + tg,
                    FormatCode = "N2",
                    QuantityCode = "Ea",
                    UnitCode = "kWh"
                });
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "+Wr" + nm,
                    TagCode = "+Wr" + tg,
                    FormatCode = "N2",
                    QuantityCode = "Er",
                    UnitCode = "kVARh"
                });
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "-Wr" + nm,
                    TagCode = "-Wr" + tg,
                    FormatCode = "N2",
                    QuantityCode = "Er",
                    UnitCode = "kVARh"
                });
            }
            // The result holds 6 + 8 + 2 + 24 = 40 prototypes across four groups, in insertion
            // order.
            return groups;
        }
    }
}
