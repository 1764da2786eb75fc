namespace Scada.Comm.Drivers.DrvIvtm7M;
/// <summary>
/// Tag codes.
/// <para>Коды тегов.</para>
/// </summary>
internal static class TagCode
{
    /// <summary>
    /// The device version.
    /// </summary>
    public const string Version = "Version";
    /// <summary>
    /// The current time.
    /// </summary>
    public const string Time = "Time";

    /// <summary>
    /// The temperature.
    /// </summary>
    public const string Temperature = "T";
    /// <summary>
    /// The humidity.
    /// </summary>
    public const string Humidity = "H";

    /// <summary>
    /// Gets a flag indicating whether the archive reading is running.
    /// </summary>
    public const string ArchiveReading = "ArchiveReading";
    /// <summary>
    /// Gets the archive size.
    /// </summary>
    public const string ArchiveSize = "ArchiveSize";
    /// <summary>
    /// Gets the current position of reading from the archive.
    /// </summary>
    public const string ArchivePos = "ArchivePos";
    /// <summary>
    /// Gets the current reading time.
    /// </summary>
    public const string ArchiveTime = "ArchiveTime";
}
