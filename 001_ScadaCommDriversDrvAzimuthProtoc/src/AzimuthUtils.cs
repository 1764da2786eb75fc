using Scada.Lang;

namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Provides checksum and caption helpers of the Azimuth protocol.
/// <para>Предоставляет вспомогательные методы протокола Азимут: контрольные суммы и подписи.</para>
/// </summary>
public static class AzimuthUtils
{
    /// <summary>
    /// Folds the next byte into the CRC-8/SMBUS (polynomial 0x07, initial value 0, MSB first).
    /// </summary>
    public static void CalcNextCrc8(ref byte crc, byte b)
    {
        crc ^= b;

        for (int i = 0; i < 8; i++)
        {
            crc = (crc & 0x80) > 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
        }
    }

    /// <summary>
    /// Calculates the CRC-8 of the range.
    /// </summary>
    public static byte CalcCrc8(byte[] buf, int offset, int count)
    {
        byte crc = 0;

        for (int i = offset, end = offset + count; i < end; i++)
        {
            CalcNextCrc8(ref crc, buf[i]);
        }

        return crc;
    }

    /// <summary>
    /// Calculates the CRC-16/CCITT-FALSE (polynomial 0x1021, initial value 0xFFFF) of the range.
    /// </summary>
    public static void CalcCrc16(byte[] buf, int offset, int count, out byte crcHi, out byte crcLo)
    {
        ushort crc = 0xFFFF;

        for (int i = offset, end = offset + count; i < end; i++)
        {
            crc ^= (ushort)(buf[i] << 8);

            for (int j = 0; j < 8; j++)
            {
                crc = (crc & 0x8000) > 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
        }

        crcHi = (byte)(crc >> 8);
        crcLo = (byte)crc;
    }

    /// <summary>
    /// Calculates the checksum of the acknowledgement body, the XOR of its characters.
    /// </summary>
    public static byte CalcCs(string body)
    {
        byte cs = 0;

        foreach (char c in body)
        {
            cs ^= (byte)c;
        }

        return cs;
    }

    /// <summary>
    /// Gets the caption of the message type.
    /// </summary>
    public static string GetMessageTypeCaption(int msgType)
    {
        return msgType switch
        {
            MsgType.NavRep => Locale.IsRussian ? "навигационный отчёт" : "navigation report",
            MsgType.Photo => Locale.IsRussian ? "фото" : "photo",
            MsgType.File => Locale.IsRussian ? "файл" : "file",
            MsgType.Reserve => Locale.IsRussian ? "резерв" : "reserve",
            _ => msgType.ToString()
        };
    }
}
