// Stand-in for the host's data library (Scada.Data.Const, Scada.Data.Models).
using Scada.Comm.Devices;

namespace Scada.Data.Const
{
    /// <summary>
    /// The channel type identifiers.
    /// <para>Идентификаторы типов каналов.</para>
    /// </summary>
    public static class CnlTypeID
    {
        public const int Input = 1;
    }
}

namespace Scada.Data.Models
{
    /// <summary>
    /// Represents a value and status of a channel.
    /// <para>Представляет значение и статус канала.</para>
    /// </summary>
    public struct CnlData(double val, int stat)
    {
        public double Val { get; set; } = val;
        public int Stat { get; set; } = stat;
    }

    /// <summary>
    /// Represents a slice of device data at a time.
    /// <para>Представляет срез данных устройства на момент времени.</para>
    /// </summary>
    public class DeviceSlice(DateTime timestamp, DeviceTag[] deviceTags, CnlData[] cnlData)
    {
        public DateTime Timestamp { get; } = timestamp;
        public DeviceTag[] DeviceTags { get; } = deviceTags;
        public CnlData[] CnlData { get; } = cnlData;
        public string Descr { get; set; }
    }

    /// <summary>
    /// Specifies how the event text is formatted.
    /// <para>Определяет, как форматируется текст события.</para>
    /// </summary>
    public enum EventTextFormat
    {
        AsIs
    }

    /// <summary>
    /// Represents an event raised by a device.
    /// <para>Представляет событие, созданное устройством.</para>
    /// </summary>
    public class DeviceEvent(DeviceTag deviceTag)
    {
        public DeviceTag DeviceTag { get; } = deviceTag;
        public DateTime Timestamp { get; set; }
        public EventTextFormat TextFormat { get; set; }
        public string Text { get; set; }
        public string Descr { get; set; }
    }

    /// <summary>
    /// Represents a telecontrol command.
    /// <para>Представляет команду телеуправления.</para>
    /// </summary>
    public class TeleCommand
    {
        public int DeviceNum { get; set; }
        public int CmdNum { get; set; }
        public byte[] CmdData { get; set; }
    }

    /// <summary>
    /// Represents an archive bit mask.
    /// <para>Представляет битовую маску архивов.</para>
    /// </summary>
    public class ArchiveMask
    {
        public bool Current { get; set; }
        public int Value => Current ? 1 : 0;
    }

    /// <summary>
    /// Represents an event bit mask.
    /// <para>Представляет битовую маску событий.</para>
    /// </summary>
    public class EventMask
    {
        public bool Enabled { get; set; }
        public bool Command { get; set; }
        public int Value => (Enabled ? 1 : 0) | (Command ? 2 : 0);
    }
}
