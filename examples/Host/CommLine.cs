// Part of the host stand-in: a communication line as the Communicator runs it.
using Scada.Agent;
using Scada.Comm;
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Data.Models;
using Scada.Log;

namespace Scada.Host
{
    /// <summary>
    /// Represents the context of the communication service.
    /// <para>Представляет контекст службы связи.</para>
    /// </summary>
    public class CommContext(AppDirs appDirs) : ICommContext
    {
        public AppDirs AppDirs { get; } = appDirs;
    }


    /// <summary>
    /// Represents a communication line with its devices.
    /// <para>Представляет линию связи с её устройствами.</para>
    /// </summary>
    public class CommLine(LineConfig lineConfig, ILog log) : ILineContext
    {
        public LineConfig LineConfig { get; } = lineConfig;
        public IDictionary<string, object> SharedData { get; } = new Dictionary<string, object>();
        public List<DeviceLogic> Devices { get; } = [];
        public ILog Log { get; } = log;

        public bool GetDeviceByAddress(int numAddress, out DeviceLogic deviceLogic)
        {
            deviceLogic = Devices.FirstOrDefault(d => d.NumAddress == numAddress);
            return deviceLogic != null;
        }

        public bool GetDeviceByAddress(string strAddress, out DeviceLogic deviceLogic)
        {
            deviceLogic = Devices.FirstOrDefault(d => d.StrAddress == strAddress);
            return deviceLogic != null;
        }

        /// <summary>
        /// Creates a device of the driver on the line.
        /// </summary>
        public DeviceLogic AddDevice(DriverLogic driverLogic, DeviceConfig deviceConfig)
        {
            DeviceLogic deviceLogic = driverLogic.CreateDevice(this, deviceConfig);
            deviceLogic.Log = Log;
            Devices.Add(deviceLogic);
            return deviceLogic;
        }

        /// <summary>
        /// Initializes the tags and data of the devices and starts the line.
        /// </summary>
        public void Start()
        {
            foreach (DeviceLogic deviceLogic in Devices)
            {
                deviceLogic.InitDeviceTags();
                deviceLogic.InitDeviceData();
                deviceLogic.OnCommLineStart();
            }
        }

        /// <summary>
        /// Hands the connection of a master line to each device.
        /// </summary>
        public void SetConnection(Connection conn)
        {
            conn.Log = Log;

            foreach (DeviceLogic deviceLogic in Devices)
            {
                deviceLogic.Connection = conn;
                deviceLogic.OnConnectionSet();
            }
        }

        /// <summary>
        /// Passes the bytes that arrived on a slave line to a device that supports it.
        /// </summary>
        public IncomingRequestArgs ReceiveIncomingRequest(Connection conn)
        {
            conn.Log = Log;
            IncomingRequestArgs args = new();
            DeviceLogic deviceLogic = Devices.FirstOrDefault(d => d.CheckBehaviorSupport(ChannelBehavior.Slave));

            if (deviceLogic == null)
                Log.WriteLine("Нет устройств, поддерживающих ведомый режим");
            else
            {
                try
                {
                    deviceLogic.ReceiveIncomingRequest(conn, args);
                }
                catch (Exception ex)
                {
                    Log.WriteLine("Ошибка при приёме входящего запроса: " + ex.Message);
                    args.HasError = true;
                }
            }

            return args;
        }

        /// <summary>
        /// Runs a session on each device.
        /// </summary>
        public void RunSessions()
        {
            foreach (DeviceLogic deviceLogic in Devices)
            {
                try
                {
                    deviceLogic.Session();
                }
                catch (Exception ex)
                {
                    Log.WriteLine("Ошибка при выполнении сеанса связи с {0}: {1}", deviceLogic.Title, ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends the commands left as files in the Cmd folder to their devices and deletes the files.
        /// </summary>
        public void ProcessCommands(AppDirs appDirs)
        {
            if (!Directory.Exists(appDirs.CmdDir))
                return;

            foreach (string fileName in Directory.GetFiles(appDirs.CmdDir, CommandFile.SearchPattern).OrderBy(f => f))
            {
                try
                {
                    TeleCommand cmd = CommandFile.Read(fileName);
                    DeviceLogic deviceLogic = Devices.FirstOrDefault(d => d.DeviceNum == cmd.DeviceNum);

                    if (deviceLogic == null)
                        Log.WriteLine("Устройство {0} не найдено на линии", cmd.DeviceNum);
                    else if (!deviceLogic.CanSendCommands)
                        Log.WriteLine("Устройство {0} не принимает команды", cmd.DeviceNum);
                    else
                        deviceLogic.SendCommand(cmd);
                }
                catch (Exception ex)
                {
                    Log.WriteLine("Ошибка при обработке команды: " + ex.Message);
                }

                File.Delete(fileName);
            }
        }

        /// <summary>
        /// Writes the current data of the devices and the slices and events taken from their queues.
        /// </summary>
        public void PrintData(TextWriter writer)
        {
            foreach (DeviceLogic deviceLogic in Devices)
            {
                writer.WriteLine("Устройство {0}: статус {1}, сеансов {2} (ошибок {3}), запросов {4} (ошибок {5})",
                    deviceLogic.Title, deviceLogic.DeviceStatus,
                    deviceLogic.DeviceStats.SessionCount, deviceLogic.DeviceStats.SessionErrors,
                    deviceLogic.DeviceStats.RequestCount, deviceLogic.DeviceStats.RequestErrors);

                if (deviceLogic.DeviceData == null)
                    continue;

                foreach (DeviceTag tag in deviceLogic.DeviceTags)
                {
                    CnlData cnlData = deviceLogic.DeviceData.Get(tag.Index);
                    writer.WriteLine("  {0} = {1} (статус {2})", tag.Code, cnlData.Val, cnlData.Stat);
                }

                foreach (DeviceSlice slice in deviceLogic.DeviceData.TakeSlices())
                {
                    writer.WriteLine("  Срез {0:yyyy-MM-dd HH:mm:ss} UTC, {1}: {2}", slice.Timestamp, slice.Descr,
                        string.Join(", ", slice.DeviceTags.Select((t, i) => t.Code + "=" + slice.CnlData[i].Val)));
                }

                foreach (DeviceEvent ev in deviceLogic.DeviceData.TakeEvents())
                {
                    writer.WriteLine("  Событие {0:yyyy-MM-dd HH:mm:ss} UTC, тег {1}: {2}",
                        ev.Timestamp, ev.DeviceTag?.Code, ev.Text);
                }
            }
        }
    }
}
