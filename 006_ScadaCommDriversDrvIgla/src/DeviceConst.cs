namespace Scada.Comm.Drivers.DrvIgla
{
    /// <summary>
    /// Device-specific constants.
    /// </summary>
    internal static class DeviceConst
    {
        /// <summary>
        /// Максимальное количество термозондов
        /// </summary>
        public const byte MaxTermCnt = 8;
        /// <summary>
        /// Максимальное количество рефрактометров
        /// </summary>
        public const byte MaxDensCnt = 3;
        /// <summary>
        /// Максимальное количество уровнемеров
        /// </summary>
        public const byte MaxLayerCnt = 4;
        /// <summary>
        /// Широковещательный адрес
        /// </summary>
        public const byte BroadcastAddr = 240;
    }
}
