namespace Scada.Comm.Drivers.DrvAzimuth51Pro;

/// <summary>
/// Тип протокола обмена
/// </summary>
internal enum ProtocolType
{
    /// <summary>
    /// ГСМ
    /// </summary>
    GSM,

    /// <summary>
    /// WiFi
    /// </summary>
    WiFi
}
