using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Lang;

namespace Scada.Comm.Drivers.DrvBarcodeScanner.View;

/// <summary>
/// Represents a driver view.
/// <para>Представляет представление драйвера.</para>
/// </summary>
public class DrvBarcodeScannerView : DriverView
{
    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public DrvBarcodeScannerView()
    {
        // Without this flag the configurator would not offer to add scanner devices for this
        // driver.
        CanCreateDevice = true;
    }

    /// <summary>
    /// Gets the driver name.
    /// </summary>
    public override string Name
    {
        get
        {
            // Locale is read on every access, so the name follows the language loaded at that
            // moment.
            return Locale.IsRussian ? "Сканер штрихкодов" : "Barcode Scanner";
        }
    }

    /// <summary>
    /// Gets the driver description.
    /// </summary>
    public override string Descr
    {
        get
        {
            // Kept as two literals, like the name, rather than a resource file, so the texts live
            // only here.
            return Locale.IsRussian ?
                "Принимает данные от сканера штрихкодов." :
                "Receives data from a barcode scanner.";
        }
    }

    /// <summary>
    /// Creates a new instance of the device view.
    /// </summary>
    public override DeviceView CreateDeviceView(LineConfig lineConfig, DeviceConfig deviceConfig)
    {
        // Passes this driver view as parent so the device view can reach driver-level settings.
        return new DevBarcodeScannerView(this, lineConfig, deviceConfig);
    }
}
