namespace Scada.Comm.Drivers.DrvS2000PP.Config
{
    /// <summary>
    /// Содержит типы элементов в дескрипторе устройства
    /// </summary>
    internal enum ElemKind
    {
        /// <summary>
        /// Undefined is zero so that a default or unset element kind reads as Undefined rather than
        /// as a zone. The real kinds start at one and keep their explicit numbers.
        /// </summary>
        Undefined = 0,
        /// <summary>Охранная зона</summary>
        Zone = 1,
        /// <summary>Охранная секция (т.е. группа зон)</summary>
        Section = 2, 
        /// <summary>Рэле (универсальный выход)</summary>
        Relay = 3,
        /// <summary>Числовое значение (температура, напряжение и т.п.)</summary>
        Numeric = 4,
    }

    /// <summary>
    /// Типы числовых элементов
    /// </summary>
    internal enum NumElemType
    {
        /// <summary>Температура</summary>
        Temp = 0,
        /// <summary>Счётчик</summary>
        Cntr = 1,
        /// <summary>Вольты</summary>
        Volt = 2,
    }
}
