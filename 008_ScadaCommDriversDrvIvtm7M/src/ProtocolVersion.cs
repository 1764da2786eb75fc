using System.ComponentModel;
using Scada.ComponentModel;

namespace Scada.Comm.Drivers.DrvIvtm7M;

/// <summary>
/// Specifies how queries are formed to read from the archive.
/// <para>Определяет, как формируются запросы на чтение из архива.</para>
/// </summary>
[TypeConverter(typeof(Scada.ComponentModel.EnumConverter))]
internal enum ProtocolVersion
{
    /// <summary>
    /// Auto.
    /// </summary>
    [Description("Авто")]
    Auto,

    /// <summary>
    /// Old.
    /// </summary>
    [Description("Старая")]
    Old,

    /// <summary>
    /// New.
    /// </summary>
    [Description("Новая")]
    New
}
