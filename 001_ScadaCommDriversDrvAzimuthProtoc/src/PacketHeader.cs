namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Represents packet header.
/// <para>Представляет заголовок пакета.</para>
/// </summary>
public abstract class PacketHeader
{
    /// <summary>
    /// Gets the device id in hex format.
    /// </summary>
    public abstract string DevIdHex { get; }

    /// <summary>
    /// Gets or sets the device id.
    /// </summary>
    public int DevId { get; set; }

    /// <summary>
    /// Gets or sets the device id as a string.
    /// </summary>
    public string DevIdStr { get; set; }

    /// <summary>
    /// Gets or sets the message number.
    /// </summary>
    public int MsgNum { get; set; }

    /// <summary>
    /// Gets or sets the message type.
    /// </summary>
    public int MsgType { get; set; }

    /// <summary>
    /// Gets or sets the device firmware version.
    /// </summary>
    public int DevVer { get; set; }

    /// <summary>
    /// Gets or sets the message length.
    /// </summary>
    public int MsgLen { get; set; }

    /// <summary>
    /// Gets or sets the value of CRC-8.
    /// </summary>
    public byte Crc8 { get; set; }
}
