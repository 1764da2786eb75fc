using System;

namespace Scada.Comm.Drivers.DrvAzimuth51Pro
{
    /// <summary>
    /// Tag codes identify channel values, and these strings are the keys prototypes are bound to.
    /// Renaming one changes the tag code stored in generated channels.
    /// </summary>
    internal static class TagCode
    {
        /// <summary>
        /// Дата и время
        /// </summary>
        public const string DateTime = "DT";
        /// <summary>
        /// Широта
        /// </summary>
        public const string Latitude = "Lat";
        /// <summary>
        /// Долгота
        /// </summary>
        public const string Longitude = "Lon";
        /// <summary>
        /// Скорость
        /// </summary>
        public const string Speed = "S";
        /// <summary>
        /// Высота
        /// </summary>
        public const string Height = "H";
        /// <summary>
        /// Курс
        /// </summary>
        public const string Bearing = "B";

        /// <summary>
        /// Формирует тег кода для указанного флага.
        /// </summary>
        public static string GetFlagCode(int index)
        {
            // Flag codes keep the zero-based index, so index 0 gives "Flag0".
            return "Flag" + index.ToString();
        }

        /// <summary>
        /// Формирует тег кода для указанного аналогового входа.
        /// </summary>
        public static string GetAnalogCode(int index)
        {
            // Analog codes are one-based, so index 0 gives "A1". This matches the "Вход 1" display
            // name.
            return "A" + (index + 1);
        }

        /// <summary>
        /// Формирует тег кода для указанного счётчика.
        /// </summary>
        public static string GetCounterCode(int index)
        {
            // One-based like the analog codes, so index 2 gives "C3".
            return "C" + (index + 1);
        }

        /// <summary>
        /// Формирует тег кода для указанного датчика уровня топлива.
        /// </summary>
        public static string GetFuelCode(int index)
        {
            return "F" + (index + 1);
        }

        /// <summary>
        /// Формирует тег кода для указанного температурного датчика.
        /// </summary>
        public static string GetTemperatureCode(int index)
        {
            // One-based, so index 7, the last of the 8 sensors, gives "T8".
            return "T" + (index + 1);
        }

        /// <summary>
        /// Представляет коды CAN.
        /// </summary>
        public static class CAN
        {
            /// <summary>
            /// Время работы
            /// </summary>
            public const string WorkTime = "CAN.WT";
            /// <summary>
            /// Расход топлива
            /// </summary>
            public const string FuelCons = "CAN.FC";
            /// <summary>
            /// Уровень топлива
            /// </summary>
            public const string FuelLevel = "CAN.FL";
            /// <summary>
            /// Температура двигателя
            /// </summary>
            public const string EngineTemp = "CAN.ET";
            /// <summary>
            /// Пробег
            /// </summary>
            public const string Kilometerage = "CAN.Km";
            /// <summary>
            /// Флаги
            /// </summary>
            public const string Flags = "CAN.Flags";
        }
    }
}
