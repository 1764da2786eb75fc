namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Represents header of a WiFi packet.
/// <para>Представляет заголовок пакета WiFi.</para>
/// </summary>
public class PacketHeaderWifi : PacketHeader
{
    /// <summary>
    /// The length of header data.
    /// </summary>
    public const int DataLength = 16;


    /// <summary>
    /// Gets the device id in hex format.
    /// </summary>
    public override string DevIdHex => DevIdStr;
}
