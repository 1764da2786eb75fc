using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvBarcodeScanner.View;

/// <summary>
/// Represents a device view.
/// <para>Представляет представление КП.</para>
/// </summary>
internal class DevBarcodeScannerView : DeviceView
{
    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public DevBarcodeScannerView(DriverView parentView, LineConfig lineConfig, DeviceConfig deviceConfig)
        : base(parentView, lineConfig, deviceConfig)
    {
    }

    /// <summary>
    /// Gets the device polling options.
    /// </summary>
    public override PollingOptions GetPollingOptions()
    {
        // Defaults for new devices, in milliseconds by their size: 5000 for the timeout and 200
        // for the delay.
        return new PollingOptions(5000, 200);
    }

    /// <summary>
    /// Gets the channel prototypes.
    /// </summary>
    public override ICollection<CnlPrototype> GetCnlPrototypes()
    {
        // Returns a fresh list each time, so edits by the caller do not leak into later devices.
        return CnlPrototypeFactory.GetGroup().CnlPrototypes;
    }
}
