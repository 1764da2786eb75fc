namespace Scada.Comm.Drivers.DrvIgla
{
    partial class HostLink
    {
        /// <summary>
        /// Запрос версии ПО
        /// </summary>
        public const byte Version = 0x01;
        /// <summary>
        /// Запрос копирайта
        /// </summary>
        public const byte Copyright = 0x02;
        /// <summary>
        /// Запрос параметра контроллера
        /// </summary>
        public const byte ParamVal = 0x03;
        /// <summary>
        /// Установка параметра контроллера
        /// </summary>
        public const byte SetParamVal = 0x83;
        /// <summary>
        /// Запрос уровня НП
        /// </summary>
        public const byte OilLevel = 0x04;
        /// <summary>
        /// Запрос уровня ПТВ
        /// </summary>
        public const byte WaterLevel = 0x05;
        /// <summary>
        /// Запрос средней температуры НП
        /// </summary>
        public const byte ProdTemp = 0x06;
        /// <summary>
        /// Запрос температуры НП в точке
        /// </summary>
        public const byte ProdTemp1 = 0x07;
        /// <summary>
        /// Запрос плотности НП
        /// </summary>
        public const byte ProdDens = 0x08;
        /// <summary>
        /// Запрос приведенной плотности НП
        /// </summary>
        public const byte CalcDens = 0x09;
        /// <summary>
        /// Запрос плотности НП в точке
        /// </summary>
        public const byte ProdDens1 = 0x0A;
        /// <summary>
        /// Запрос статуса контроллера
        /// </summary>
        public const byte DeviceStatus = 0x0C;
        /// <summary>
        /// Запрос конфигурации датчиков
        /// </summary>
        public const byte SensorConfig = 0x0D;
        /// <summary>
        /// Запрос уровня расслоения НП слоя
        /// </summary>
        public const byte LayerSep = 0x0E;
        /// <summary>
        /// Запрос температуры плотномера
        /// </summary>
        public const byte DensTemp1 = 0x0F;
        /// <summary>
        /// Запрос объема топлива
        /// </summary>
        public const byte OilVolume = 0x10;
        /// <summary>
        /// Запрос массы топлива
        /// </summary>
        public const byte OilMass = 0x11;
        /// <summary>
        /// Запуск преобразования
        /// </summary>
        public const byte RequestDataTransmission = 0x8A;
    }
}
