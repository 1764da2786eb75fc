/*
 * Builds Azimuth packets byte by byte and feeds them to the GSM and WiFi parsers. The tests check
 * header fields, unpacked reports, the acknowledgement text and the rejection of damaged input.
 * AzimuthMessage follows the wire layout: fields go into blocks, blocks go into a message that
 * ends with a CRC-16, and the header states that message's length. The pack-method rows show, with
 * worked numbers, how each method turns raw bytes into per-report values.
 */
using Scada.Comm.Drivers.DrvAzimuth.Protocol;
using System.Text;
using Xunit;

namespace Scada.Tests;

/// <summary>
/// Builds Azimuth messages as a tracker sends them.
/// </summary>
internal static class AzimuthMessage
{
    /// <summary>
    /// Size is the value width in bytes and Raw holds the bytes as sent. Values holds the unpacked
    /// per-report values, which Block needs for the block CRC-8. When ExtraPack is set, a 16-bit
    /// parameter follows the descriptor byte.
    /// </summary>
    public class Field(int size, int pack, byte[] raw, uint[] values, ushort? extraPack = null)
    {
        public int Size => size;
        public int Pack => pack;
        public byte[] Raw => raw;
        public uint[] Values => values;
        public ushort? ExtraPack => extraPack;
    }

    /// <summary>A field stored in full (pack 0), one value of the size per report.</summary>
    public static Field Full(int size, params uint[] values) =>
        new(size, 0, values.SelectMany(v => Enumerable.Range(0, size).Select(i => (byte)(v >> (8 * (size - 1 - i))))).ToArray(), values);

    public static byte[] Block(bool wifi, int rptCnt, uint rptCont, params Field[] fields)
    {
        List<byte> data = [];
        byte crc = 0;

        foreach (Field f in fields)
        {
            // The descriptor byte holds the width minus one in bits 5–7, the ExtraPack flag in bit
            // 4 and the pack method in the low bits. For example, a full four-byte field gives
            // 0x60.
            data.Add((byte)(((f.Size - 1) << 5) | (f.ExtraPack == null ? 0 : 0x10) | f.Pack));

            if (f.ExtraPack is ushort extra)
                data.AddRange([(byte)(extra >> 8), (byte)extra]);

            data.AddRange(f.Raw);

            // The block CRC-8 covers the unpacked values, high byte first, not Raw. A packed field
            // therefore checks out only if the parser expands it to exactly these values.
            foreach (uint v in f.Values)
            {
                for (int i = f.Size - 1; i >= 0; i--)
                    AzimuthUtils.CalcNextCrc8(ref crc, (byte)(v >> (8 * i)));
            }
        }

        // The data length is stored minus one, and its high bits share the first byte with the
        // report count minus one. Example: two NavBlock reports give 53 data bytes, so the header
        // starts 0x04, 0x34.
        int len = data.Count - 1;
        List<byte> block = [(byte)(((rptCnt - 1) << 2) | (len >> 8)), (byte)len, 0,
            (byte)(rptCont >> 24), (byte)(rptCont >> 16), (byte)(rptCont >> 8), (byte)rptCont];

        // The four extra WiFi bytes come before the CRC-8, which moves the CRC-8 from index 7 to
        // index 11.
        if (wifi)
            block.AddRange([0, 0, 0, 0]);

        block.Add(crc);
        block.AddRange(data);
        return [.. block];
    }

    /// <summary>Appends the CRC-16 of the message data.</summary>
    public static byte[] Message(params byte[][] blocks)
    {
        byte[] body = blocks.SelectMany(b => b).ToArray();
        AzimuthUtils.CalcCrc16(body, 0, body.Length, out byte hi, out byte lo);
        return [.. body, hi, lo];
    }

    public static byte[] GsmHeader(int devId, int msgType, int msgLen)
    {
        // The header is 13 bytes: three signature bytes, then the device number in three bytes
        // (high first), then the message type. Next comes version 5 in the upper bits of the
        // length's high byte, then the length's low byte, three fixed bytes and the CRC-8 of the
        // first 12 bytes.
        byte[] h = [0x41, 0x5A, 0x35, (byte)(devId >> 16), (byte)(devId >> 8), (byte)devId,
            (byte)msgType, (byte)((5 << 2) | (msgLen >> 8)), (byte)msgLen, 0, 0x01, 0x00, 0];
        h[12] = AzimuthUtils.CalcCrc8(h, 0, 12);
        return h;
    }

    public static byte[] WifiHeader(byte[] devId, int msgType, int msgLen)
    {
        // The header is 16 bytes: the six id bytes follow the signature and three zeros, and the
        // length takes two full bytes.
        byte[] h = [0x41, 0x5A, 0x57, 0, 0, 0, .. devId, (byte)msgType, (byte)(msgLen >> 8), (byte)msgLen, 0];
        h[15] = AzimuthUtils.CalcCrc8(h, 0, 15);
        return h;
    }

    /// <summary>The block of one or more reports with the mandatory fields.</summary>
    public static byte[] NavBlock(bool wifi, uint[] seconds, uint lat = 554512340, uint lon = 373456780)
    {
        int n = seconds.Length;
        uint[] zeros = new uint[n];
        // Eleven full fields, the same in every report except the seconds. They are five one-byte
        // fields (the tests read the fourth, 5, as flag 3), then four-byte latitude, longitude and
        // seconds, then three constant fields.
        return Block(wifi, n, 0b11, Full(1, zeros), Full(1, zeros), Full(1, zeros),
            Full(1, Enumerable.Repeat(5u, n).ToArray()), Full(1, zeros),
            Full(4, Enumerable.Repeat(lat, n).ToArray()), Full(4, Enumerable.Repeat(lon, n).ToArray()),
            Full(4, seconds), Full(1, Enumerable.Repeat(60u, n).ToArray()),
            Full(2, Enumerable.Repeat(150u, n).ToArray()), Full(1, Enumerable.Repeat(90u, n).ToArray()));
    }

    /// <summary>Seconds since 2000-01-01 UTC.</summary>
    public static uint ToSeconds(DateTime utc) => (uint)(utc - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
}

public class AzimuthProtocolTests
{
    private static readonly DateTime Time1 = new(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    [Fact]
    public void GsmMessage_ParsedIntoNavReports_AndAcknowledged()
    {
        byte[] msg = AzimuthMessage.Message(AzimuthMessage.NavBlock(false,
            [AzimuthMessage.ToSeconds(Time1), AzimuthMessage.ToSeconds(Time1.AddSeconds(30))]));
        byte[] header = AzimuthMessage.GsmHeader(0x010203, MsgType.NavRep, msg.Length);
        ParserGsm parser = new();

        Assert.True(parser.TryParseHeader(header, 0, header.Length, out PacketHeader h, out _));
        Assert.Equal(66051, h.DevId);
        Assert.Equal(msg.Length, h.MsgLen);
        Assert.Equal(5, h.DevVer);
        // The CRC-16 bytes hi and lo returned here are needed by GetAckMessage below.
        Assert.True(ParserAzimuth.ValidateMessageData(msg, 0, msg.Length, h.MsgLen, out byte hi, out byte lo, out _));
        Assert.True(parser.TryParseBlocks(msg, 0, msg.Length, out List<BlockData> blocks, out string errMsg), errMsg);

        List<NavReport> reports = blocks[0].ToNavReports();
        Assert.Equal(2, reports.Count);
        Assert.Equal(Time1, reports[0].DateTime);
        Assert.Equal(Time1.AddSeconds(30), reports[1].DateTime);
        Assert.Equal(55.752057, reports[0].Latitude, 6);
        Assert.Equal(37.576130, reports[0].Longitude, 6);
        Assert.Equal(60.5, reports[0].Speed, 6);
        Assert.Equal(150, reports[1].Height);
        Assert.Equal(180, reports[1].Bearing);
        Assert.Equal(5, reports[0].Flags[3]);
        // The block has no temperature field, so the temperatures come out as NaN rather than 0.
        Assert.True(double.IsNaN(reports[0].Temperatures[0]));
        Assert.Contains("\"Latitude\":55.75", reports[0].ToJson());
        Assert.Contains("Speed = 60.5", reports[0].ToString().Replace(',', '.'));

        // the acknowledgement: "!body*CS", where CS is the XOR of the body characters
        string ack = Encoding.ASCII.GetString(ParserAzimuth.GetAckMessage(h, hi, lo));
        // The last field is the header CRC-8 plus both CRC-16 bytes, wrapped to one byte. The id
        // 0x010203 is written in hex without leading zeros.
        string body = "10203,FF,12," + ((byte)(h.Crc8 + hi + lo)).ToString("X2");
        Assert.Equal("!" + body + "*" + body.Aggregate(0, (cs, c) => cs ^ c).ToString("X2"), ack);
    }

    [Fact]
    public void CrcAlgorithms_MatchTheirCheckValues()
    {
        // "123456789" is the usual CRC check string. The two expected values fix the CRC variants,
        // so a change of polynomial or initial value fails here.
        byte[] check = Encoding.ASCII.GetBytes("123456789");
        AzimuthUtils.CalcCrc16(check, 0, check.Length, out byte hi, out byte lo);
        Assert.Equal(0xF4, AzimuthUtils.CalcCrc8(check, 0, check.Length));
        Assert.Equal(0x29B1, hi << 8 | lo);
    }

    [Fact]
    public void WifiMessage_ParsedWithHexDeviceId()
    {
        // This value is 2^32 − 554512340, the two's complement of the default latitude. It is
        // written in two halves because 2^32 does not fit in a uint. Read as signed, it gives
        // −55.752057.
        byte[] msg = AzimuthMessage.Message(AzimuthMessage.NavBlock(true, [AzimuthMessage.ToSeconds(Time1)], 0x80000000u - 554512340u + 0x80000000u));
        byte[] header = AzimuthMessage.WifiHeader([0xA1, 0xB2, 0xC3, 0xD4, 0xE5, 0xF6], MsgType.NavRep, msg.Length);
        ParserWifi parser = new();

        Assert.True(parser.TryParseHeader(header, 0, header.Length, out PacketHeader h, out _));
        Assert.Equal("A1B2C3D4E5F6", h.DevIdStr);
        Assert.True(parser.TryParseBlocks(msg, 0, msg.Length, out List<BlockData> blocks, out string errMsg), errMsg);
        NavReport report = blocks.Single().ToNavReports().Single();
        Assert.Equal(Time1, report.DateTime);
        Assert.Equal(-55.752057, report.Latitude, 6);
    }

    [Fact]
    public void DamagedMessages_AreRejected()
    {
        byte[] msg = AzimuthMessage.Message(AzimuthMessage.NavBlock(false, [AzimuthMessage.ToSeconds(Time1)]));
        byte[] header = AzimuthMessage.GsmHeader(1, MsgType.NavRep, msg.Length);
        ParserGsm parser = new();

        // header: checksum, signature, length
        header[11] ^= 1;
        Assert.False(parser.TryParseHeader(header, 0, 13, out _, out string errMsg));
        Assert.Equal("Ошибка КС заголовка", errMsg);
        // The CRC-8 is still wrong, yet the signature message comes back, so the signature is
        // checked before the checksum.
        header[0] = 0x42;
        Assert.False(parser.TryParseHeader(header, 0, 13, out _, out errMsg));
        Assert.Equal("Ошибка: некорректное начало пакета заголовка", errMsg);
        Assert.False(parser.TryParseHeader(header, 0, 12, out _, out _));

        // message: short data, then a damaged CRC-16
        Assert.False(ParserAzimuth.ValidateMessageData(msg, 0, msg.Length - 1, msg.Length, out _, out _, out errMsg));
        Assert.Equal("Ошибка: некорректная длина данных сообщения", errMsg);
        msg[msg.Length - 1] ^= 1;
        Assert.False(ParserAzimuth.ValidateMessageData(msg, 0, msg.Length, msg.Length, out _, out _, out errMsg));
        Assert.Equal("Ошибка КС сообщения", errMsg);

        // block: the CRC-8 of the unpacked values
        byte[] block = AzimuthMessage.NavBlock(false, [1]);
        // In a GSM block, byte 7 is the CRC-8: it follows two length bytes, one zero byte and four
        // rptCont bytes. Rebuilding the message keeps the CRC-16 valid, so the block check is
        // reached.
        block[7] ^= 1;
        msg = AzimuthMessage.Message(block);
        Assert.False(parser.TryParseBlocks(msg, 0, msg.Length, out _, out errMsg));
        Assert.Equal("Ошибка КС блока", errMsg);

        // blocks that do not end at the message CRC
        msg = AzimuthMessage.Message(AzimuthMessage.NavBlock(false, [1]), [0, 0]);
        Assert.False(parser.TryParseBlocks(msg, 0, msg.Length, out _, out errMsg));
        Assert.Equal("Ошибка: некорректная длина блоков", errMsg);
    }

    /// <summary>
    /// Parses a block of three reports in which flag 0 is the field under test.
    /// </summary>
    private static double[] ParseFlag0(AzimuthMessage.Field field, int rptCnt = 3)
    {
        uint[] zeros = new uint[rptCnt];
        // Base1 with the single raw byte 0 gives 0 in every report, just as the first theory row
        // turns 0x0100 into 256 three times.
        AzimuthMessage.Field repeated0 = new(1, PackMethod.Base1, [0], zeros);
        byte[] msg = AzimuthMessage.Message(AzimuthMessage.Block(false, rptCnt, 0, field,
            repeated0, repeated0, repeated0, repeated0, repeated0, repeated0,
            new(4, PackMethod.Base1, [0, 0, 0, 0], zeros), repeated0));
        Assert.True(new ParserGsm().TryParseBlocks(msg, 0, msg.Length, out List<BlockData> blocks, out string errMsg), errMsg);
        return blocks[0].ToNavReports().Select(r => r.Flags[0]).ToArray();
    }

    /// <summary>
    /// Each row is a two-byte field over three reports. Base1 repeats one value. Base2 and Base3
    /// add unsigned one- and two-byte deltas (16+5=21), while Base4 and Base5 subtract them
    /// (256−16=240). Base6 to Base8 add signed one- to three-byte deltas (0xFF is −1, so 16 becomes
    /// 15). The last row shows wrapping within two bytes: 1−2 gives 0xFFFF.
    /// </summary>
    [Theory]
    [InlineData(PackMethod.Base1, new byte[] { 0x01, 0x00 }, new double[] { 256, 256, 256 })]
    [InlineData(PackMethod.Base2, new byte[] { 0x00, 0x10, 0x05, 0x01 }, new double[] { 16, 21, 22 })]
    [InlineData(PackMethod.Base3, new byte[] { 0x00, 0x10, 0x01, 0x00, 0x00, 0x01 }, new double[] { 16, 272, 273 })]
    [InlineData(PackMethod.Base4, new byte[] { 0x00, 0x10, 0x05, 0x01 }, new double[] { 16, 11, 10 })]
    [InlineData(PackMethod.Base5, new byte[] { 0x01, 0x00, 0x00, 0x10, 0x00, 0x20 }, new double[] { 256, 240, 208 })]
    [InlineData(PackMethod.Base6, new byte[] { 0x00, 0x10, 0xFF, 0xFE }, new double[] { 16, 15, 13 })]
    [InlineData(PackMethod.Base7, new byte[] { 0x00, 0x10, 0xFF, 0xFF, 0x00, 0x03 }, new double[] { 16, 15, 18 })]
    [InlineData(PackMethod.Base8, new byte[] { 0x00, 0x10, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x02 }, new double[] { 16, 15, 17 })]
    [InlineData(PackMethod.Base4, new byte[] { 0x00, 0x01, 0x02, 0x01 }, new double[] { 1, 0xFFFF, 0xFFFE })]
    public void PackMethods_UnpackDeltasWithinFieldWidth(int pack, byte[] raw, double[] expected)
    {
        // The expected values also serve as Field.Values, so the block CRC-8 matches only if they
        // are the unpacked values.
        Assert.Equal(expected, ParseFlag0(new(2, pack, raw, expected.Select(v => (uint)v).ToArray())));
    }

    [Fact]
    public void RleAndReplacedBytes_Unpacked()
    {
        // RLE: a repeated byte is followed by the count of further repeats
        Assert.Equal([7, 7, 7, 7, 9], ParseFlag0(new(1, PackMethod.Base0, [7, 7, 2, 9], [7, 7, 7, 7, 9], 0), 5));

        // replaced bytes: each mask bit, high first, stands for the replace symbol
        Assert.Equal([0xAA, 1, 0xAA, 0xAA, 2],
            ParseFlag0(new(1, PackMethod.Base0, [0b10110000, 1, 2], [0xAA, 1, 0xAA, 0xAA, 2], 0xAA), 5));
    }
}
