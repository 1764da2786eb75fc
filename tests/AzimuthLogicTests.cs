/*
 * Runs the Azimuth line end to end. Each test sets the protocol options and starts the line, then
 * Send pushes a tracker packet through a real TCP pair and returns the acknowledgement. The test
 * then checks that acknowledgement along with the device data, the history slices and the log.
 * Packets are built with AzimuthMessage, so their CRCs are valid unless a test damages a byte. One
 * device has a numeric address and one a string address, so the tests can check which device a
 * packet reaches.
 */
using Scada.Comm.Channels;
using Scada.Comm.Drivers.DrvAzimuth.Protocol;
using Scada.Comm.Drivers.DrvAzimuth51Pro.Logic;
using Scada.Data.Models;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Scada.Tests;

public class AzimuthLogicTests
{
    /// <summary>
    /// The number 66051 is 0x010203, which appears in GSM acknowledgements as "10203". The second
    /// device is matched by the hex string of the six WiFi id bytes.
    /// </summary>
    private readonly TestLine test = new(ctx => new DrvAzimuth51ProLogic(ctx),
        TestLine.NewDevice(1, 66051), TestLine.NewDevice(2, 0, "A1B2C3D4E5F6"));

    /// <summary>
    /// CurDataAge defaults to 180. LostLink passes 2 so that current data expires during its 2.1 s
    /// sleep.
    /// </summary>
    private void Start(string protocolType, string curDataAge = "180")
    {
        test.LineConfig.CustomOptions["ProtocolType"] = protocolType;
        test.LineConfig.CustomOptions["CurDataAge"] = curDataAge;
        test.LineConfig.CustomOptions["LogParsedData"] = "true";
        test.Line.Start();
    }

    /// <summary>
    /// Connects a tracker that sends the packet, has the line receive it, and returns the
    /// acknowledgement, or "" if there is none.
    /// </summary>
    private string Send(byte[] packet, out IncomingRequestArgs args)
    {
        (TcpClient Client, TcpClient Server) pair = TestLine.ConnectPair();
        using TcpClient tracker = pair.Client;
        using TcpClient server = pair.Server;
        tracker.GetStream().Write(packet, 0, packet.Length);
        args = test.Line.ReceiveIncomingRequest(new TcpConnection(server));
        // The timeout is set after the line has handled the packet, so Read waits at most 300 ms.
        // If the line sent nothing, Read throws IOException and the method returns "".
        tracker.ReceiveTimeout = 300;
        byte[] buf = new byte[100];

        try
        {
            return Encoding.ASCII.GetString(buf, 0, tracker.GetStream().Read(buf, 0, buf.Length));
        }
        catch (IOException)
        {
            return "";
        }
    }

    /// <summary>
    /// Builds one report per age, each stamped with the current UTC time minus that age. The header
    /// length counts the message including its CRC-16.
    /// </summary>
    private static byte[] GsmPacket(int devId, params TimeSpan[] ages)
    {
        byte[] msg = AzimuthMessage.Message(AzimuthMessage.NavBlock(false,
            ages.Select(age => AzimuthMessage.ToSeconds(DateTime.UtcNow - age)).ToArray()));
        return [.. AzimuthMessage.GsmHeader(devId, MsgType.NavRep, msg.Length), .. msg];
    }

    [Fact]
    public void GsmPacket_SetsCurrentData_QueuesSlices_AndIsAcknowledged()
    {
        Start("GSM");
        // The report from an hour ago comes first and the fresh one last. The checks below expect
        // the fresh report to become the current data.
        string ack = Send(GsmPacket(66051, TimeSpan.FromHours(1), TimeSpan.Zero), out IncomingRequestArgs args);

        Assert.False(args.HasError);
        Assert.StartsWith("!10203,FF,12,", ack);
        var data = test.Device.DeviceData;
        Assert.Equal(new CnlData(60.5, 1), data.Get("S"));
        Assert.Equal(55.752057, data.Get("Lat").Val, 6);
        Assert.Equal(1, data.Get("DT").Stat);
        Assert.Equal(0, data.Get("T1").Stat);
        Assert.True(DateTime.UtcNow - DateTime.FromOADate(data.Get("DT").Val) < TimeSpan.FromMinutes(1));
        // Each report becomes a history slice, whether or not it is current, so two reports give
        // two slices.
        Assert.Equal(2, data.TakeSlices().Count);
        Assert.Contains(test.Log.Lines, line => line.StartsWith("{\"DateTime\""));

        // a report older than CurDataAge but within MaxDataAge goes to history only
        double dt = data.Get("DT").Val;
        Send(GsmPacket(66051, TimeSpan.FromHours(2)), out _);
        Assert.Equal(dt, data.Get("DT").Val);
        Assert.Single(data.TakeSlices());

        // beyond MaxDataAge it is dropped
        Send(GsmPacket(66051, TimeSpan.FromDays(31)), out _);
        Assert.Empty(data.TakeSlices());
    }

    [Fact]
    public void WifiPacket_FindsTheDeviceByStringAddress()
    {
        Start("WiFi");
        byte[] msg = AzimuthMessage.Message(AzimuthMessage.NavBlock(true, [AzimuthMessage.ToSeconds(DateTime.UtcNow)]));
        // With the wifi flag, each block header gains four zero bytes, and the packet header
        // carries six id bytes instead of a three-byte number.
        byte[] packet = [.. AzimuthMessage.WifiHeader([0xA1, 0xB2, 0xC3, 0xD4, 0xE5, 0xF6], MsgType.NavRep, msg.Length), .. msg];

        string ack = Send(packet, out IncomingRequestArgs args);
        Assert.StartsWith("!A1B2C3D4E5F6,FF,12,", ack);
        Assert.Same(test.Devices[1], args.TargetDevices.Single());
        Assert.Equal(1, test.Devices[1].DeviceData.Get("Lat").Stat);
        Assert.Equal(0, test.Devices[0].DeviceData.Get("Lat").Stat);
    }

    [Fact]
    public void UnknownDeviceOrBadCrc_NotAcknowledged()
    {
        Start("GSM");

        // Address 77 matches no configured device, so nothing is stored and no acknowledgement is
        // sent.
        Assert.Equal("", Send(GsmPacket(77), out IncomingRequestArgs args));
        Assert.True(args.HasError);
        Assert.Contains("Ошибка: устройство с адресом 77 не найдено", test.Log.Lines);

        byte[] packet = GsmPacket(66051, TimeSpan.Zero);
        // Flipping the lowest bit of the last byte spoils the CRC-16 low byte, so the message
        // check fails while the header still passes.
        packet[packet.Length - 1] ^= 1;
        Assert.Equal("", Send(packet, out args));
        Assert.True(args.HasError);
        Assert.Contains("Ошибка КС сообщения", test.Log.Lines);
        Assert.Equal(1, test.Device.DeviceStats.RequestErrors);
        Assert.Equal(0, test.Device.DeviceData.Get("S").Stat);

        packet = AzimuthMessage.GsmHeader(66051, MsgType.NavRep, 0);
        // This also spoils the header CRC-8, yet the signature error is the one logged, because
        // the signature is checked first.
        packet[0] = 0;
        Assert.Equal("", Send(packet, out args));
        Assert.Contains("Ошибка: некорректное начало пакета заголовка", test.Log.Lines);
    }

    [Fact]
    public void EmptyMessage_AcknowledgedWithoutData()
    {
        Start("GSM");
        byte[] header = AzimuthMessage.GsmHeader(66051, MsgType.NavRep, 0);

        string ack = Send(header, out IncomingRequestArgs args);
        Assert.False(args.HasError);
        // With no message data, the test expects the last acknowledgement field to be just the
        // header CRC-8 (byte 12) in two hex digits.
        Assert.StartsWith("!10203,FF,12," + header[12].ToString("X2") + "*", ack);
        Assert.Contains("Данные отчётов отсутствуют", test.Log.Lines);
    }

    [Fact]
    public void LostLink_InvalidatesCurrentData()
    {
        Start("GSM", curDataAge: "2");
        Send(GsmPacket(66051, TimeSpan.Zero), out _);
        test.Line.RunSessions();
        Assert.Equal(1, test.Device.DeviceData.Get("S").Stat);

        // Waiting longer than the 2-second CurDataAge with no new packet makes the next session
        // invalidate the data and set the device status to Error.
        Thread.Sleep(2100);
        test.Line.RunSessions();
        Assert.Equal(0, test.Device.DeviceData.Get("S").Stat);
        Assert.Equal(Comm.Devices.DeviceStatus.Error, test.Device.DeviceStatus);
    }
}
