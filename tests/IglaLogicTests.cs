/*
 * Runs the Igla driver against FakeIgla, a controller played over TCP on a background thread. The
 * fake decodes each request, records it and answers with a frame built from canned data. The tests
 * check which requests are sent, the tag values and statuses, and the handling of foreign,
 * malformed and missing answers. They also cover skipped tags, IgnoreErrors, the broadcast address
 * and agent commands.
 */
using Scada.Agent;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvIgla.Logic;
using Scada.Data.Models;
using Scada.Protocol;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Scada.Tests;

/// <summary>
/// Plays an Igla controller: answers HostLink 2.0 requests with the frames that Answer gives.
/// </summary>
internal class FakeIgla
{
    public List<(byte Addr, byte Cmd, byte[] Data)> Requests { get; } = [];
    public Func<byte, byte, byte[], byte[]> Answer { get; set; }

    public static byte[] Frame(byte addr, byte cmd, byte[] data)
    {
        string s = $"@{addr:X2}{cmd:X2}{data.Length:X2}" + string.Concat(data.Select(b => b.ToString("X2")));
        return Encoding.ASCII.GetBytes(s + Encoding.ASCII.GetBytes(s).Aggregate(0, (cs, b) => cs ^ b).ToString("X2") + "*\r");
    }

    /// <summary>The answers of a controller with 3 thermometers and 2 density meters.</summary>
    public static byte[] Data(byte cmd, byte pt, byte status = 0) => cmd switch
    {
        0x04 => [0x04, 0xD2, 5, status],
        0x05 => [0, 120, 3, 0],
        0x06 => [0, 15, 3, 3],
        0x07 => [pt, 1, (byte)(10 + pt), pt, 0],
        0x08 => [0x03, 0x20, 7, 2],
        0x09 => [0x03, 0x1F, 1, 2],
        0x0A => [pt, 0x03, (byte)(0x10 + pt), 0, 0],
        0x0E => [pt, 0, (byte)(10 * pt)],
        0x0F => [pt, 0, 2, 5, 0],
        0x10 => [0, 0, 0x27, 0x10, 5, 0],
        0x11 => [0, 0, 0x1F, 0x40, 2, 0],
        0x01 => Encoding.ASCII.GetBytes("0412"),
        0x83 => [pt, 0],
        _ => null
    };

    public FakeIgla(TcpClient peer)
    {
        // By default the fake echoes the request's address and command and takes the probe number
        // from the first data byte, or 0 if there is none. Commands without canned data get no
        // answer.
        Answer = (addr, cmd, data) => Data(cmd, data.Length > 0 ? data[0] : (byte)0) is byte[] d ? Frame(addr, cmd, d) : null;
        new Thread(() => Serve(peer)) { IsBackground = true }.Start();
    }

    private void Serve(TcpClient peer)
    {
        NetworkStream stream = peer.GetStream();
        StringBuilder sb = new();
        int b;

        while ((b = stream.ReadByte()) >= 0)
        {
            if (b != '\r')
            {
                sb.Append((char)b);
                continue;
            }

            // For a request framed like Frame, the text after '@' ends with two checksum digits
            // and '*'. Its odd length halved, minus one, is therefore the number of hex pairs
            // before the checksum: "05040041*" gives three bytes.
            string s = sb.ToString(1, sb.Length - 1);
            sb.Clear();
            byte[] bytes = Enumerable.Range(0, s.Length / 2 - 1).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();
            byte[] data = bytes.Skip(3).Take(bytes[2]).ToArray();

            // The server thread fills Requests while the tests read it.
            lock (Requests)
                Requests.Add((bytes[0], bytes[1], data));

            if (Answer(bytes[0], bytes[1], data) is byte[] answer)
                stream.Write(answer, 0, answer.Length);
        }
    }
}

public class IglaLogicTests
{
    private static (TestLine, FakeIgla) Start(int address, string cmdLine = "", bool ignoreErrors = false)
    {
        TestLine test = new(ctx => new DrvIglaLogic(ctx), TestLine.NewDevice(1, address, cmdLine: cmdLine));

        if (ignoreErrors)
            test.LineConfig.CustomOptions["IgnoreErrors"] = "true";

        return (test, new FakeIgla(test.StartConnected()));
    }

    [Fact]
    public void Session_FillsTheTagsWithinTheProbeCounts()
    {
        (TestLine test, FakeIgla igla) = Start(5);
        test.Line.RunSessions();
        DeviceData data = test.Device.DeviceData;

        // Tags exist beyond the three thermometers and two density meters the controller reports,
        // so Temp4 and Dens3 have tags but stay invalid.
        Assert.Equal(27, test.Device.DeviceTags.Count);
        Assert.Equal(new CnlData(1234.5, 1), data.Get("OilLevel"));
        Assert.Equal(new CnlData(120.3, 1), data.Get("WaterLevel"));
        Assert.Equal(new CnlData(15.3, 1), data.Get("AvgTemp"));
        Assert.Equal(new CnlData(3, 1), data.Get("TermCnt"));
        Assert.Equal(new CnlData(-12.2, 1), data.Get("Temp2"));
        Assert.Equal(0, data.Get("Temp4").Stat);
        Assert.Equal(new CnlData(800.7, 1), data.Get("Dens"));
        Assert.Equal(new CnlData(799.1, 1), data.Get("CalcDens"));
        Assert.Equal(new CnlData(786, 1), data.Get("Dens2"));
        Assert.Equal(0, data.Get("Dens3").Stat);
        Assert.Equal(new CnlData(40, 1), data.Get("Layer4"));
        Assert.Equal(new CnlData(2.5, 1), data.Get("DensTemp1"));
        Assert.Equal(0, data.Get("DensTemp3").Stat);
        Assert.Equal(new CnlData(10000.5, 1), data.Get("OilVolume"));
        Assert.Equal(new CnlData(8000.2, 1), data.Get("OilMass"));

        // 3 levels and averages, 3 probes, 2 densities, 2 density meters, 4 layers, 2 meter temperatures, 2 totals
        Assert.Equal(18, igla.Requests.Count);
        Assert.All(igla.Requests, r => Assert.Equal(5, r.Addr));
        Assert.Equal(DeviceStatus.Normal, test.Device.DeviceStatus);
    }

    [Fact]
    public void ForeignMalformedOrMissingAnswer_RetriedThenTagsInvalidated()
    {
        (TestLine test, FakeIgla igla) = Start(5);
        test.Line.RunSessions();

        // A frame from address 6, a frame cut after 11 characters and closed with a one-digit
        // checksum, and no answer at all.
        Func<byte, byte, byte[], byte[]>[] badAnswers =
        [
            (addr, cmd, data) => FakeIgla.Frame(6, cmd, FakeIgla.Data(cmd, 0)),
            (addr, cmd, data) => [.. FakeIgla.Frame(addr, cmd, FakeIgla.Data(cmd, 0)).Take(11), (byte)'0', (byte)'*', (byte)'\r'],
            (addr, cmd, data) => null
        ];

        foreach (var answer in badAnswers)
        {
            igla.Requests.Clear();
            igla.Answer = answer;
            test.Line.RunSessions();

            // two attempts of the first request, as the line allows, and nothing after it
            Assert.Equal(2, igla.Requests.Count);
            Assert.All(igla.Requests, r => Assert.Equal(0x04, r.Cmd));
            Assert.All(test.Device.DeviceTags, tag => Assert.Equal(0, test.Device.DeviceData.Get(tag.Index).Stat));
            Assert.Equal(DeviceStatus.Error, test.Device.DeviceStatus);
        }
    }

    [Fact]
    public void SkippedTags_AreNotPolled()
    {
        (TestLine test, FakeIgla igla) = Start(5, "Skip=1, 3-4");
        // The range covers signals 1, 3 and 4. Commands 0x04 and 0x06 are not sent, and the oil
        // level stays invalid while the water level is still read.
        test.Line.RunSessions();

        Assert.DoesNotContain(igla.Requests, r => r.Cmd == 0x04 || r.Cmd == 0x06);
        Assert.Equal(0, test.Device.DeviceData.Get("OilLevel").Stat);
        Assert.Equal(1, test.Device.DeviceData.Get("WaterLevel").Stat);
        Assert.Contains("Запрос уровня НП отключен (сигнал 1)", test.Log.Lines);
    }

    [Fact]
    public void FlaggedValue_StoredAsGoodOnlyWithIgnoreErrors()
    {
        foreach (bool ignoreErrors in new[] { false, true })
        {
            (TestLine test, FakeIgla igla) = Start(5, ignoreErrors: ignoreErrors);
            // Status 0xA1 flags the level answer. The value 1234.5 is stored either way, but it is
            // valid only with IgnoreErrors.
            igla.Answer = (addr, cmd, data) => FakeIgla.Frame(addr, cmd, FakeIgla.Data(cmd, data.FirstOrDefault(), 0xA1));
            test.Line.RunSessions();
            Assert.Equal(new CnlData(1234.5, ignoreErrors ? 1 : 0), test.Device.DeviceData.Get("OilLevel"));
        }
    }

    [Fact]
    public void BroadcastAddress_OnlySendsTheDataRequest()
    {
        (TestLine test, FakeIgla igla) = Start(240);
        test.Line.RunSessions();
        // Command 0x8A has no canned answer, so nothing returns to the line. The pause gives the
        // fake's thread time to record the request.
        Thread.Sleep(200);

        Assert.Equal((240, 0x8A), igla.Requests.Select(r => ((int)r.Addr, (int)r.Cmd)).Single());
        Assert.Equal(0, test.Device.DeviceTags.Count);
        Assert.False(test.Device.CanSendCommands);
    }

    [Fact]
    public void Commands_FromTheAgent_AnsweredIntoTheResultFile()
    {
        (TestLine test, FakeIgla igla) = Start(5);
        // The agent writes commands into the directories given by AppDirs, and ProcessCommands
        // picks them up. The result goes to a file named after the device number.
        AgentClient agent = new(test.AppDirs);
        string resultFile = Path.Combine(test.AppDirs.LogDir, "comm_device_001_cmd_result.txt");

        agent.SendCommand(ServiceApp.Comm, new TeleCommand { DeviceNum = 1, CmdNum = 0x01 });
        test.Line.ProcessCommands(test.AppDirs);
        Assert.Equal("ВЕРСИЯ ПО: 04.12", File.ReadAllText(resultFile));

        // The data bytes reach the controller unchanged. The fake echoes the first byte, 1, which
        // the result names as parameter 1.
        agent.SendCommand(ServiceApp.Comm, new TeleCommand { DeviceNum = 1, CmdNum = 0x83, CmdData = [0x01, 0x03, 0xE8] });
        test.Line.ProcessCommands(test.AppDirs);
        Assert.Equal([0x01, 0x03, 0xE8], igla.Requests.Last().Data);
        Assert.Equal("ПАРАМЕТР: Высота установки нижнего термометра 1\r\nПараметр установлен успешно!".Replace("\r\n", Environment.NewLine),
            File.ReadAllText(resultFile));
    }
}
