using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Forms.Forms;
using System.Windows.Forms;

namespace Scada.Comm.Drivers.DrvIvtm7M.View;

/// <summary>
/// Represents the device view.
/// <para>Представляет представление устройства.</para>
/// </summary>
internal class DevIvtm7MView : DeviceView
{
    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public DevIvtm7MView(DriverView parentView, LineConfig lineConfig, DeviceConfig deviceConfig)
        : base(parentView, lineConfig, deviceConfig)
    {
        CanShowProperties = true;
    }

    /// <summary>
    /// Displays the device properties.
    /// </summary>
    public override bool ShowProperties()
    {
        // The dialog edits a copy built from the stored options, so a cancelled dialog leaves the
        // device configuration untouched.
        IvtmOptions options = new IvtmOptions(DeviceConfig.PollingOptions.CustomOptions);
        FrmOptions frmOptions = new FrmOptions
        {
            Options = options
        };

        if (frmOptions.ShowDialog() == DialogResult.OK)
        {
            // The stored options are overwritten only on OK; returning true tells the caller the
            // configuration changed.
            options.AddToOptionList(DeviceConfig.PollingOptions.CustomOptions);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the device polling options.
    /// </summary>
    public override PollingOptions GetPollingOptions()
    {
        var pollingOptions = PollingOptions.CreateDefault();
        // New devices start with the driver's default options written into their custom options.
        new IvtmOptions().AddToOptionList(pollingOptions.CustomOptions);
        return pollingOptions;
    }

    /// <summary>
    /// Gets the channel prototypes of the device.
    /// </summary>
    public override ICollection<CnlPrototype> GetCnlPrototypes()
    {
        return CommUtils.GetCnlPrototypes(CnlPrototypeFactory.GetGroups());
    }
}
