/*
 * Decodes the body of Azimuth protocol messages and builds their acknowledgements, shared by the
 * GSM and Wi-Fi parsers. Each subclass reads its own header and block headers, then calls
 * ParseBlockDataFields. For each field, ParseBlockDataFields expands the bytes by a plain copy, by
 * RLE or by mask replacement, then rebuilds RptCnt 32-bit values with UnpackBase while building a
 * CRC-8 that is checked against the block. ValidateMessageData checks the message length and its
 * trailing CRC-16 and returns the reported CRC bytes. GetAckMessage combines those bytes with the
 * header CRC-8 to build the ASCII reply.
 */
using System.Text;

namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Protocol for data receiving
/// Протокол для приёма данных
/// </summary>
public abstract class ParserAzimuth
{
    /// <summary>
    /// Number of bytes a caller must read before calling TryParseHeader, which rejects any other
    /// count.
    /// </summary>
    public abstract int HeaderDataLength { get; }
    public abstract bool TryParseHeader(byte[] buffer, int offset, int count, 
        out PacketHeader packetHeader, out string errMsg);
    public abstract bool TryParseBlocks(byte[] buffer, int offset, int count, 
        out List<BlockData> blockDataList, out string errMsg);


    /// <summary>
    /// Message types without a mapping, including Reserve, give 0, so the acknowledgement then
    /// carries "00" as its code.
    /// </summary>
    private static int GetMsgCodeByMsgType(int msgType) => msgType switch
    {
        MsgType.NavRep => 18,
        MsgType.Photo => 19,
        MsgType.File => 20,
        _ => 0
    };

    /// <summary>
    /// Распаковывает байты, упакованные простым RLE.
    /// </summary>
    private static void UnpackRLE(byte[] src, ref int srcInd, byte[] dst, int dstInd, int unpLen)
    {
        // The first byte is always a literal. A byte equal to its predecessor marks a run and is
        // followed by a count of extra copies. For example, source 05 05 02 07 with unpLen 5 gives
        // 05 05 05 05 07.
        byte prev = src[srcInd++];
        dst[dstInd++] = prev;
        unpLen--;

        while (unpLen > 0)
        {
            byte cur = src[srcInd++];

            if (cur == prev)
            {
                dst[dstInd++] = prev;
                unpLen--;
                byte cnt = src[srcInd++];

                while (cnt-- > 0)
                {
                    dst[dstInd++] = prev;
                    unpLen--;
                }
            }
            else
            {
                dst[dstInd++] = cur;
                unpLen--;
            }

            // After a run, prev is the repeated byte, so a following equal byte starts another
            // pair with its own count.
            prev = cur;
        }
    }

    /// <summary>
    /// Выполняет распаковку байтов в соответствии с методом Rle Replaced
    /// </summary>
    private static void UnpackReplaced(byte[] src, ref int srcInd, byte[] dst, int dstInd, int unpLen, byte replaceSym)
    {
        // Each mask byte covers the next eight output bytes, most significant bit first. A set bit
        // writes replaceSym, and a clear bit copies the next source literal. A mask byte is read
        // only when the previous eight bits are used up.
        int cnt = 0;
        byte mask = 0;

        do
        {
            if (cnt == 0)
            {
                cnt = 8;
                mask = src[srcInd++];
            }

            dst[dstInd++] = (mask & 0x80) > 0 ? replaceSym : src[srcInd++];
            mask <<= 1;
            cnt--;
        } while (--unpLen > 0);
    }

    /// <summary>
    /// Выполняет распаковку 32-битных данных с расчётом контрольной суммы блока
    /// </summary>
    private static void UnpackBase(byte[] src, int srcInd, uint[] dst, int dstInd, int repCnt, int dataSize,
        int packMethod, ref byte crc)
    {
        // The first value is always a full dataSize-byte big-endian number. The following repCnt-1
        // values are whole numbers (Base0), repeats (Base1), or deltas from the previous value.
        uint prev = GetFieldData(src, ref srcInd, dataSize);
        dst[dstInd] = prev;

        switch (packMethod)
        {
            case PackMethod.Base0:
                for (int i = 1; i < repCnt; i++)
                    dst[dstInd + i] = GetFieldData(src, ref srcInd, dataSize);
                break;

            case PackMethod.Base1:
                for (int i = 1; i < repCnt; i++)
                    dst[dstInd + i] = prev;
                break;

            // Base2/3 add unsigned 8/16-bit deltas, Base4/5 subtract them, and Base6/7/8 add
            // signed 8/16/24-bit deltas. For example, under Base6, first value 0x10 followed by
            // delta byte 0xFF gives 0x0F.
            case PackMethod.Base2:
                for (int i = 1; i < repCnt; i++)
                    dst[dstInd + i] = dst[dstInd + i - 1] + src[srcInd++];
                break;

            case PackMethod.Base3:
                for (int i = 1; i < repCnt; i++)
                {
                    ushort val = (ushort)(src[srcInd++] * 256 + src[srcInd++]);
                    dst[dstInd + i] = dst[dstInd + i - 1] + val;
                }

                break;

            case PackMethod.Base4:
                for (int i = 1; i < repCnt; i++)
                    dst[dstInd + i] = dst[dstInd + i - 1] - src[srcInd++];
                break;

            case PackMethod.Base5:
                for (int i = 1; i < repCnt; i++)
                {
                    ushort val = (ushort)(src[srcInd++] * 256 + src[srcInd++]);
                    dst[dstInd + i] = dst[dstInd + i - 1] - val;
                }

                break;

            case PackMethod.Base6:
                for (int i = 1; i < repCnt; i++)
                    dst[dstInd + i] = (uint)(dst[dstInd + i - 1] + (sbyte)src[srcInd++]);
                break;

            case PackMethod.Base7:
                for (int i = 1; i < repCnt; i++)
                {
                    short val = (short)(src[srcInd++] * 256 + src[srcInd++]);
                    dst[dstInd + i] = (uint)(dst[dstInd + i - 1] + val);
                }

                break;

            case PackMethod.Base8:
                for (int i = 1; i < repCnt; i++)
                {
                    int val = src[srcInd++] << 16 | src[srcInd++] << 8 | src[srcInd++];

                    // Sign-extends the 24-bit delta by filling the top byte when bit 23 is set.
                    if ((val & 0x00800000) > 0)
                        val = (int)(val | 0xFF000000);

                    dst[dstInd + i] = (uint)(dst[dstInd + i - 1] + val);
                }

                break;

            default:
                throw new InvalidOperationException("Неизвестный метод упаковки");
        }

        // Masking wraps the results to the field width. With dataSize 1, 0xFF plus a delta of 1
        // becomes 0x00.
        uint mask = dataSize switch
        {
            1 => 0xFF,
            2 => 0xFFFF,
            3 => 0xFFFFFF,
            _ => 0xFFFFFFFF
        };

        for (int i = 0; i < repCnt; i++)
        {
            uint n = dst[dstInd + i] & mask;
            dst[dstInd + i] = n;

            // The CRC runs over each stored value's significant bytes, high byte first, and
            // continues across all fields of the block through the shared crc reference.
            if (dataSize >= 4) AzimuthUtils.CalcNextCrc8(ref crc, (byte)(n >> 24));
            if (dataSize >= 3) AzimuthUtils.CalcNextCrc8(ref crc, (byte)(n >> 16));
            if (dataSize >= 2) AzimuthUtils.CalcNextCrc8(ref crc, (byte)(n >> 8));
            AzimuthUtils.CalcNextCrc8(ref crc, (byte)n);
        }
    }


    /// <summary>
    /// Получает беззнаковое целое длиной dataSize байт, старший байт первым.
    /// </summary>
    private static uint GetFieldData(byte[] src, ref int srcInd, int dataSize)
    {
        // Reads dataSize bytes big-endian and advances srcInd past them.
        uint val = 0;

        for (int i = 0; i < dataSize; i++)
        {
            val = (val << 8) + src[srcInd++];
        }

        return val;
    }

    protected static void ParseBlockDataFields(BlockData blockData, byte[] buffer, ref int index)
    {
        // The block's fields must use exactly DataArrLen bytes. The CRC-8 starts at zero for each
        // block.
        int expectedIndex = index + blockData.DataArrLen;
        byte packetCrc8 = 0;
        blockData.InitFields();

        for (int i = 0, cnt = blockData.Fields.Count; i < cnt; i++)
        {
            BlockData.FieldData fieldData = blockData.Fields.Values[i];

            // считывание и распаковка заголовка и данных поля
            fieldData.Size = ((buffer[index] & 0xE0) >> 5) + 1;
            // Bit 4 of the field header selects the extra packing. When it is set, a big-endian
            // 16-bit ExtraPack value follows, so the header takes 3 bytes instead of 1.
            fieldData.ExtraPackFlag = (buffer[index] & 0x10) > 0;
            fieldData.Pack = (byte)(buffer[index] & 0x0F);

            if (fieldData.ExtraPackFlag)
            {
                fieldData.ExtraPack = (ushort)(buffer[index + 1] * 256 + buffer[index + 2]);
                index += 3;
            }
            else
            {
                fieldData.ExtraPack = 0;
                index += 1;
            }

            int unpackedDataLen = fieldData.GetUnpackedDataLen(blockData.RptCnt);
            byte[] unpackedData = new byte[unpackedDataLen];

            // No extra packing means a raw copy. ExtraPack 0 selects RLE. Any other value selects
            // mask replacement, using its low byte as the replacement symbol.
            if (!fieldData.ExtraPackFlag)
            {
                Array.Copy(buffer, index, unpackedData, 0, unpackedDataLen);
                index += unpackedDataLen;
            }
            else if (fieldData.ExtraPack == 0)
            {
                UnpackRLE(buffer, ref index, unpackedData, 0, unpackedDataLen);
            }
            else
            {
                UnpackReplaced(buffer, ref index, unpackedData, 0, unpackedDataLen, (byte)fieldData.ExtraPack);
            }

            fieldData.Data = new uint[blockData.RptCnt];
            UnpackBase(unpackedData, 0, fieldData.Data, 0, blockData.RptCnt, fieldData.Size, fieldData.Pack, ref packetCrc8);
        }

        // Both checks throw rather than return. The TryParseBlocks methods catch the exception and
        // report its message as errMsg.
        if (index != expectedIndex)
            throw new InvalidOperationException("Ошибка: некорректная длина полей блока");

        if (blockData.RptCrc8 != packetCrc8)
            throw new InvalidOperationException("Ошибка КС блока");
    }

    public static bool ValidateMessageData(byte[] buffer, int offset, int count, int expectedLen, 
        out byte repCrc16H, out byte repCrc16L, out string errMsg)
    {
        // Requires at least the two CRC bytes, and requires count to equal the length the caller
        // expects. On failure the CRC outputs are zero.
        if (count < 2 || count != expectedLen)
        {
            repCrc16H = 0;
            repCrc16L = 0;
            errMsg = "Ошибка: некорректная длина данных сообщения";
            return false;
        }

        // The CRC-16 covers every byte except the last two, which hold the reported CRC, high byte
        // first.
        AzimuthUtils.CalcCrc16(buffer, offset, count - 2, out byte calcCrc16H, out byte calcCrc16L);

        repCrc16H = buffer[offset + count - 2];
        repCrc16L = buffer[offset + count - 1];

        if (calcCrc16H != repCrc16H || calcCrc16L != repCrc16L)
        {
            errMsg = "Ошибка КС сообщения";
            return false;
        }

        errMsg = "";
        return true;
    }

    /// <summary>
    /// Gets the response message to confirm message receipt
    /// Получить ответное сообщение для подтверждения получения сообщения
    /// </summary>
    public static byte[] GetAckMessage(PacketHeader headerData, byte repCrc16H = 0, byte repCrc16L = 0)
    {
        // The frame has the form !<DevIdHex>,FF,<code>,<sum>*<checksum>. The checksum is computed
        // over the text between '!' and '*'. The sum is the low byte of Crc8 + repCrc16H +
        // repCrc16L; for example, 0xF0 + 0x20 + 0x05 = 0x115 gives "15".
        int msgCode = GetMsgCodeByMsgType(headerData.MsgType);
        string msg = new StringBuilder()
            .Append(headerData.DevIdHex).Append(',')
            .Append("FF").Append(',')
            .Append(msgCode.ToString("X2")).Append(',')
            .Append(((byte)(headerData.Crc8 + repCrc16H + repCrc16L)).ToString("X2"))
            .ToString();

        string fullMsg = '!' + msg + '*' + AzimuthUtils.CalcCs(msg).ToString("X2");
        return Encoding.ASCII.GetBytes(fullMsg);
    }

    /// <summary>
    /// Преобразовывает секунды с 01.01.2000 в дату/время
    /// </summary>
    public static DateTime UnpackDateTime(uint val)
    {
        // дата
        int day = (int)val / 86400;
        // The value is split into whole days and seconds within the day. The day count is then
        // offset so that the usual days-to-civil-date computation with March-based years applies
        // (146097 days per 400 years, 1461 per 4 years).
        int daySec = (int)val - day * 86400;
        day += 730426;

        int century = (4 * day - 1) / 146097;
        int d = (4 * day - 1 - 146097 * century) / 4;
        int yearOfCentury = (4 * d + 3) / 1461;
        d = (4 * d + 7 - 1461 * yearOfCentury) / 4;
        int month = (5 * d - 3) / 153;
        day = (5 * d + 2 - 153 * month) / 5;
        int year = 100 * century + yearOfCentury;

        // Month 0 is March. Indexes 10 and 11 are January and February of the next year. For
        // example, val 0 gives year 1999 and month index 10, so the result is 2000-01-01 00:00:00
        // UTC.
        if (month < 10)
        {
            month += 3;
        }
        else
        {
            month -= 9;
            year++;
        }

        // время
        int sec = daySec % 60;
        // For example, daySec 3725 gives 01:02:05.
        int dayMin = daySec / 60;

        int hour = dayMin / 60;
        int min = dayMin % 60;

        return new DateTime(year, month, day, hour, min, sec, DateTimeKind.Utc);
    }
}
