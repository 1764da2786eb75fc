using System;
using System.Text;

namespace Scada.Comm.Drivers.DrvIgla
{
    partial class HostLink
    {
        /// <summary>
        /// Encodes a package of the HostLink 2.0 protocol.
        /// </summary>
        public static byte[] EncodePackage(byte addr, byte cmdCode, byte[] data = null)
        {
            // A null data array is treated as no data, which gives a length field of 00.
            int dataLen = data == null ? 0 : data.Length;
            // The capacity matches the finished frame: 1 for '@', 6 for address, command and
            // length, 2 per data byte, 2 for the checksum and 2 for '*' and carriage return, i.e.
            // 11 + 2n characters.
            StringBuilder sbPackage = new StringBuilder(11 + dataLen * 2);

            sbPackage.Append("@").
                Append(addr.ToString("X2")).
                Append(cmdCode.ToString("X2")).
                Append(dataLen.ToString("X2"));

            for (int i = 0; i < dataLen; i++)
            {
                sbPackage.Append(data[i].ToString("X2"));
            }

            // The checksum is the XOR of the ASCII bytes written so far, '@' included. For address
            // 0x01, command 0x04 and no data, the text is "@010400", whose bytes XOR to 0x45,
            // giving the frame "@01040045*" followed by a carriage return.
            sbPackage.Append(CalcCS(sbPackage).ToString("X2")).Append("*\r");

            return Encoding.ASCII.GetBytes(sbPackage.ToString());
        }

        /// <summary>
        /// Encodes a package of the HostLink 2.0 protocol with one byte data.
        /// </summary>
        public static byte[] EncodePackage(byte addr, byte cmdCode, byte ptNum)
        {
            // A single byte is wrapped as the data block, so the length field is 01 and the frame
            // is 13 characters long.
            return EncodePackage(addr, cmdCode, new byte[] { ptNum });
        }

        /// <summary>
        /// Decodes a package of the HostLink 2.0 protocol.
        /// </summary>
        public static bool DecodePackage(byte[] buffer, int index, int count,
            out byte addr, out byte cmdCode, out byte[] data, out string errMsg)
        {
            addr = 0;
            cmdCode = 0;
            data = null;

            try
            {
                // lastIndex is the position of the final carriage return. The checksum digits sit
                // at lastIndex-3 and lastIndex-2, and the '*' at lastIndex-1.
                int lastIndex = index + count - 1;

                if (count == 0)
                {
                    // An empty read gets its own communication error message, separate from the
                    // format error below.
                    errMsg = "Ошибка связи!";
                    return false;
                }
                else if (count < 11 || count % 2 != 1 ||
                    buffer[index] != '@' ||
                    buffer[lastIndex - 1] != '*' || buffer[lastIndex] != '\r')
                {
                    // A valid frame is at least 11 bytes and odd in length (11 + 2n), starts with
                    // '@' and ends with '*' and a carriage return. Any other input ends up here.
                    errMsg = "Ошибка формата пакета!";
                    return false;
                }
                else if (CalcCS(buffer, index, count - 4) != Pack2Bytes(buffer, lastIndex - 3))
                {
                    // The checksum is recomputed over the first count-4 bytes, everything before
                    // the two checksum digits, and compared with the byte those digits parse to.
                    errMsg = "Ошибка КС!";
                    return false;
                }
                else
                {
                    // Each header field is two hex digits: the address at offset 1, the command at
                    // 3 and the data length at 5. Data bytes start at offset 7.
                    addr = Pack2Bytes(buffer, index + 1);
                    cmdCode = Pack2Bytes(buffer, index + 3);
                    int dataLen = Pack2Bytes(buffer, index + 5);

                    // With a zero length field, data stays null, which is why every data decoder
                    // checks for null before testing the length.
                    if (dataLen > 0)
                    {
                        data = new byte[dataLen];
                        int offset = index + 7;

                        // The declared length drives the loop. If it reaches past the end of the
                        // buffer array, Pack2Bytes throws and the catch below turns that into a
                        // decoding error.
                        for (int i = 0; i < dataLen; i++)
                        {
                            data[i] = Pack2Bytes(buffer, offset);
                            offset += 2;
                        }
                    }

                    errMsg = "";
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions here come from reading the buffer or from Pack2Bytes, for example a
                // non-hex character in a field. They are reported as a failed decode instead of
                // propagating.
                errMsg = "Ошибка декодирования пакета: " + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x03.
        /// </summary>
        public static bool DecodeDataOfLength3(byte[] data, byte ptNum, 
            out double val, out string msg)
        {
            // The first data byte echoes the requested number and must match ptNum. The next two
            // bytes form a big-endian 16-bit value, so 0x01, 0x2C gives 300.
            if (data != null && data.Length == 3 && data[0] == ptNum)
            {
                val = data[1] * 256 + data[2];
                msg = OKMsg;
                return true;
            }
            else
            {
                // Unlike the longer layouts, this one has no reliability byte and therefore no
                // stat output.
                msg = IncorrectDataMsg;
                val = 0.0;
                return false;
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for commands 0x04, 0x05, 0x09, 0x10, 0x11.
        /// </summary>
        public static bool DecodeDataOfLength4(byte[] data, out double val, out int stat, out string msg)
        {
            if (data != null && data.Length == 4)
            {
                // Bytes 0 and 1 are the integer part, big-endian, and byte 2 is tenths: 0x04,
                // 0xD2, 0x05 gives 1234 + 0.5 = 1234.5. Byte 3 is the reliability code that
                // GetSuccessfulResult checks.
                val = data[0] * 256 + data[1] + data[2] / 10.0;
                return GetSuccessfulResult(data, 3, out stat, out msg);
            }
            else
            {
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for commands 0x06, 0x07, 0x08, 0x0A, 0x0E, 0x0F.
        /// </summary>
        public static bool DecodeDataOfLength4(byte[] data, out double val, out int stat, out int sensorCnt, out string msg)
        {
            if (data != null && data.Length == 4)
            {
                val = data[0] * 256 + data[1] + data[2] / 10.0;
                // This overload reads byte 3 as a sensor count when its high nibble is zero. So
                // 0x03 yields stat 1 and three sensors, while 0xA1 yields stat 0 and an error
                // description.
                return GetSuccessfulResult(data, 3, out stat, out sensorCnt, out msg);
            }
            else
            {
                // sensorCnt is zeroed here because GetFailedResult sets only the value, status and
                // message.
                sensorCnt = 0;
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package that has an optional sign for commands 0x04, 0x05, 0x09, 0x10, 0x11.
        /// </summary>
        public static bool DecodeDataOfLength4WithSign(byte[] data, out double val, out int stat, out string msg)
        {
            if (data != null && data.Length == 4)
            {
                // Byte 0 is a sign flag: 0x00 means positive and any other value means negative.
                // The magnitude is byte 1 plus byte 2 in tenths, so 0x01, 0x05, 0x03 gives -5.3.
                // Unlike the unsigned form, the integer part is a single byte, at most 255.
                val = (data[0] == 0x00 ? 1 : -1) * (data[1] + data[2] / 10.0);
                return GetSuccessfulResult(data, 3, out stat, out msg);
            }
            else
            {
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package that has an optional sign for commands 0x06, 0x07, 0x08, 0x0A, 0x0E, 0x0F.
        /// </summary>
        public static bool DecodeDataOfLength4WithSign(byte[] data, out double val, out int stat, out int sensorCnt, out string msg)
        {
            if (data != null && data.Length == 4)
            {
                // This uses the same sign and magnitude layout as the overload above, with byte 3
                // read as a sensor count or an error code.
                val = (data[0] == 0x00 ? 1 : -1) * (data[1] + data[2] / 10.0);
                return GetSuccessfulResult(data, 3, out stat, out sensorCnt, out msg);
            }
            else
            {
                sensorCnt = 0;
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package of length 5.
        /// </summary>
        public static bool DecodeDataOfLength5(byte[] data, byte ptNum, 
            out double val, out int stat, out string msg)
        {
            // This is the length-4 layout preceded by the point number, which must equal ptNum.
            // The reliability code moves to byte 4.
            if (data != null && data.Length == 5 && data[0] == ptNum)
            {
                val = data[1] * 256 + data[2] + data[3] / 10.0;
                return GetSuccessfulResult(data, 4, out stat, out msg);
            }
            else
            {
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package of length 5 that has an optional sign.
        /// </summary>
        public static bool DecodeDataOfLength5WithSign(byte[] data, byte ptNum,
           out double val, out int stat, out string msg)
        {
            if (data != null && data.Length == 5 && data[0] == ptNum)
            {
                // With the point number in byte 0, the sign flag is byte 1, the integer part is
                // byte 2 and the tenths are byte 3.
                val = (data[1] == 0x00 ? 1 : -1) * (data[2] + data[3] / 10.0);
                return GetSuccessfulResult(data, 4, out stat, out msg);
            }
            else
            {
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package of length 6.
        /// </summary>
        public static bool DecodeDataOfLength6(byte[] data,
            out double val, out int stat, out string msg)
        {
            if (data != null && data.Length == 6)
            {
                // Bytes 0 to 3 form a big-endian integer part and byte 4 is tenths: 0x00, 0x01,
                // 0x86, 0xA0, 0x07 gives 100000.7. Byte 5 is the reliability code.
                val = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3] + data[4] / 10.0;
                return GetSuccessfulResult(data, 5, out stat, out msg);
            }
            else
            {
                return GetFailedResult(out val, out stat, out msg);
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x01.
        /// </summary>
        public static bool DecodeVersion(byte[] data, out string msg)
        {
            if (data != null && data.Length == 4)
            {
                // The four data bytes are read as ASCII characters and a dot is inserted after the
                // second, so the characters 0412 would become 04.12.
                msg = "ВЕРСИЯ ПО: " + Encoding.ASCII.GetString(data).Insert(2, ".");
                return true;
            }
            else
            {
                msg = IncorrectDataMsg;
                return false;
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x02.
        /// </summary>
        public static bool DecodeCopyright(byte[] data, out string msg)
        {
            if (data != null && data.Length == 26)
            {
                // Exactly 26 ASCII characters are expected, and a space is inserted after the
                // twentieth.
                msg = "КОПИРАЙТ: " + Encoding.ASCII.GetString(data).Insert(20, " ");
                return true;
            }
            else
            {
                msg = IncorrectDataMsg;
                return false;
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x03.
        /// </summary>
        public static bool DecodeParamVal(byte[] data, byte paramCode, out string msg)
        {
            // Byte 0 must echo paramCode. A 3-byte reply carries a big-endian 16-bit value shown
            // in decimal, while a 9-byte reply shows its remaining 8 bytes through
            // ScadaUtils.BytesToHex.
            if (data != null && (data.Length == 3 || data.Length == 9) && data[0] == paramCode)
            {
                msg = new StringBuilder().
                    Append("ПАРАМЕТР: ").AppendLine(GetParamName(paramCode)).
                    Append("ЗНАЧЕНИЕ: ").
                     Append(data.Length == 3 ? 
                            (data[1] * 256 + data[2]).ToString() : 
                            ScadaUtils.BytesToHex(data, 1, 8)).ToString();
                return true;
            }
            else
            {
                msg = IncorrectDataMsg;
                return false;
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x83.
        /// </summary>
        public static bool DecodeSetParamResult(byte[] data, byte paramCode, out string msg)
        {
            if (data != null && data.Length == 2 && data[0] == paramCode)
            {
                // Byte 1 is the write result: 0x00 gives the success text and any other value
                // gives the EEPROM write error text. Both cases return true, because the reply
                // itself had the expected shape.
                msg = new StringBuilder().
                        Append("ПАРАМЕТР: ").AppendLine(GetParamName(paramCode)).
                        Append(data[1] == 0x00 ? 
                            "Параметр установлен успешно!" : 
                            "Ошибка записи в EEPROM!").ToString();
                return true;
            }
            else
            {
                msg = IncorrectDataMsg;
                return false;
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x0C.
        /// </summary>
        public static bool DecodeDeviceStatus(byte[] data, out string msg)
        {
            if (data != null && data.Length == 2)
            {
                byte digRegister0 = data[0];
                byte digRegister1 = data[1];

                StringBuilder sbStatus = new StringBuilder().
                    AppendLine("СТАТУС КОНТРОЛЛЕРА");

                // Bit 7 of the first register is a summary error flag. The individual density,
                // temperature and level bits 2, 1 and 0 are reported only when it is set.
                if ((digRegister0 & 0x80) == 0)
                {
                    sbStatus.AppendLine("Каналы измерения в норме");
                }
                else
                {
                    sbStatus.AppendLine("Ошибки в каналах измерения").
                        Append("Канал плотности: ").
                        AppendLine((digRegister0 & 0x04) == 0 ? "норма" : "ошибка").
                        Append("Канал температуры: ").
                        AppendLine((digRegister0 & 0x02) == 0 ? "норма" : "ошибка").
                        Append("Канал уровня: ").
                        AppendLine((digRegister0 & 0x01) == 0 ? "норма" : "ошибка");
                }

                // The second register reports the controller mode in bit 7 and the presence of the
                // density, temperature and level channels in bits 2, 1 and 0. The last item uses
                // Append, so the message has no trailing line break.
                sbStatus.AppendLine().
                    Append("Режим контроллера: ").
                    AppendLine((digRegister1 & 0x80) == 0 ? "нормальный" : "программирование FLASH").
                    Append("Канал плотности: ").
                    AppendLine((digRegister1 & 0x04) == 0 ? "нет" : "есть").
                    Append("Канал температуры: ").
                    AppendLine((digRegister1 & 0x02) == 0 ? "нет" : "есть").
                    Append("Канал уровня: ").
                    Append((digRegister1 & 0x01) == 0 ? "нет" : "есть");

                msg = sbStatus.ToString();
                return true;
            }
            else
            {
                msg = IncorrectDataMsg;
                return false;
            }
        }

        /// <summary>
        /// Decodes the data of the HostLink 2.0 protocol package for command 0x0D.
        /// </summary>
        public static bool DecodeSensorConfig(byte[] data, out string msg)
        {
            // The length cannot be checked up front, because the layout depends on two count bytes
            // inside the data.
            bool dataIsOK = false;
            int tmrCnt = 0;
            int dnsmrCnt = 0;

            try
            {
                // Layout: bytes 0-1 are the sensor height, 2-3 the stand parameter, 4 the
                // thermometer count t, then t height pairs, then the densitometer count d at index
                // 2t+5 and d height pairs, 2t+2d+6 bytes in total. Null data, or a count pointing
                // past the array, throws; the exception is swallowed and dataIsOK stays false.
                tmrCnt = data[4];
                dnsmrCnt = data[tmrCnt * 2 + 5];
                dataIsOK = data.Length == tmrCnt * 2 + dnsmrCnt * 2 + 6;
            }
            catch { }

            if (dataIsOK)
            {
                StringBuilder sbConfig = new StringBuilder().
                    AppendLine("КОНФИГУРАЦИЯ ДАТЧИКОВ").
                    Append("Высота датчика, мм: ").
                    AppendLine((data[0] * 256 + data[1]).ToString()).
                    Append("Высота параметра подставки, 0.1 мм: ").
                    AppendLine((data[2] * 256 + data[3]).ToString()).
                    Append("Количество термометров: ").
                    AppendLine(tmrCnt.ToString());

                // For t = 2 and d = 1, the thermometer loop reads pairs at 5 and 7 and leaves i at
                // 9, the densitometer count. The increment below skips that byte, so the density
                // pair is read at 10, matching the 12-byte total.
                int i = 5;
                for (int tmrNum = 1; tmrNum <= tmrCnt; tmrNum++)
                {
                    sbConfig.Append("Высота установки термометра ").
                        Append(tmrNum).Append(", мм: ").
                        AppendLine((data[i] * 256 + data[i + 1]).ToString());
                    i += 2;
                }

                sbConfig.Append("Количество плотномеров: ").
                    AppendLine(dnsmrCnt.ToString());
                i += 1;

                for (int dnsmrNum = 1; dnsmrNum <= dnsmrCnt; dnsmrNum++)
                {
                    sbConfig.Append("Высота установки плотномера ").
                        Append(dnsmrNum).Append(", мм: ").
                        AppendLine((data[i] * 256 + data[i + 1]).ToString());
                    i += 2;
                }

                // TrimEnd drops the line break left by the last AppendLine.
                msg = sbConfig.ToString().TrimEnd();
                return true;
            }
            else
            {
                msg = IncorrectDataMsg;
                return false;
            }
        }

        /// <summary>
        /// Gets the description of the request by the specified code.
        /// </summary>
        public static string GetReqDescr(byte cmdCode)
        {
            // Some descriptions contain a {0} placeholder for a point, layer or parameter number.
            // This method returns them unformatted.
            return ReqDescrs.TryGetValue(cmdCode, out string reqDescr)
                ? reqDescr
                : "Неизвестный запрос";
        }

        /// <summary>
        /// Gets the name of the specified controller parameter.
        /// </summary>
        public static string GetParamName(byte paramCode)
        {
            // Codes missing from ParamNames get a generic unknown-parameter text instead of
            // causing an exception.
            return ParamNames.TryGetValue(paramCode, out string paramName)
                ? paramName
                : "Неизвестный параметр";
        }
    }
}
