using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvAzimuth51Pro.Logic;

/// <summary>
/// Driver logic for the Azimuth 51ProG driver.
/// <para>Логика работы драйвера Азимут 51ПроG.</para>
/// </summary>
public class DrvAzimuth51ProLogic : DriverLogic
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public DrvAzimuth51ProLogic(ICommContext commContext)
        : base(commContext)
    {
    }


    /// <summary>
    /// Gets the driver code.
    /// </summary>
    public override string Code =>
        "DrvAzimuth51Pro";


    /// <summary>
    /// Creates a new communication device object.
    /// </summary>
    public override DeviceLogic CreateDevice(ILineContext lineContext, DeviceConfig deviceConfig)
    {
        // A new device logic object is created for each configured device, and each keeps its own
        // buffer and state.
        return new DevAzimuth51ProLogic(CommContext, lineContext, deviceConfig);
    }
}
