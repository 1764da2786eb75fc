using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvCe301.View
{
    /// <summary>
    /// Represents a driver view.
    /// <para>Представляет представление драйвера.</para>
    /// </summary>
    public class DrvCe301View : DriverView
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DrvCe301View()
        {
            // Without this flag users could not add meter devices for this driver.
            CanCreateDevice = true;
        }


        /// <summary>
        /// Gets the driver name.
        /// </summary>
        public override string Name => "Энергомера CE30X";

        /// <summary>
        /// Gets the driver description.
        /// </summary>
        public override string Descr => 
            "Опрашивает электросчётчики CE30X, использующие стандарт IEC 61107-2011, производства АО \"Концерн Энергомера\"";


        /// <summary>
        /// Creates a device view.
        /// </summary>
        public override DeviceView CreateDeviceView(LineConfig lineConfig, DeviceConfig deviceConfig)
        {
            // Every device gets the same view type, with the same channel templates, whatever the
            // line or device configuration holds.
            return new DevCe301View(this, lineConfig, deviceConfig);
        }
    }
}
