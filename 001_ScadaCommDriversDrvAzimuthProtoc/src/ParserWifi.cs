/*
 * Parses Azimuth packets received over Wi-Fi. The header uses its own signature and carries a
 * six-byte device identifier, which is kept as a hex string while the numeric DevId stays 0. The
 * header has no balance fields. Every block header is 12 bytes and always carries a 4-byte
 * RptContExt. The field data is decoded by the shared ParseBlockDataFields, and failures are
 * reported through errMsg.
 */
using System.Text;

namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// The Azimuth protocol via WI-FI channel
/// Протокол Азимут по каналу WI-FI
/// </summary>
public class ParserWifi : ParserAzimuth
{
    /// <summary>
    /// Gets the length of the packet header and data required to determine the length of the data to be received
    /// </summary>
    /// <remarks>
    /// Длина пакета заголовка и данных, необходимых для определения длины получаемых данных
    /// </remarks>
    public override int HeaderDataLength => PacketHeaderWifi.DataLength;


    private static string ExtractString(byte[] buffer, int offset, int count)
    {
        // Writes each byte as two uppercase hex digits. For example, bytes 0A BC give "0ABC", so a
        // 6-byte identifier becomes 12 characters.
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            builder.Append(buffer[offset + i].ToString("X2"));
        }

        return builder.ToString();
    }

    public override bool TryParseHeader(byte[] buffer, int offset, int count, out PacketHeader packetHeader, out string errMsg)
    {
        if (count != PacketHeaderWifi.DataLength)
        {
            errMsg = "Ошибка: некорректная длина заголовка";
        }
        else if (buffer[offset + 0] != 0x41 || buffer[offset + 1] != 0x5A || buffer[offset + 2] != 0x57)
        {
            errMsg = "Ошибка: некорректное начало пакета заголовка";
        }
        else if (buffer[offset + count - 1] != AzimuthUtils.CalcCrc8(buffer, offset, count - 1))
        {
            errMsg = "Ошибка КС заголовка";
        }
        else
        {
            // The fields sit six bytes later than in the GSM header, after the device identifier
            // in bytes 6-11. MsgLen is 10 bits, built from the low 2 bits of byte 13 and all of
            // byte 14.
            packetHeader = new PacketHeaderWifi
            {
                DevId = 0,
                DevIdStr = ExtractString(buffer, offset + 6, 6),
                MsgNum = (buffer[offset + 12] & 0b00001100) >> 2,
                MsgType = buffer[offset + 12] & 0b00000011,
                DevVer = (buffer[offset + 13] & 0b01111100) >> 2,
                MsgLen = (buffer[offset + 13] & 0b00000011) * 256 + buffer[offset + 14],
                Crc8 = buffer[offset + 15]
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
            // Blocks must end exactly at the start of the trailing two-byte CRC-16.
            int maxIndexMsgCs1 = offset + count - 2;

            while (index + BlockData.MinSize < maxIndexMsgCs1)
            {
                // The extension flag is fixed to true because this format always has bytes 7-10 as
                // a big-endian RptContExt. The block's CRC-8 is therefore always at byte 11.
                BlockData blockData = new()
                {
                    RptCnt = (buffer[index] >> 2) + 1,
                    DataArrLen = (buffer[index] & 3) * 256 + buffer[index + 1] + 1,
                    RptContExtExists = true,
                    LatMul10 = (buffer[index + 2] & 2) > 0,
                    LonMul10 = (buffer[index + 2] & 1) > 0,
                    RptCont = ((uint)buffer[index + 3] << 24) + ((uint)buffer[index + 4] << 16) + 
                              ((uint)buffer[index + 5] << 8) + buffer[index + 6],
                    RptContExt = ((uint)buffer[index + 7] << 24) + ((uint)buffer[index + 8] << 16) + 
                                 ((uint)buffer[index + 9] << 8) + buffer[index + 10],
                    RptCrc8 = buffer[index + 11]
                };
                index += 12;

                ParseBlockDataFields(blockData, buffer, ref index);
                blockDataList.Add(blockData);
            }

            // Leftover or overrun bytes after the last block throw. The catch block turns this
            // exception, like any other, into false with the message in errMsg.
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
