// Stand-in for the host's device library (Scada.Comm.Devices): driver and device logic, tags, data,
// channel prototypes, device configuration files and driver views.
using Scada.Agent;
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Data.Const;
using Scada.Data.Models;
using Scada.Log;

namespace Scada.Comm.Devices
{
    /// <summary>
    /// Represents what a device needs of the communication service.
    /// <para>Представляет то, что нужно устройству от службы связи.</para>
    /// </summary>
    public interface ICommContext
    {
        AppDirs AppDirs { get; }
    }

    /// <summary>
    /// Represents the context of a communication line.
    /// <para>Представляет контекст линии связи.</para>
    /// </summary>
    public interface ILineContext
    {
        LineConfig LineConfig { get; }
        IDictionary<string, object> SharedData { get; }
        bool GetDeviceByAddress(int numAddress, out DeviceLogic deviceLogic);
        bool GetDeviceByAddress(string strAddress, out DeviceLogic deviceLogic);
    }

    /// <summary>
    /// Specifies the device status.
    /// <para>Определяет статус устройства.</para>
    /// </summary>
    public enum DeviceStatus { Undefined, Normal, Error }

    /// <summary>
    /// Represents the device statistics.
    /// <para>Представляет статистику устройства.</para>
    /// </summary>
    public class DeviceStats
    {
        public int SessionCount { get; set; }
        public int SessionErrors { get; set; }
        public int RequestCount { get; set; }
        public int RequestErrors { get; set; }
    }


    /// <summary>
    /// Represents the logic of a driver.
    /// <para>Представляет логику драйвера.</para>
    /// </summary>
    public abstract class DriverLogic(ICommContext commContext)
    {
        public ICommContext CommContext { get; } = commContext;
        public abstract string Code { get; }
        public abstract DeviceLogic CreateDevice(ILineContext lineContext, DeviceConfig deviceConfig);
    }


    /// <summary>
    /// Represents the logic of a device.
    /// <para>Представляет логику устройства.</para>
    /// </summary>
    public abstract class DeviceLogic
    {
        protected DeviceLogic(ICommContext commContext, ILineContext lineContext, DeviceConfig deviceConfig)
        {
            CommContext = commContext;
            LineContext = lineContext;
            DeviceConfig = deviceConfig;
            Title = "[" + deviceConfig.DeviceNum + "] " + deviceConfig.Name;
            ConnectionRequired = true;
        }

        public ICommContext CommContext { get; }
        public ILineContext LineContext { get; }
        public DeviceConfig DeviceConfig { get; }
        public int DeviceNum => DeviceConfig.DeviceNum;
        public string Title { get; }
        public int NumAddress => DeviceConfig.NumAddress;
        public string StrAddress => DeviceConfig.StrAddress;
        public PollingOptions PollingOptions => DeviceConfig.PollingOptions;
        public AppDirs AppDirs => CommContext.AppDirs;
        public ILog Log { get; set; } = new ConsoleLog();
        /// <summary>
        /// Gets or sets the connection, which the host sets before OnConnectionSet.
        /// </summary>
        public Connection Connection { get; set; }
        public bool ConnectionRequired { get; protected set; }
        public bool CanSendCommands { get; protected set; }
        public DeviceTags DeviceTags { get; } = new();
        public DeviceData DeviceData { get; protected set; }
        public DeviceStats DeviceStats { get; } = new();
        public DeviceStatus DeviceStatus { get; set; }
        public bool LastRequestOK { get; set; }
        public DateTime LastSessionTime { get; set; } = DateTime.MinValue;
        public bool IsTerminated { get; set; }

        public virtual void OnCommLineStart() { }
        public virtual void OnConnectionSet() { }
        public virtual void InitDeviceTags() { }

        /// <summary>
        /// Creates the device data from the device tags.
        /// </summary>
        public virtual void InitDeviceData()
        {
            DeviceData = new DeviceData(DeviceTags);
        }

        public virtual void Session()
        {
            LastRequestOK = true;
            Log.WriteLine();
            Log.WriteAction("Сеанс связи с {0}", Title);
        }

        public virtual void SendCommand(TeleCommand cmd)
        {
            LastRequestOK = true;
            Log.WriteLine();
            Log.WriteAction("Отправка команды {0} на {1}", cmd.CmdNum, Title);
        }

        public virtual void ReceiveIncomingRequest(Connection conn, IncomingRequestArgs requestArgs) { }

        public virtual bool CheckBehaviorSupport(ChannelBehavior behavior)
        {
            return behavior == ChannelBehavior.Master;
        }

        /// <summary>
        /// Counts the request and waits for the polling delay.
        /// </summary>
        protected void FinishRequest()
        {
            DeviceStats.RequestCount++;

            if (!LastRequestOK)
                DeviceStats.RequestErrors++;

            if (PollingOptions.Delay > 0)
                Thread.Sleep(PollingOptions.Delay);
        }

        /// <summary>
        /// Sets the status and the session time, and counts the session.
        /// </summary>
        protected void FinishSession()
        {
            LastSessionTime = DateTime.UtcNow;
            DeviceStatus = LastRequestOK ? DeviceStatus.Normal : DeviceStatus.Error;
            DeviceStats.SessionCount++;

            if (!LastRequestOK)
                DeviceStats.SessionErrors++;
        }

        protected void FinishCommand()
        {
            Log.WriteLine(LastRequestOK ? "Команда выполнена" : "Ошибка при выполнении команды");
        }

        /// <summary>
        /// Checks whether the request must be sent again.
        /// </summary>
        protected bool RequestNeeded(ref int attempt)
        {
            return !LastRequestOK && attempt < LineContext.LineConfig.ReqRetries && !IsTerminated;
        }
    }


    /// <summary>
    /// Represents a device tag.
    /// <para>Представляет тег устройства.</para>
    /// </summary>
    public class DeviceTag(string code, string name)
    {
        public string Code { get; } = code;
        public string Name { get; } = name;
        /// <summary>
        /// Gets the flat index among the device tags.
        /// </summary>
        public int Index { get; internal set; } = -1;
    }

    /// <summary>
    /// Represents a group of device tags.
    /// <para>Представляет группу тегов устройства.</para>
    /// </summary>
    public class TagGroup(string name)
    {
        public string Name { get; } = name;
        public List<DeviceTag> DeviceTags { get; } = [];
    }

    /// <summary>
    /// Represents the device tags, found by code or by flat index.
    /// <para>Представляет теги устройства.</para>
    /// </summary>
    public class DeviceTags : IEnumerable<DeviceTag>
    {
        private readonly List<DeviceTag> tags = [];
        private readonly Dictionary<string, DeviceTag> tagsByCode = [];

        public bool FlattenGroups { get; set; }
        public int Count => tags.Count;
        public DeviceTag this[string code] => tagsByCode[code];

        public void AddGroup(TagGroup tagGroup)
        {
            foreach (DeviceTag tag in tagGroup.DeviceTags)
            {
                tag.Index = tags.Count;
                tags.Add(tag);
                tagsByCode[tag.Code] = tag;
            }
        }

        public IEnumerator<DeviceTag> GetEnumerator() => tags.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Represents the current data of a device, and the slices and events queued for the host.
    /// <para>Представляет текущие данные устройства, а также срезы и события в очереди.</para>
    /// </summary>
    public class DeviceData(DeviceTags deviceTags)
    {
        private readonly CnlData[] values = new CnlData[deviceTags.Count];
        private readonly List<DeviceSlice> slices = [];
        private readonly List<DeviceEvent> events = [];

        public CnlData Get(int index) => values[index];
        public CnlData Get(string code) => values[deviceTags[code].Index];
        public void Set(int index, double val, int stat) => values[index] = new CnlData(val, stat);
        public void Set(string code, double val, int stat = 1) => Set(deviceTags[code].Index, val, stat);
        public void SetDateTime(string code, DateTime dateTime) => Set(code, dateTime.ToOADate());
        public void Add(string code, double delta) => Set(code, Get(code).Val + delta);
        public void Invalidate(int index) => values[index].Stat = 0;
        public void Invalidate(string code) => Invalidate(deviceTags[code].Index);

        public void Invalidate()
        {
            for (int i = 0; i < values.Length; i++)
            {
                Invalidate(i);
            }
        }

        public void EnqueueSlice(DeviceSlice deviceSlice) => slices.Add(deviceSlice);
        public void EnqueueEvent(DeviceEvent deviceEvent) => events.Add(deviceEvent);

        /// <summary>
        /// Takes the queued slices for the host.
        /// </summary>
        public List<DeviceSlice> TakeSlices()
        {
            List<DeviceSlice> result = [.. slices];
            slices.Clear();
            return result;
        }

        /// <summary>
        /// Takes the queued events for the host.
        /// </summary>
        public List<DeviceEvent> TakeEvents()
        {
            List<DeviceEvent> result = [.. events];
            events.Clear();
            return result;
        }
    }


    /// <summary>
    /// Represents a channel prototype.
    /// <para>Представляет прототип канала.</para>
    /// </summary>
    public class CnlPrototype
    {
        public string Name { get; set; } = "";
        public string TagCode { get; set; } = "";
        public int CnlTypeID { get; set; } = Data.Const.CnlTypeID.Input;
        public bool FormulaEnabled { get; set; }
        public string InFormula { get; set; } = "";
        public string FormatCode { get; set; } = "";
        public string OutFormatCode { get; set; } = "";
        public string QuantityCode { get; set; } = "";
        public string UnitCode { get; set; } = "";
        public int ArchiveMask { get; set; }
        public int EventMask { get; set; }

        public void Configure(Action<CnlPrototype> action) => action(this);
        public void SetFormat(string formatCode) => FormatCode = formatCode;
    }

    /// <summary>
    /// Represents a group of channel prototypes.
    /// <para>Представляет группу прототипов каналов.</para>
    /// </summary>
    public class CnlPrototypeGroup(string name)
    {
        public CnlPrototypeGroup()
            : this("")
        {
        }

        public string Name { get; } = name;
        public List<CnlPrototype> CnlPrototypes { get; } = [];

        public CnlPrototype AddCnlPrototype(string tagCode, string name)
        {
            CnlPrototype cnlPrototype = new() { TagCode = tagCode, Name = name };
            CnlPrototypes.Add(cnlPrototype);
            return cnlPrototype;
        }

        /// <summary>
        /// Creates a tag group with a tag for each prototype.
        /// </summary>
        public TagGroup ToTagGroup()
        {
            TagGroup tagGroup = new(Name);
            tagGroup.DeviceTags.AddRange(CnlPrototypes.Select(p => new DeviceTag(p.TagCode, p.Name)));
            return tagGroup;
        }
    }


    /// <summary>
    /// Represents a device configuration file that the subclass reads and writes.
    /// <para>Представляет файл конфигурации устройства.</para>
    /// </summary>
    public abstract class DeviceConfigBase
    {
        protected DeviceConfigBase()
        {
            SetToDefault();
        }

        protected virtual void SetToDefault() { }
        protected virtual void Load(TextReader reader) { }
        protected virtual void Save(TextWriter writer) { }

        /// <summary>
        /// Loads the configuration from the file.
        /// </summary>
        public bool Load(string fileName, out string errMsg)
        {
            try
            {
                using (StreamReader reader = new(fileName))
                {
                    Load(reader);
                }

                errMsg = "";
                return true;
            }
            catch (Exception ex)
            {
                errMsg = "Ошибка при загрузке конфигурации устройства: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Saves the configuration to the file.
        /// </summary>
        public bool Save(string fileName, out string errMsg)
        {
            try
            {
                using (StreamWriter writer = new(fileName))
                {
                    Save(writer);
                }

                errMsg = "";
                return true;
            }
            catch (Exception ex)
            {
                errMsg = "Ошибка при сохранении конфигурации устройства: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gets the file name, such as "DrvS2000PP_001.xml".
        /// </summary>
        public static string GetFileName(string driverCode, int deviceNum)
        {
            return driverCode + "_" + deviceNum.ToString("D3") + ".xml";
        }
    }


    /// <summary>
    /// Represents the view of a driver in the configuration app.
    /// <para>Представляет представление драйвера.</para>
    /// </summary>
    public abstract class DriverView
    {
        public abstract string Name { get; }
        public abstract string Descr { get; }
        public bool CanCreateDevice { get; protected set; }
        public bool RequireRegistration { get; protected set; }
        public string ProductCode { get; protected set; } = "";
        public AppDirs AppDirs { get; set; }
        /// <summary>
        /// Gets or sets the Agent client that the host hands in.
        /// </summary>
        public IAgentClient AgentClient { get; set; }

        public virtual DeviceView CreateDeviceView(LineConfig lineConfig, DeviceConfig deviceConfig) => null;
    }

    /// <summary>
    /// Represents the view of a device in the configuration app.
    /// <para>Представляет представление устройства.</para>
    /// </summary>
    public abstract class DeviceView(DriverView parentView, LineConfig lineConfig, DeviceConfig deviceConfig)
    {
        public DriverView ParentView { get; } = parentView;
        public LineConfig LineConfig { get; } = lineConfig;
        public DeviceConfig DeviceConfig { get; } = deviceConfig;
        public int DeviceNum => DeviceConfig.DeviceNum;
        public AppDirs AppDirs => ParentView.AppDirs;
        public bool CanShowProperties { get; protected set; }

        public virtual bool ShowProperties() => false;
        public virtual PollingOptions GetPollingOptions() => PollingOptions.CreateDefault();
        public virtual ICollection<CnlPrototype> GetCnlPrototypes() => null;
    }
}
