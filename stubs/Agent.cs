// Stand-in for the host's Agent client library (Scada.Agent, Scada.Protocol): it works on the same
// instance folder as the Communicator stand-in.
using Scada.Comm;
using Scada.Data.Models;
using Scada.Protocol;

namespace Scada.Protocol
{
    /// <summary>
    /// Specifies the service applications.
    /// <para>Определяет службы.</para>
    /// </summary>
    public enum ServiceApp { Comm }

    /// <summary>
    /// Specifies the top folders of an instance.
    /// <para>Определяет папки верхнего уровня экземпляра.</para>
    /// </summary>
    public enum TopFolder { Comm }

    /// <summary>
    /// Specifies the folders of an application.
    /// <para>Определяет папки приложения.</para>
    /// </summary>
    public enum AppFolder { Log }

    /// <summary>
    /// Represents a path relative to an instance folder.
    /// <para>Представляет путь относительно папки экземпляра.</para>
    /// </summary>
    public class RelativePath(TopFolder topFolder, AppFolder appFolder, string path)
    {
        public TopFolder TopFolder { get; } = topFolder;
        public AppFolder AppFolder { get; } = appFolder;
        public string Path { get; } = path;
    }
}

namespace Scada.Agent
{
    /// <summary>
    /// Represents a client of the Agent service.
    /// <para>Представляет клиента службы Агента.</para>
    /// </summary>
    public interface IAgentClient
    {
        object SyncRoot { get; }
        void SendCommand(ServiceApp serviceApp, TeleCommand command);
        bool ReadTextFile(RelativePath relativePath, ref DateTime age, out ICollection<string> lines);
    }


    /// <summary>
    /// Represents an Agent client that works on a local instance folder.
    /// <para>Представляет клиента Агента, работающего с локальной папкой экземпляра.</para>
    /// </summary>
    public class AgentClient(AppDirs appDirs) : IAgentClient
    {
        public object SyncRoot { get; } = new();

        /// <summary>
        /// Leaves the command as a file in the Cmd folder of the Communicator.
        /// </summary>
        public void SendCommand(ServiceApp serviceApp, TeleCommand command)
        {
            CommandFile.Write(appDirs.CmdDir, command);
        }

        /// <summary>
        /// Reads the lines of the file if it is newer than the age, which then moves on.
        /// </summary>
        public bool ReadTextFile(RelativePath relativePath, ref DateTime age, out ICollection<string> lines)
        {
            FileInfo fileInfo = new(Path.Combine(appDirs.LogDir, relativePath.Path));

            if (!fileInfo.Exists)
                throw new FileNotFoundException("Файл не найден.", fileInfo.FullName);

            if (fileInfo.LastWriteTimeUtc > age)
            {
                age = fileInfo.LastWriteTimeUtc;
                lines = File.ReadAllLines(fileInfo.FullName);
                return true;
            }

            lines = null;
            return false;
        }
    }


    /// <summary>
    /// Writes and reads the command files that pass commands to the Communicator.
    /// <para>Записывает и читает файлы команд, передающие команды Коммуникатору.</para>
    /// </summary>
    public static class CommandFile
    {
        /// <summary>
        /// The pattern of command file names.
        /// </summary>
        public const string SearchPattern = "cmd_*.dat";

        /// <summary>
        /// Writes the command to a new file in the folder.
        /// </summary>
        public static void Write(string cmdDir, TeleCommand command)
        {
            string fileName = Path.Combine(cmdDir, "cmd_" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") +
                "_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            File.WriteAllLines(fileName + ".tmp",
            [
                "DeviceNum=" + command.DeviceNum,
                "CmdNum=" + command.CmdNum,
                "CmdData=" + (command.CmdData == null ? "" : ScadaUtils.BytesToHex(command.CmdData, 0, command.CmdData.Length))
            ]);
            File.Move(fileName + ".tmp", fileName + ".dat");
        }

        /// <summary>
        /// Reads the command from the file.
        /// </summary>
        public static TeleCommand Read(string fileName)
        {
            Dictionary<string, string> values = File.ReadAllLines(fileName)
                .Select(line => line.Split(['='], 2))
                .Where(parts => parts.Length == 2)
                .ToDictionary(parts => parts[0].Trim(), parts => parts[1].Trim());
            string hex = values.TryGetValue("CmdData", out string s) ? s : "";

            return new TeleCommand
            {
                DeviceNum = int.Parse(values["DeviceNum"]),
                CmdNum = int.Parse(values["CmdNum"]),
                CmdData = hex == "" ? null : Enumerable.Range(0, hex.Length / 2)
                    .Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray()
            };
        }
    }
}
