namespace Scada.Comm.Drivers.DrvBarcodeScanner;

/// <summary>
/// The channel tag codes specific to the driver.
/// <para>Коды тегов каналов, специфичные для драйвера.</para>
/// </summary>
internal static class TagCode
{
    /// <summary>
    /// The channel tag code for the read count.
    /// </summary>
    public const string ReadCount = nameof(ReadCount);

    /// <summary>
    /// The channel tag code for the read time.
    /// </summary>
    public const string ReadTime = nameof(ReadTime);
}
