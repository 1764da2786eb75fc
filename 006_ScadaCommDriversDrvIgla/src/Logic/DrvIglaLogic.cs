using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvIgla.Logic
{
    /// <summary>
    /// Implements the driver logic.
    /// <para>Реализует логику работы драйвера.</para>
    /// </summary>
    public class DrvIglaLogic : DriverLogic
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DrvIglaLogic(ICommContext commContext)
            : base(commContext)
        {
        }

        /// <summary>
        /// Gets the driver code.
        /// </summary>
        public override string Code
        {
            get
            {
                // Driver code, must match the driver's name in the configuration.
                return "DrvIgla";
            }
        }

        /// <summary>
        /// Creates the device logic instance.
        /// </summary>
        public override DeviceLogic CreateDevice(ILineContext lineContext, DeviceConfig deviceConfig)
        {
            // One logic instance is created per device, each with its own address and mode.
            return new DevIglaLogic(CommContext, lineContext, deviceConfig);
        }
    }
}
