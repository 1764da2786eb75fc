/*
 * Fixed limits for the driver: the largest number of thermoresistive sensors and density meters
 * per channel, the largest number of liquid layers per tank, and the controller broadcast address.
 */
namespace Scada.Comm.Drivers.DrvIgla
{
    internal static class DeviceConst
    {
        /// <summary>
        /// Максимальное количество терморезистивных датчиков в канале связи
        /// </summary>
        public const byte MaxTermCnt = 8;
        /// <summary>
        /// Максимальное количество плотномеров в канале связи
        /// </summary>
        public const byte MaxDensCnt = 3;
        /// <summary>
        /// Максимальное количество слоев жидкости в одном баке
        /// </summary>
        public const byte MaxLayerCnt = 4;
        /// <summary>
        /// Широковещательный адрес контроллера
        /// </summary>
        public const byte BroadcastAddr = 240;
    }
}
