using Scada.Config;
using Scada.ComponentModel;
using System.ComponentModel;

namespace Scada.Comm.Drivers.DrvIvtm7M;

/// <summary>
/// Represents driver options.
/// </summary>
internal class IvtmOptions
{
    private const string IvtmCategory = "ИВТМ-7М";
    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public IvtmOptions()
        : this(new OptionList())
    {
    }

    /// <summary>
    /// Initializes a new instance of the class with the specified options.
    /// </summary>
    public IvtmOptions(OptionList options)
    {
        // Missing or unreadable options fall back to the same values as the DefaultValue
        // attributes below, so a fresh option list and a property grid reset agree.
        ProtocolVersion = options.GetValueAsEnum("ProtocolVersion", ProtocolVersion.Auto);
        LegacyAddressFormat = options.GetValueAsBool("LegacyAddressFormat", false);
        // Minutes of lost connection before archive reading starts; 60 means an hour-long outage
        // triggers the read.
        CommLossDuration = options.GetValueAsInt("CommLossDuration", 60);
    }

    /// <summary>
    /// Gets or sets the protocol version.
    /// </summary>
    [DisplayName("Версия протокола"), Category(IvtmCategory)]
    [Description("Версия протокола прибора.")]
    [DefaultValue(ProtocolVersion.Auto)]
    public ProtocolVersion ProtocolVersion { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to use legacy format of address.
    /// </summary>
    [DisplayName("Устаревший адрес"), Category(IvtmCategory)]
    [Description("Использовать устаревший формат адреса.")]
    [DefaultValue(false)]
    [TypeConverter(typeof(Scada.ComponentModel.BooleanConverter))]
    public bool LegacyAddressFormat { get; set; }

    /// <summary>
    /// Gets or sets the duration of lost connection in minutes.
    /// </summary>
    [DisplayName("Длительность потери связи"), Category(IvtmCategory)]
    [Description("Длительность потери связи для старта чтения архива из прибора, в минутах.")]
    [DefaultValue(60)]
    public int CommLossDuration { get; set; }

    /// <summary>
    /// Adds the current options to the specified object, overwriting any existing values.
    /// </summary>
    public void AddToOptionList(OptionList options)
    {
        // Clearing first drops any keys this class does not write, so the list ends up holding
        // exactly these three options.
        options.Clear();
        options["ProtocolVersion"] = ProtocolVersion.ToString();
        // Stored lowercase, for example "false", to match the form GetValueAsBool reads back.
        options["LegacyAddressFormat"] = LegacyAddressFormat.ToLowerString();
        options["CommLossDuration"] = CommLossDuration.ToString();
    }
}
