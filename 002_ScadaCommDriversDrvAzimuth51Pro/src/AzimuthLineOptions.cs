using Scada.Comm.Lang;
using Scada.Config;
using Scada.Data.Const;
using System.ComponentModel;

namespace Scada.Comm.Drivers.DrvAzimuth51Pro
{
    /// <summary>
    /// Represents the options of the Azimuth line.
    /// <para>Представляет опции линии связи Azimuth.</para>
    /// </summary>
    internal class AzimuthLineOptions
    {
        /// <summary>
        /// The category name of the options.
        /// </summary>
        private const string CategoryName = "Азимут";


        /// <summary>
        /// Constructor.
        /// </summary>
        public AzimuthLineOptions(OptionList options)
        {
            // Option keys must match those written by AddToOptionList. Defaults apply when a key
            // is absent: up-to-date data age is 180 seconds, maximum data age is 30 days.
            ProtocolType = options.GetValueAsEnum("ProtocolType", ProtocolType.GSM);
            CurDataAge = options.GetValueAsInt("CurDataAge", 180);
            MaxDataAge = options.GetValueAsInt("MaxDataAge", 30);
            LogParsedData = options.GetValueAsBool("LogParsedData", false);
        }


        /// <summary>
        /// Gets or sets the protocol type.
        /// </summary>
        [DisplayName("Тип протокола"), Category(CategoryName),
         Description("Тип протокола, который определяется исполнением контроллера.")]
        public ProtocolType ProtocolType { get; set; }

        /// <summary>
        /// Gets or sets the age of data, which is considered up-to-date, in seconds.
        /// </summary>
        [DisplayName("Возраст текущих данных"), Category(CategoryName),
         Description("Возраст данных, которые считаются текущими, в секундах. При этом те же данные передаются " +
             "как исторические.")]
        public int CurDataAge { get; set; }

        /// <summary>
        /// Gets or sets the maximum age of data, in days.
        /// </summary>
        [DisplayName("Возраст устаревших данных"), Category(CategoryName),
         Description("Максимальный возраст данных, обрабатываемых драйвером, в днях. " +
             "Более старые данные игнорируются.")]
        public int MaxDataAge { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether received data are written to the line log.
        /// </summary>
        [DisplayName("Логировать полученные данные"), Category(CategoryName),
         Description("Значение, указывающее, следует ли записывать полученные данные в журнал линии связи.")]
        public bool LogParsedData { get; set; }


        /// <summary>
        /// Adds the options to the list.
        /// </summary>
        public void AddToOptionList(OptionList options)
        {
            // Clearing first leaves the list holding only these four keys, so no stale entries
            // from earlier settings remain.
            options.Clear();
            options["ProtocolType"] = ProtocolType.ToString();
            options["CurDataAge"] = CurDataAge.ToString();
            options["MaxDataAge"] = MaxDataAge.ToString();
            // The boolean is written in lower case.
            options["LogParsedData"] = LogParsedData.ToLowerString();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return CommPhrases.SharedObject;
        }
    }
}
