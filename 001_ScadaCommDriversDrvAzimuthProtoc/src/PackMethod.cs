namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// The pack methods of field data, the pack value of a field header.
/// <para>Методы упаковки данных поля, значение упаковки заголовка поля.</para>
/// </summary>
public static class PackMethod
{
    /// <summary>
    /// All values in full.
    /// </summary>
    public const int Base0 = 0;
    /// <summary>
    /// One value repeated.
    /// </summary>
    public const int Base1 = 1;
    /// <summary>
    /// One-byte increments.
    /// </summary>
    public const int Base2 = 2;
    /// <summary>
    /// Two-byte increments.
    /// </summary>
    public const int Base3 = 3;
    /// <summary>
    /// One-byte decrements.
    /// </summary>
    public const int Base4 = 4;
    /// <summary>
    /// Two-byte decrements.
    /// </summary>
    public const int Base5 = 5;
    /// <summary>
    /// One-byte signed deltas.
    /// </summary>
    public const int Base6 = 6;
    /// <summary>
    /// Two-byte signed deltas.
    /// </summary>
    public const int Base7 = 7;
    /// <summary>
    /// Three-byte signed deltas.
    /// </summary>
    public const int Base8 = 8;
}
