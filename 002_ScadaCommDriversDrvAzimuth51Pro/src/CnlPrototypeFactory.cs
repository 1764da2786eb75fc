/*
 * Builds the list of channel prototype groups offered for an Azimuth device. The fixed groups hold
 * navigation, flag, analog, counter, fuel, temperature and CAN channels, each tagged with a code
 * from TagCode, and a group of calculated channels can follow them. GetGroups fills the main
 * groups in order and, when asked, calls AddCalculatedChannels, which runs the four per-flag
 * helpers in sequence. The calculated channels read bits of the flag channels through DataRel
 * offsets. Those offsets depend on the exact number and order of every channel added before them,
 * so the helpers must run in the shown order and after all main groups.
 */
using Scada.Comm.Devices;
using System;
using System.Collections.Generic;

namespace Scada.Comm.Drivers.DrvAzimuth51Pro
{
    /// <summary>
    /// Represents a factory for creating channel prototypes.
    /// <para>Представляет фабрику для создания прототипов каналов.</para>
    /// </summary>
    internal static class CnlPrototypeFactory
    {
        /// <summary>
        /// The number of flags per report.
        /// </summary>
        private const int FlagCount = 5;
        /// <summary>
        /// The number of analog inputs per report.
        /// </summary>
        private const int AnalogCount = 3;
        /// <summary>
        /// The number of counters per report.
        /// </summary>
        private const int CounterCount = 3;
        /// <summary>
        /// The number of fuel sensors per report.
        /// </summary>
        private const int FuelSensorCount = 3;
        /// <summary>
        /// The number of temperature sensors per report.
        /// </summary>
        private const int TempSensorCount = 8;


        /// <summary>
        /// Adds the calculated channels to the specified list.
        /// </summary>
        private static void AddCalculatedChannels(List<CnlPrototypeGroup> groups)
        {
            // The four helpers share this one group, and each later helper derives its starting
            // offset from how many channels the earlier ones already added, so their call order is
            // fixed.
            CnlPrototypeGroup group = new("Расчётные каналы");
            AddFlag0Channels(group);
            AddFlag1Channels(group);
            AddFlag2Channels(group);
            AddFlag3Channels(group);
            groups.Add(group);
        }

        /// <summary>
        /// Adds additional channels calculated from flag 0.
        /// </summary>
        private static void AddFlag0Channels(CnlPrototypeGroup group)
        {
            // -28 is the distance back from the first calculated channel to Flag 0. The 34 main
            // channels take positions 0 to 33, so this channel sits at 34 while Flag 0 sits at 6,
            // after the six basic parameters, and 6 - 34 = -28. Each rid-- keeps the reference on
            // Flag 0 as the next channel lands one position further on; the second channel, at 35,
            // uses -29.
            int rid = -28;

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Признак времени",
                TagCode = "FL0.TIME",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 7)",
                FormatCode = "N0",
                QuantityCode = "t"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Нав. решение",
                TagCode = "FL0.NAV_DES",
                CnlTypeID = 3,
                FormulaEnabled = false,
                InFormula = $"GetBits(DataRel({rid--}), 5, 2)",
                FormatCode = "N0"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Тип отчёта",
                TagCode = "FL0.REPORT_TYPE",
                CnlTypeID = 3,
                FormulaEnabled = false,
                InFormula = $"GetBits(DataRel({rid--}), 0, 5)",
                FormatCode = "N0"
            });
        }

        /// <summary>
        /// Adds additional channels calculated from flag 1.
        /// </summary>
        private static void AddFlag1Channels(CnlPrototypeGroup group)
        {
            // Flag 1 sits one position after Flag 0, while three channels have already been added
            // to the group, so -27 - 3 = -30; the first channel here, at position 37, then points
            // to 37 - 30 = 7, which is Flag 1.
            int rid = -27 - group.CnlPrototypes.Count;

            // The eight channels below take bits 7 down to 0 of Flag 1 in order, one bit per
            // channel, with rid-- keeping every one of them on Flag 1.
            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Статус SIM",
                TagCode = "FL1.SIM",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 7)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "КЗ антенны",
                TagCode = "FL1.G_SHORT",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 6)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Антенна не подключена",
                TagCode = "FL1.G_OPEN",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 5)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Статус GSM",
                TagCode = "FL1.GSM_REG",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 4)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Внешнее питание",
                TagCode = "FL1.EXT_VCC",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 3)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Статус зажигания",
                TagCode = "FL1.IGN",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 2)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Зажигание не подключено",
                TagCode = "FL1.IGN_ERR",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 1)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Датчик движения",
                TagCode = "FL1.MOV",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 0)",
                FormatCode = "N0",
                QuantityCode = "State"
            });
        }

        /// <summary>
        /// Adds additional channels calculated from flag 2.
        /// </summary>
        private static void AddFlag2Channels(CnlPrototypeGroup group)
        {
            // With eleven channels already in the group, -26 - 11 = -37, so the first channel
            // here, at position 45, reaches 45 - 37 = 8, the Flag 2 channel.
            int rid = -26 - group.CnlPrototypes.Count;

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Дифференциальный GPS",
                TagCode = "FL2.DGPS",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 7)",
                FormatCode = "N0",
                QuantityCode = "State"
            });

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Тревога",
                TagCode = "FL2.ALARM",
                CnlTypeID = 3,
                FormulaEnabled = true,
                InFormula = $"GetBit(DataRel({rid--}), 6)",
                FormatCode = "N0",
                QuantityCode = "SecState"
            });

            // Outputs 3, 2, 1 map to bits 5, 4, 3 through i + 2; together with the two channels
            // above and the inputs below, they cover bits 7 down to 0 of Flag 2 exactly once.
            for (int i = 3; i >= 1; i--)
            {
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = $"Выход {i}",
                    TagCode = $"FL2.O_{i}",
                    CnlTypeID = 3,
                    FormulaEnabled = true,
                    InFormula = $"GetBit(DataRel({rid--}), {i + 2})",
                    FormatCode = "N0",
                    QuantityCode = "RelayState"
                });
            }

            // Inputs 3, 2, 1 map to bits 2, 1, 0 through i - 1, continuing the descending bit
            // order after the outputs.
            for (int i = 3; i >= 1; i--)
            {
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = $"Вход {i}",
                    TagCode = $"FL2.I_{i}",
                    CnlTypeID = 3,
                    FormulaEnabled = true,
                    InFormula = $"GetBit(DataRel({rid--}), {i - 1})",
                    FormatCode = "N0",
                    QuantityCode = "State"
                });
            }
        }

        /// <summary>
        /// Adds additional channels calculated from flag 3.
        /// </summary>
        private static void AddFlag3Channels(CnlPrototypeGroup group)
        {
            // Nineteen channels precede this one in the group, giving -25 - 19 = -44, and position
            // 53 - 44 = 9 is Flag 3. Flag 4 gets no calculated channels.
            int rid = -25 - group.CnlPrototypes.Count;

            group.CnlPrototypes.Add(new CnlPrototype
            {
                Name = "Напряжение аккумулятора",
                TagCode = "FL3.ACC",
                CnlTypeID = 3,
                FormulaEnabled = false,
                InFormula = $"GetBits(DataRel({rid--}), 4, 2)",
                FormatCode = "N0",
                QuantityCode = "V"
            });
        }


        /// <summary>
        /// Gets the channel prototype groups.
        /// </summary>
        public static List<CnlPrototypeGroup> GetGroups(bool addCalculatedChannels)
        {
            var groups = new List<CnlPrototypeGroup>();

            // The six basic parameters come first, so Flag 0 lands at position 6; the base offsets
            // in the flag helpers rely on this count.
            CnlPrototypeGroup group = new("Основные параметры");
            // Configure is used here because this channel needs a quantity code as well as the
            // time format.
            group.AddCnlPrototype(TagCode.DateTime, "Дата и время")
                .Configure(cnl =>
                {
                    cnl.FormatCode = "Time";
                    cnl.QuantityCode = "t";
                });
            group.AddCnlPrototype(TagCode.Latitude, "Широта")
                .SetFormat("N6");
            group.AddCnlPrototype(TagCode.Longitude, "Долгота")
                .SetFormat("N6");
            group.AddCnlPrototype(TagCode.Speed, "Скорость")
                .SetFormat("N1");
            group.AddCnlPrototype(TagCode.Height, "Высота")
                .SetFormat("N0");
            group.AddCnlPrototype(TagCode.Bearing, "Курс")
                .SetFormat("N0");
            groups.Add(group);

            // The group is added to the list before it is filled; the list holds the same object,
            // so the channels added afterwards still appear in it.
            group = new("Флаги");
            groups.Add(group);

            // Flags 0 to 4 occupy positions 6 to 10 in the overall order, and these are the
            // positions that the DataRel offsets in the calculated channels point to.
            for (int i = 0; i < FlagCount; i++)
            {
                group.AddCnlPrototype(TagCode.GetFlagCode(i), "Флаг " + i)
                    .SetFormat("X2");
            }

            group = new("Аналоговые входы");
            groups.Add(group);

            for (int i = 0; i < AnalogCount; i++)
            {
                // Tag codes and names are 1-based (A1 to A3) while the loop index starts at 0;
                // GetAnalogCode and the name both add the one.
                group.AddCnlPrototype(TagCode.GetAnalogCode(i), "Вход " + (i + 1))
                    .SetFormat("N0");
            }

            group = new("Счётчики");
            groups.Add(group);

            for (int i = 0; i < CounterCount; i++)
            {
                group.AddCnlPrototype(TagCode.GetCounterCode(i), "Счётчик " + (i + 1))
                    .SetFormat("N0");
            }

            group = new("Датчики уровня топлива");
            groups.Add(group);

            for (int i = 0; i < FuelSensorCount; i++)
            {
                group.AddCnlPrototype(TagCode.GetFuelCode(i), "Уровень топлива " + (i + 1))
                    .SetFormat("N0");
            }

            group = new("Датчики температуры");
            groups.Add(group);

            for (int i = 0; i < TempSensorCount; i++)
            {
                // Built directly rather than through AddCnlPrototype, so that the quantity and
                // unit codes can be set alongside the format.
                group.CnlPrototypes.Add(new CnlPrototype
                {
                    Name = "Температура " + (i + 1),
                    TagCode = TagCode.GetTemperatureCode(i),
                    FormatCode = "N1",
                    QuantityCode = "T",
                    UnitCode = "Celsius"
                });
            }

            // Unlike the groups above, CAN is added to the list only after its six channels, which
            // gives the same resulting order.
            group = new("CAN");
            group.AddCnlPrototype(TagCode.CAN.WorkTime, "CAN. Время работы")
                .SetFormat("N2");
            group.AddCnlPrototype(TagCode.CAN.FuelCons, "CAN. Расход топлива")
                .SetFormat("N1");
            group.AddCnlPrototype(TagCode.CAN.FuelLevel, "CAN. Уровень топлива")
                .SetFormat("N1");
            group.AddCnlPrototype(TagCode.CAN.EngineTemp, "CAN. Температура двигателя")
                .SetFormat("N0");
            group.AddCnlPrototype(TagCode.CAN.Kilometerage, "CAN. Пробег")
                .SetFormat("N3");
            group.AddCnlPrototype(TagCode.CAN.Flags, "CAN. Флаги")
                .SetFormat("X4");
            groups.Add(group);

            // The calculated group must stay last because its DataRel offsets assume exactly the
            // 34 channels above. Adding, removing or reordering any of them requires recomputing
            // the base offsets in the flag helpers.
            if (addCalculatedChannels)
                AddCalculatedChannels(groups);

            return groups;
        }
    }
}
