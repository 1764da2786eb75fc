/*
 * Driver entry point that reports the driver code from DriverUtils. It creates a
 * DevBarcodeScannerLogic for each device configured on a line and passes along the communication
 * context.
 */
using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvBarcodeScanner.Logic
{
    /// <summary>
    /// Компонент логики драйвера сканера штрихкодов
    /// </summary>
    public class DrvBarcodeScannerLogic : DriverLogic
    {
        public DrvBarcodeScannerLogic(ICommContext commContext)
            : base(commContext)
        {
        }

        public override string Code
        {
            get
            {
                return DriverUtils.DriverCode;
            }
        }
        public override DeviceLogic CreateDevice(ILineContext lineContext, DeviceConfig deviceConfig)
        {
            return new DevBarcodeScannerLogic(CommContext, lineContext, deviceConfig);
        }
    }
}
