namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Represents header of a GSM packet.
/// <para>Представляет заголовок пакета GSM.</para>
/// </summary>
public class PacketHeaderGsm : PacketHeader
{
    /// <summary>
    /// The length of header data.
    /// </summary>
    public const int DataLength = 13;


    /// <summary>
    /// Gets the device id in hex format.
    /// </summary>
    public override string DevIdHex => DevId.ToString("X4");

    /// <summary>
    /// Gets or sets the balance state.
    /// </summary>
    public int BalState { get; set; }

    /// <summary>
    /// Gets or sets the balance.
    /// </summary>
    public double Balance { get; set; }
}
