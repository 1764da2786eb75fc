using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvIgla.View
{
    /// <summary>
    /// Represents the driver view.
    /// <para>Представляет представление драйвера.</para>
    /// </summary>
    public class DrvIglaView : DriverView
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DrvIglaView()
        {
            CanCreateDevice = true;
        }

        /// <summary>
        /// Gets the driver name.
        /// </summary>
        public override string Name => "СИ ИГЛА";

        /// <summary>
        /// Gets the driver description.
        /// </summary>
        public override string Descr => "Опрашивает контроллер системы измерений ИГЛА по протоколу HostLink 2.0.";

        /// <summary>
        /// Creates a device view.
        /// </summary>
        public override DeviceView CreateDeviceView(LineConfig lineConfig, DeviceConfig deviceConfig)
        {
            return new DevIglaView(this, lineConfig, deviceConfig);
        }
    }
}
