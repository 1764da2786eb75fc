using Scada.Comm;
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Host;
using Scada.Log;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Xunit.Sdk;

[assembly: Scada.Tests.RussianCulture]

namespace Scada.Tests;

/// <summary>
/// Runs every test in the Russian UI culture, whose texts the tests assert on.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
internal class RussianCultureAttribute : BeforeAfterTestAttribute
{
    public override void Before(MethodInfo methodUnderTest) =>
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
}

/// <summary>
/// A log that keeps its lines.
/// </summary>
internal class TestLog : ConsoleLog
{
    public List<string> Lines { get; } = [];
    public string Text => string.Join("\n", Lines);

    protected override void Write(string text)
    {
        lock (Lines)
            Lines.Add(text);
    }
}

/// <summary>
/// A line of the Communicator stand-in with its instance folder.
/// </summary>
internal class TestLine
{
    public TestLine(Func<ICommContext, DriverLogic> createDriver, params DeviceConfig[] devices)
    {
        AppDirs = NewAppDirs();
        DriverLogic driver = createDriver(new CommContext(AppDirs));
        Line = new CommLine(LineConfig, Log);
        Devices = devices.Select(d => Line.AddDevice(driver, d)).ToArray();
    }

    public AppDirs AppDirs { get; }
    public LineConfig LineConfig { get; } = new() { ReqRetries = 2 };
    public TestLog Log { get; } = new();
    public CommLine Line { get; }
    public DeviceLogic[] Devices { get; }
    public DeviceLogic Device => Devices[0];

    public static AppDirs NewAppDirs() =>
        Program.CreateAppDirs(Path.Combine(Path.GetTempPath(), "scada-test-" + Guid.NewGuid().ToString("N")));

    /// <summary>
    /// Connects a client to a server socket on a free local port.
    /// </summary>
    public static (TcpClient Client, TcpClient Server) ConnectPair()
    {
        TcpListener listener = new(IPAddress.Loopback, 0);
        listener.Start();
        TcpClient client = new("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        TcpClient server = listener.AcceptTcpClient();
        listener.Stop();
        return (client, server);
    }

    public static DeviceConfig NewDevice(int num, int numAddress = 0, string strAddress = "", string cmdLine = "") =>
        new() { DeviceNum = num, NumAddress = numAddress, StrAddress = strAddress,
            PollingOptions = new PollingOptions(300, 0) { CmdLine = cmdLine } };

    /// <summary>
    /// Starts the line and connects it to a peer listening on the returned server.
    /// </summary>
    public TcpClient StartConnected()
    {
        (TcpClient client, TcpClient peer) = ConnectPair();
        Line.Start();
        Line.SetConnection(new TcpConnection(client));
        return peer;
    }
}
