using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvIvtm7M.View;

/// <summary>
/// Represents the driver view.
/// <para>Represents a driver visual component.</para>
/// </summary>
public class DrvIvtm7MView : DriverView
{
    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public DrvIvtm7MView()
    {
        // The product code set below is the registration key, so DriverCode must stay unchanged
        // for registration to keep matching.
        RequireRegistration = true;
        ProductCode = DriverUtils.DriverCode;
        CanCreateDevice = true;
    }

    public override String Name => "ЭКСИС ИВТМ-7М";
    /// <summary>
    /// The command list is built from CmdCode constants, so renaming a code updates this text too;
    /// the startDT and endDT lines show the time filter format, read as local time.
    /// </summary>
    public override String Descr => "Взаимодействует с термогигрометром ИВТМ-7М3 производства АО \"ЭКСИС\".\n\n"
        + "Команды ТУ:\n"
        + $"{CmdCode.SyncTime} - синхронизировать время с компьютером;\n"
        + $"{CmdCode.StartReading} - запустить чтение архива;\n"
        + $"{CmdCode.StopReading} - остановить чтение архива.\n\n"
        + $"Текст команды {CmdCode.StartReading} может содержать фильтр по времени (локальное время), например:\n"
        + "startDT=2023-12-31 10:00:00\n"
        + "endDT=2023-12-31 11:00:00";

    /// <summary>
    /// Creates a device view to display in the administrator.
    /// </summary>
    public override DeviceView CreateDeviceView(LineConfig lineConfig, DeviceConfig deviceConfig)
    {
        // Each device gets its own view that shares this driver view as its parent.
        return new DevIvtm7MView(this, lineConfig, deviceConfig);
    }
}
