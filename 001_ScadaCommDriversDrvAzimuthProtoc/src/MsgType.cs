namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Represents message types.
/// Представляет типы сообщений.
/// </summary>
public static class MsgType
{
    /// <summary>
    /// These values come from the low two bits of the header type byte.
    /// </summary>
    public const int NavRep = 0;
    public const int Photo = 1;
    public const int File = 2;
    public const int Reserve = 3;
}
