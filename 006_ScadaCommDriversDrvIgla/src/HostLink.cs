/*
 * Holds the shared tables and helpers behind the HostLink 2.0 encoders and decoders. These are
 * dictionaries that map command, parameter and error codes to Russian text, fixed message strings,
 * the XOR checksum, hex-digit parsing, and builders that turn a reliability byte into stat and
 * message outputs. The dictionaries are filled once when the type is initialized and are only read
 * through TryGetValue afterwards. Decoders call GetSuccessfulResult when the data length fits and
 * GetFailedResult when it does not.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Scada.Comm.Drivers.DrvIgla
{
    /// <summary>
    /// Represents data transmission via HostLink 2.0 protocol.
    /// <para>Представляет передачу данных по протоколу HostLink 2.0.</para>
    /// </summary>
    public static partial class HostLink
    {
        /// <summary>
        /// Descriptions of the requests.
        /// </summary>
        private static readonly Dictionary<byte, string> ReqDescrs =
            new Dictionary<byte, string>
            {
                { Version, "Запрос версии ПО" },
                { Copyright, "Запрос копирайта" },
                { ParamVal, "Запрос параметра \"{0}\" контроллера" },
                { SetParamVal, "Установка параметра \"{0}\" контроллера" },
                { OilLevel, "Запрос уровня НП" },
                { WaterLevel, "Запрос уровня ПТВ" },
                { ProdTemp, "Запрос средней температуры НП" },
                { ProdTemp1, "Запрос температуры НП в точке {0}" },
                { ProdDens, "Запрос плотности НП" },
                { CalcDens, "Запрос приведенной плотности НП" },
                { ProdDens1, "Запрос плотности НП в точке {0}" },
                { DeviceStatus, "Запрос статуса контроллера" },
                { SensorConfig, "Запрос конфигурации датчиков" },
                { LayerSep, "Запрос уровня расслоения НП слоя {0}" },
                { DensTemp1, "Запрос температуры плотномера {0}" },
                { OilVolume, "Запрос объема топлива" },
                { OilMass, "Запрос массы топлива" },
                { RequestDataTransmission, "Запуск преобразования" }
            };

        /// <summary>
        /// Descriptions of the parameters.
        /// </summary>
        private static readonly Dictionary<byte, string> ParamNames =
            new Dictionary<byte, string>
            {
                { 0x01, "Высота установки нижнего термометра 1" },
                { 0x02, "Высота установки термометра 2" },
                { 0x03, "Высота установки термометра 3" },
                { 0x04, "Высота установки термометра 4" },
                { 0x05, "Высота установки термометра 5" },
                { 0x06, "Высота установки термометра 6" },
                { 0x07, "Высота установки термометра 7" },
                { 0x08, "Высота установки верхнего термометра 8" },
                { 0x09, "Высота установки нижнего плотномера 1" },
                { 0x0A, "Высота установки среднего плотномера 2" },
                { 0x0B, "Высота установки верхнего плотномера 3" },
                { 0x81, "ID нижнего термометра 1" },
                { 0x82, "ID термометра 2" },
                { 0x83, "ID термометра 3" },
                { 0x84, "ID термометра 4" },
                { 0x85, "ID термометра 5" },
                { 0x86, "ID термометра 6" },
                { 0x87, "ID термометра 7" },
                { 0x88, "ID верхнего термометра 8" },
                { 0x89, "ID нижнего плотномера 1" },
                { 0x8A, "ID среднего плотномера 2" },
                { 0x8B, "ID верхнего плотномера 3" },
                { 0x90, "Параметр подставки для привязки к резервуару (опора)" },
                { 0x91, "Высота датчика в сегментах" }
            };

        /// <summary>
        /// Descriptions of the errors.
        /// </summary>
        private static readonly Dictionary<byte, string> ErrDescrs =
            new Dictionary<byte, string>
            {
                { 0x00, "ошибка отсутствует" },
                { 0x81, "нет сигнала типа \"пила\" – отказ генератора (для версий ДУ-А младше 4.00)" },
                { 0x82, "нет возвратного сигнала сканирования сенсора ДУ" },
                { 0x83, "нет полезного сигнала с сенсора ДУ, нет \"раскрыва\"" },
                { 0x84, "преобразование ДУ прервано каналом связи (следует увеличить интервал опроса ДУ)" },
                { 0x85, "в ДУ есть \"занулённые\" сегменты (сигнал с них отсутствует)" },
                { 0x86, "ошибка расчёта (сбой сухих/мокрых кодов)" },

                { 0xA0, "отказ канала температуры" },
                { 0xA1, "отказ среди термометров, необходимых для расчёта" },
                { 0xA2, "ни один из термометров не отвечает (все ответы 0xFF)" },
                { 0xA3, "конвертирование ещё не выполнено (предупреждение, не ошибка)" },
                { 0xA4, "отказ среди термометров, необходимых для расчёта (старая версия)" },
                { 0xA5, "все датчики сухие (информационное сообщение)" },
                { 0x90, "в памяти ДУ не прописаны ID термометров" },
                { 0x91, "термометр не отвечает на команду RESET (нет присутствия)" },
                { 0x92, "нет ответа" },
                { 0x93, "сбой CRC" },
                { 0x94, "размер буфера (тестовое сообщение)" },
                { 0x95, "датчик сухой (информационное сообщение)" },

                { 0xC0, "отказ канала плотности" },
                { 0xC1, "отказ среди плотномеров, необходимых для расчёта" },
                { 0xC2, "ни один из плотномеров не ответил (все ответы 0xFF)" },
                { 0xC3, "конвертирование ещё не выполнено (предупреждение, не ошибка)" },
                { 0xC4, "отказ среди плотномеров, необходимых для расчёта (старая версия)" },
                { 0xC5, "все датчики сухие (информационное сообщение)" },
                { 0xB0, "в памяти ДУ не прописаны ID плотномеров" },
                { 0xB1, "плотномер не отвечает на команду RESET (нет присутствия)" },
                { 0xB2, "нет ответа" },
                { 0xB3, "сбой CRC" },
                { 0xB4, "ADD плотномера = 0 (рабочая точка не установлена)" },
                { 0xB5, "датчик сухой (информационное сообщение)" },
                { 0xB6, "режим \"налив\", уровень НП увеличивается (информационное сообщение)" },
                { 0xB7, "пауза после сброса питания ДП (информационное сообщение)" },
                { 0xB8, "передача D&Td, рабочей точки (тестовое сообщение)" },
                { 0xB9, "плотность равна 0 или 1" },
                { 0xBA, "выполнен сброс питания плотномера (информационное сообщение)" },
                { 0xBB, "пауза после режима \"налив\"" }
            };

        /// <summary>
        /// The OK message.
        /// </summary>
        private const string OKMsg = "OK!";
        /// <summary>
        /// The sensor count message.
        /// </summary>
        private const string SensorCntMsg = "Количество датчиков: ";
        /// <summary>
        /// The incorrect data message.
        /// </summary>
        private const string IncorrectDataMsg = "Ошибка: некорректные данные!";
        /// <summary>
        /// The invalid value message prefix.
        /// </summary>
        private const string InauthValMsg = "Ошибка: недостоверное значение, ";


        /// <summary>
        /// Calculates the checksum of the specified package.
        /// </summary>
        private static byte CalcCS(StringBuilder sbPackage)
        {
            // The builder is converted to ASCII bytes so that the checksum covers exactly the
            // characters EncodePackage sends.
            byte[] buffer = Encoding.ASCII.GetBytes(sbPackage.ToString());
            return CalcCS(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Calculates the checksum of the specified byte buffer.
        /// </summary>
        private static byte CalcCS(byte[] buffer, int index, int count)
        {
            // The checksum is the XOR of every byte in the range, starting from zero, so an empty
            // range gives 0x00 and the order of the bytes does not matter.
            byte sum = 0x00;

            for (int i = 0; i < count; i++)
            {
                // Only bytes from index to index+count-1 are included. DecodePackage uses this to
                // leave out the checksum digits and the trailing '*' and carriage return.
                sum ^= buffer[index + i];
            }

            return sum;
        }

        /// <summary>
        /// Packs two ASCII bytes into one byte.
        /// </summary>
        private static byte Pack2Bytes(byte[] buffer, int index)
        {
            // Two ASCII hex digits at index become one byte; for example, '3' and 'F' give 0x3F. A
            // non-hex character makes Byte.Parse throw FormatException, which DecodePackage
            // catches.
            return Byte.Parse(Encoding.ASCII.GetString(buffer, index, 2), 
                System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Gets a description of an error determined by the error code in the answer.
        /// </summary>
        private static string GetErrDescr(byte auth)
        {
            // This produces text such as "0x92, " followed by the description. Codes missing from
            // ErrDescrs keep their hex form and get a generic unknown-error text. The table groups
            // codes by range: 0x8x, thermometer codes in 0x9x and 0xAx, and densitometer codes in
            // 0xBx and 0xCx.
            return string.Format("0x{0:X2}, {1}", auth,
                ErrDescrs.TryGetValue(auth, out string errDescr) ? errDescr : "неизвестная ошибка");
        }

        /// <summary>
        /// Gets the successful result of an operation.
        /// </summary>
        private static bool GetSuccessfulResult(byte[] data, int authIndex, 
            out int stat, out string msg)
        {
            // authIndex is the byte that follows the value bytes. Only 0x00 counts as reliable, so
            // stat is 1 for 0x00 and 0 for every other code.
            byte auth = data[authIndex];
            stat = auth == 0 ? 1 : 0;
            // The caller decodes the value before this call and leaves it as it is, so an
            // unreliable reading still comes back as a number, together with stat 0.
            msg = stat > 0 ?
                OKMsg :
                InauthValMsg + GetErrDescr(auth);
            // True means the data had the expected shape, not that the value is reliable;
            // reliability is carried by stat.
            return true;
        }

        /// <summary>
        /// Gets the successful result of an operation that also returns a sensor count.
        /// </summary>
        private static bool GetSuccessfulResult(byte[] data, int authIndex,
            out int stat, out int sensorCnt, out string msg)
        {
            byte auth = data[authIndex];
            // Here any code with a high nibble of zero, 0x00 to 0x0F, is reliable and doubles as
            // the sensor count. Every code in ErrDescrs except 0x00 has a high nibble of 8 or more
            // and so gives stat 0. A byte of 0x00 is treated as reliable with zero sensors.
            stat = (auth & 0xF0) == 0 ? 1 : 0;
            sensorCnt = stat > 0 ? auth : 0;
            // A reliable reply produces two lines, the sensor count and the OK text, joined with
            // Environment.NewLine.
            msg = stat > 0 ?
                SensorCntMsg + sensorCnt + Environment.NewLine + OKMsg :
                InauthValMsg + GetErrDescr(auth);
            return true;
        }

        /// <summary>
        /// Gets an incorrect data length result.
        /// </summary>
        private static bool GetFailedResult(out double val, out int stat, out string msg)
        {
            // This is reached when the data is null or has the wrong length. The value and status
            // are zeroed and false is returned, so val holds 0.0 and carries no reading.
            msg = IncorrectDataMsg;
            val = 0.0;
            stat = 0;
            return false;
        }
    }
}
