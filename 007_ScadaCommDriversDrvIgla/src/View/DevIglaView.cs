using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvIgla.View.Forms;

namespace Scada.Comm.Drivers.DrvIgla.View
{
    /// <summary>
    /// Represents the device view.
    /// <para>Представляет представление устройства.</para>
    /// </summary>
    internal class DevIglaView : DeviceView
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DevIglaView(DriverView parentView, LineConfig lineConfig, DeviceConfig deviceConfig)
            : base(parentView, lineConfig, deviceConfig)
        {
            CanShowProperties = true;
        }

        /// <summary>
        /// Shows the device control form with the Agent client of the host.
        /// </summary>
        public override bool ShowProperties()
        {
            new FrmControl(DeviceNum, ParentView.AgentClient).ShowDialog();
            return false;
        }

        /// <summary>
        /// Gets the channel prototypes.
        /// </summary>
        public override ICollection<CnlPrototype> GetCnlPrototypes()
        {
            return CommUtils.GetCnlPrototypes(CnlPrototypeFactory.GetGroups());
        }
    }
}
