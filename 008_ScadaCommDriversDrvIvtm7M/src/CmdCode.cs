namespace Scada.Comm.Drivers.DrvIvtm7M;

/// <summary>
/// Command codes.
/// <para>Коды команд.</para>
/// </summary>
internal static class CmdCode
{
    /// <summary>
    /// Synchronize the logger's clock.
    /// </summary>
    public const string SyncTime = "SyncTime";
    /// <summary>
    /// Start reading the archive.
    /// </summary>
    public const string StartReading = "StartReading";
    /// <summary>
    /// Stop reading the archive.
    /// </summary>
    public const string StopReading = "StopReading";
}
