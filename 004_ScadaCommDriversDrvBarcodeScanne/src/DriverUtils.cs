namespace Scada.Comm.Drivers.DrvBarcodeScanner;

/// <summary>
/// Represents general information about the driver.
/// <para>Представляет общую информацию о драйвере.</para>
/// </summary>
internal static class DriverUtils
{
    /// <summary>
    /// The driver code.
    /// </summary>
    public const string DriverCode = "DrvBarcodeScanner";
}
