// Stand-in for the host's communication library: folders, utilities and configuration
// (Scada.Comm, Scada.Comm.Config).
using Scada.Comm.Devices;
using Scada.Config;

namespace Scada.Comm
{
    /// <summary>
    /// Represents the folders of an instance of the communication service.
    /// <para>Представляет директории экземпляра службы связи.</para>
    /// </summary>
    public class AppDirs(string instanceDir)
    {
        public string InstanceDir { get; } = Path.GetFullPath(instanceDir);
        public string ConfigDir => Path.Combine(InstanceDir, "ScadaComm", "Config");
        public string LogDir => Path.Combine(InstanceDir, "ScadaComm", "Log");
        public string CmdDir => Path.Combine(InstanceDir, "ScadaComm", "Cmd");
    }


    /// <summary>
    /// Provides helper methods for the communication service.
    /// <para>Предоставляет вспомогательные методы для службы связи.</para>
    /// </summary>
    public static class CommUtils
    {
        /// <summary>
        /// Gets the name of a device log file, such as "comm_device_001_cmd_result.txt".
        /// </summary>
        public static string GetDeviceLogFileName(int deviceNum, string ending)
        {
            return "comm_device_" + deviceNum.ToString("D3") + ending;
        }

        /// <summary>
        /// Gets the prototypes of the groups in order, as one collection.
        /// </summary>
        public static List<CnlPrototype> GetCnlPrototypes(IEnumerable<CnlPrototypeGroup> groups)
        {
            return groups.SelectMany(group => group.CnlPrototypes).ToList();
        }
    }
}

namespace Scada.Comm.Config
{
    /// <summary>
    /// Represents the configuration of a communication line.
    /// <para>Представляет конфигурацию линии связи.</para>
    /// </summary>
    public class LineConfig
    {
        public OptionList CustomOptions { get; } = new();
        /// <summary>
        /// Gets or sets the number of attempts for one request.
        /// </summary>
        public int ReqRetries { get; set; } = 3;
    }

    /// <summary>
    /// Represents the configuration of a device.
    /// <para>Представляет конфигурацию устройства.</para>
    /// </summary>
    public class DeviceConfig
    {
        public int DeviceNum { get; set; }
        public string Name { get; set; } = "";
        public int NumAddress { get; set; }
        public string StrAddress { get; set; } = "";
        public PollingOptions PollingOptions { get; set; } = PollingOptions.CreateDefault();
    }

    /// <summary>
    /// Represents the polling options of a device.
    /// <para>Представляет параметры опроса устройства.</para>
    /// </summary>
    public class PollingOptions(int timeout, int delay)
    {
        public int Timeout { get; set; } = timeout;
        public int Delay { get; set; } = delay;
        public string CmdLine { get; set; } = "";
        public OptionList CustomOptions { get; } = new();

        /// <summary>
        /// Creates the options by default: 1000 ms timeout, no delay.
        /// </summary>
        public static PollingOptions CreateDefault() => new(1000, 0);
    }
}
