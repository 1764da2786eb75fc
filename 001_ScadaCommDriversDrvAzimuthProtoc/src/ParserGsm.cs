/*
 * Parses Azimuth packets received over GSM. TryParseHeader checks the header length, its
 * three-byte signature and its trailing CRC-8, then unpacks the bit fields into a PacketHeaderGsm.
 * TryParseBlocks walks the message body block by block up to its trailing CRC-16. For each block
 * it reads an 8- or 9-byte header, then hands the field data to the shared ParseBlockDataFields.
 */
namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// The Azimuth protocol via GSM channel
/// Протокол Азимут по каналу GSM
/// </summary>
public class ParserGsm : ParserAzimuth
{
    public override int HeaderDataLength => PacketHeaderGsm.DataLength;

    public override bool TryParseHeader(byte[] buffer, int offset, int count, out PacketHeader packetHeader, out string errMsg)
    {
        if (count != PacketHeaderGsm.DataLength)
        {
            errMsg = "Ошибка: некорректная длина заголовка";
        }
        else if (buffer[offset + 0] != 0x41 || buffer[offset + 1] != 0x5A || buffer[offset + 2] != 0x35)
        {
            errMsg = "Ошибка: некорректное начало пакета заголовка";
        }
        else if (buffer[offset + count - 1] != AzimuthUtils.CalcCrc8(buffer, offset, count - 1))
        {
            errMsg = "Ошибка КС заголовка";
        }
        else
        {
            // The device ID is a 24-bit big-endian number. Byte 6 holds the message number (bits
            // 3-2) and type (bits 1-0). Byte 7 holds the version (bits 6-2) and the top bits of
            // the 10-bit MsgLen, whose low byte is byte 8. In byte 9, bit 7 is the balance sign,
            // bits 6-5 are BalState, and bits 4-0 start a 21-bit balance magnitude.
            int devId = buffer[offset + 3] * 65536 + buffer[offset + 4] * 256 + buffer[offset + 5];
            packetHeader = new PacketHeaderGsm
            {
                DevId = devId,
                DevIdStr = devId.ToString(),
                MsgNum = (buffer[offset + 6] & 0b00001100) >> 2,
                MsgType = buffer[offset + 6] & 0b00000011,
                DevVer = (buffer[offset + 7] & 0b01111100) >> 2,
                MsgLen = (buffer[offset + 7] & 0b00000011) * 256 + buffer[offset + 8],
                BalState = (buffer[offset + 9] & 0b01100000) >> 5,
                Balance = ((buffer[offset + 9] & 0x80) > 0 ? -1 : 1) *
                          ((buffer[offset + 9] & 0b00011111) * 65536 + buffer[offset + 10] * 256 + 
                           buffer[offset + 11]),
                Crc8 = buffer[offset + 12]
            };
            errMsg = "";
            return true;
        }

        packetHeader = null;
        return false;
    }

    public override bool TryParseBlocks(byte[] buffer, int offset, int count, out List<BlockData> blockDataList, 
        out string errMsg)
    {
        try
        {
            blockDataList = [];
            int index = offset;
            // The last two bytes of the message are its CRC-16, so blocks must end exactly where
            // that CRC starts.
            int maxIndexMsgCs1 = offset + count - 2;

            while (index + BlockData.MinSize < maxIndexMsgCs1)
            {
                // Byte 0 holds RptCnt-1 in its top 6 bits (1 to 64 records). For example, 0x0D
                // gives RptCnt 4 and puts 1 into DataArrLen's high bits. DataArrLen-1 is a 10-bit
                // value, so the length is 1 to 1024 bytes.
                BlockData blockData = new()
                {
                    RptCnt = (buffer[index] >> 2) + 1,
                    DataArrLen = (buffer[index] & 3) * 256 + buffer[index + 1] + 1,
                    RptContExtExists = (buffer[index + 2] & 0x80) > 0,
                    LatMul10 = (buffer[index + 2] & 2) > 0,
                    LonMul10 = (buffer[index + 2] & 1) > 0,
                    RptCont = ((uint)buffer[index + 3] << 24) + ((uint)buffer[index + 4] << 16) + 
                              ((uint)buffer[index + 5] << 8) + buffer[index + 6]
                };

                // An extension byte is present only when bit 7 of byte 2 is set, which moves the
                // CRC-8 to byte 8 and makes the header 9 bytes long.
                if (blockData.RptContExtExists)
                {
                    // 4 байта под типы устройств не предусмотрены протоколом, оставлен 1 байт
                    blockData.RptContExt = buffer[index + 7];
                    blockData.RptCrc8 = buffer[index + 8];
                    index += 9;
                }
                else
                {
                    blockData.RptContExt = 0;
                    blockData.RptCrc8 = buffer[index + 7];
                    index += 8;
                }

                ParseBlockDataFields(blockData, buffer, ref index);
                blockDataList.Add(blockData);
            }

            // Too few or too many bytes left after the last block is an error. Any exception,
            // including reads past the buffer end, turns into false with its message.
            if (index != maxIndexMsgCs1)
                throw new InvalidOperationException("Ошибка: некорректная длина блоков");

            errMsg = "";
            return true;
        }
        catch (Exception ex)
        {
            blockDataList = null;
            errMsg = ex.Message;
            return false;
        }
    }
}
