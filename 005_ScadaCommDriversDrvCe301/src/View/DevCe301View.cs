using Scada.Comm.Config;
using Scada.Comm.Devices;
using System.Collections.Generic;

namespace Scada.Comm.Drivers.DrvCe301.View
{
    /// <summary>
    /// Represents a device view.
    /// <para>Представляет представление КП.</para>
    /// </summary>
    internal class DevCe301View : DeviceView
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DevCe301View(DriverView parentView, LineConfig lineConfig, DeviceConfig deviceConfig)
            : base(parentView, lineConfig, deviceConfig)
        {
        }

        /// <summary>
        /// Gets the channel prototypes.
        /// </summary>
        public override ICollection<CnlPrototype> GetCnlPrototypes()
        {
            // Channel templates come only from the factory, so every device of this driver offers
            // the same fixed set of channels.
            return CommUtils.GetCnlPrototypes(CnlPrototypeFactory.GetGroups());
        }
    }
}
