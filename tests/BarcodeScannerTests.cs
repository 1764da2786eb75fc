/*
 * Connects a scanner over TCP and sends one CR-terminated code, then runs a session. The test
 * checks the read count, the read time, the announcing event and the text file in the command
 * directory. A second session with no input must leave the count and events unchanged.
 */
using Scada.Comm.Drivers.DrvBarcodeScanner.Logic;
using Scada.Data.Models;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Scada.Tests;

public class BarcodeScannerTests
{
    [Fact]
    public void EachScannedCode_CountedTimedAnnouncedAndWritten()
    {
        TestLine test = new(ctx => new DrvBarcodeScannerLogic(ctx), TestLine.NewDevice(7));
        using TcpClient scanner = test.StartConnected();
        var data = test.Device.DeviceData;

        scanner.GetStream().Write(Encoding.ASCII.GetBytes("ABC123\r"), 0, 7);
        test.Line.RunSessions();
        Assert.Equal(1, data.Get("ReadCount").Val);
        Assert.Equal(1, data.Get("ReadTime").Stat);
        Assert.True(DateTime.Now - DateTime.FromOADate(data.Get("ReadTime").Val) < TimeSpan.FromMinutes(1));
        DeviceEvent ev = Assert.Single(data.TakeEvents());
        Assert.Equal("Считан штрихкод: ABC123", ev.Text);
        Assert.Equal("ABC123", File.ReadAllText(Path.Combine(test.AppDirs.CmdDir, "DrvBarcodeScanner_007.txt")));

        // a session without data changes nothing
        test.Line.RunSessions();
        Assert.Equal(1, data.Get("ReadCount").Val);
        Assert.Empty(data.TakeEvents());
    }
}
