using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvIvtm7M;

/// <summary>
/// Represents driver utilities.
/// <para>Представляет утилиты драйвера.</para>
/// </summary>
internal class DriverUtils
{
    /// <summary>
    /// The driver code.
    /// </summary>
    public const string DriverCode = "DrvIvtm7M";
}
