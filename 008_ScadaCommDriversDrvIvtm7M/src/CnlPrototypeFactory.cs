/*
 * Builds the channel prototypes for this driver; DevIvtm7MView.GetCnlPrototypes passes these
 * groups to CommUtils.GetCnlPrototypes. GetGroups creates a new list on every call, with four
 * groups in a fixed order: measurements, device data, archive status and commands. Read values
 * take their tag codes from TagCode and commands take theirs from CmdCode, so renaming a constant
 * there changes the code a channel is bound to.
 */
using Scada.Comm.Devices;
using Scada.Data.Models;

namespace Scada.Comm.Drivers.DrvIvtm7M;

/// <summary>
/// Represents the factory of device channel prototypes.
/// <para>Represents a factory that creates channel prototypes.</para>
/// </summary>
internal static class CnlPrototypeFactory
{
    /// <summary>
    /// Gets a group of channel prototypes.
    /// </summary>
    public static List<CnlPrototypeGroup> GetGroups()
    {
        var groups = new List<CnlPrototypeGroup>();

        // Each group is added to the list as soon as it is created, and the list keeps that
        // reference, so prototypes added afterwards still land in it and reassigning the group
        // variable below leaves earlier groups intact.
        var group = new CnlPrototypeGroup("Измерения");
        groups.Add(group);
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Температура",
            TagCode = TagCode.Temperature,
            FormatCode = "N1",
            QuantityCode = "T",
            UnitCode = "Celsius",
        });
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Влажность",
            TagCode = TagCode.Humidity,
            FormatCode = "N1",
            QuantityCode = "Hum",
            UnitCode = "%",
        });

        group = new CnlPrototypeGroup("Прибор");
        groups.Add(group);
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Версия прибора",
            TagCode = TagCode.Version,
            FormatCode = "N2",
        });
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Текущее время",
            TagCode = TagCode.Time,
            FormatCode = "DateTime",
            QuantityCode = "t",
        });

        group = new CnlPrototypeGroup("Архив");
        groups.Add(group);
        // The mask is computed once, with only the Current flag set, and is shared by all four
        // archive prototypes.
        var archiveMask = new ArchiveMask { Current = true }.Value;
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Чтение архива активно",
            TagCode = TagCode.ArchiveReading,
            ArchiveMask = archiveMask,
            FormatCode = "OffOn",
        });
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Размер архива",
            TagCode = TagCode.ArchiveSize,
            ArchiveMask = archiveMask,
            FormatCode = "N0",
        });
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Позиция чтения",
            TagCode = TagCode.ArchivePos,
            ArchiveMask = archiveMask,
            FormatCode = "N0",
        });
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Считанное время",
            TagCode = TagCode.ArchiveTime,
            ArchiveMask = archiveMask,
            FormatCode = "DateTime",
            QuantityCode = "t",
        });

        group = new CnlPrototypeGroup("Команды");
        groups.Add(group);
        // All three command prototypes use CnlTypeID 5 and take their tag codes from CmdCode.
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Синхронизировать время",
            CnlTypeID = 5,
            TagCode = CmdCode.SyncTime,
            FormatCode = "Execute",
        });
        // StartReading uses the String format because its command text may carry a startDT/endDT
        // time filter, as the driver description states; the other two commands use Execute.
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Считать архив",
            CnlTypeID = 5,
            TagCode = CmdCode.StartReading,
            FormatCode = "String",
        });
        group.CnlPrototypes.Add(new CnlPrototype
        {
            Name = "Остановить чтение архива",
            CnlTypeID = 5,
            TagCode = CmdCode.StopReading,
            FormatCode = "Execute",
        });

        return groups;
    }
}
