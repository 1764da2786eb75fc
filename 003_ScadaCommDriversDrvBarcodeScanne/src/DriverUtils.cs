namespace Scada.Comm.Drivers.DrvBarcodeScanner
{
    /// <summary>
    /// Вспомогательные методы драйвера
    /// </summary>
    internal static class DriverUtils
    {
        /// <summary>
        /// Код драйвера
        /// </summary>
        public const string DriverCode = "DrvBarcodeScanner";
    }
}
