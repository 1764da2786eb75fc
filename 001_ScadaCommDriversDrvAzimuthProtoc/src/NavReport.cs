using System;

namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Represents a navigation report.
/// <para>Представляет навигационный отчет.</para>
/// </summary>
public class NavReport : IComparable<NavReport>
{
    /// <summary>
    /// The number of flags.
    /// </summary>
    public const int FlagCount = 5;

    /// <summary>
    /// The number of analog inputs.
    /// </summary>
    public const int AnalogCount = 3;

    /// <summary>
    /// The number of counters.
    /// </summary>
    public const int CounterCount = 3;

    /// <summary>
    /// The number of fuel sensors.
    /// </summary>
    public const int FuelSensorCount = 3;

    /// <summary>
    /// The number of temperature sensors.
    /// </summary>
    public const int TempSensorCount = 8;

    /// <summary>
    /// Represents the CAN bus values.
    /// <para>Представляет значения шины CAN.</para>
    /// </summary>
    public class CAN
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public CAN()
        {
            // NaN marks a value that the block did not carry.
            WorkTime = double.NaN;
            FuelCons = double.NaN;
            FuelLevel = double.NaN;
            EngineTemp = double.NaN;
            Kilometerage = double.NaN;
            Flags = double.NaN;
        }

        /// <summary>
        /// Get or sets the CAN_WorkTime value.
        /// </summary>
        public double WorkTime { get; set; }

        /// <summary>
        /// Gets or sets the CAN_FuelCons value.
        /// </summary>
        public double FuelCons { get; set; }

        /// <summary>
        /// Gets or sets the CAN_FuelLevel value.
        /// </summary>
        public double FuelLevel { get; set; }

        /// <summary>
        /// Gets or sets the CAN_EngineTemp value.
        /// </summary>
        public double EngineTemp { get; set; }

        /// <summary>
        /// Gets or sets the CAN_Kilometerage value.
        /// </summary>
        public double Kilometerage { get; set; }

        /// <summary>
        /// Gets or sets the CAN_Flags value.
        /// </summary>
        public double Flags { get; set; }

        /// <summary>
        /// Appends the text representation to a string builder.
        /// </summary>
        public void AppendTo(System.Text.StringBuilder sb)
        {
            // CAN_Flags prints as 4 hex digits, while report flags use 2.
            sb
                .Append("CAN_WorkTime = ").Append(WorkTime).AppendLine()
                .Append("CAN_FuelCons = ").Append(FuelCons).AppendLine()
                .Append("CAN_FuelLevel = ").Append(FuelLevel).AppendLine()
                .Append("CAN_EngineTemp = ").Append(EngineTemp).AppendLine()
                .Append("CAN_Kilometerage = ").Append(Kilometerage).AppendLine()
                .Append("CAN_Flags = ").Append(FlagToString(Flags, 4)).AppendLine();
        }
    }


    /// <summary>
    /// The JSON serializer options.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new()
    {
        NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
    };


    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    public NavReport()
    {
        // DateTime.MinValue marks a report without a TD field. Every numeric slot starts as NaN so
        // that absent fields can be told apart from zero.
        DateTime = DateTime.MinValue;
        Latitude = double.NaN;
        Longitude = double.NaN;
        Speed = double.NaN;
        Height = double.NaN;
        Bearing = double.NaN;
        Flags = new double[FlagCount];
        AnalogInputs = new double[AnalogCount];
        Counters = new double[CounterCount];
        FuelLevels = new double[FuelSensorCount];
        Temperatures = new double[TempSensorCount];

        for (int i = 0; i < FlagCount; i++)
        {
            Flags[i] = double.NaN;
        }

        for (int i = 0; i < AnalogCount; i++)
        {
            AnalogInputs[i] = double.NaN;
        }

        for (int i = 0; i < CounterCount; i++)
        {
            Counters[i] = double.NaN;
        }

        for (int i = 0; i < FuelSensorCount; i++)
        {
            FuelLevels[i] = double.NaN;
        }

        for (int i = 0; i < TempSensorCount; i++)
        {
            Temperatures[i] = double.NaN;
        }

        CanValues = new CAN();
    }


    /// <summary>
    /// Gets or sets the UTC date and time.
    /// </summary>
    public DateTime DateTime { get; set; }

    /// <summary>
    /// Gets the local date and time.
    /// </summary>
    public DateTime DateTimeLocal => DateTime.ToLocalTime();

    /// <summary>
    /// Gets or sets the latitude.
    /// </summary>
    public double Latitude { get; set; }

    /// <summary>
    /// Gets or sets the longitude.
    /// </summary>
    public double Longitude { get; set; }

    /// <summary>
    /// Gets or sets the speed.
    /// </summary>
    public double Speed { get; set; }

    /// <summary>
    /// Gets or sets the geoid height.
    /// </summary>
    public double Height { get; set; }

    /// <summary>
    /// Gets or sets the bearing.
    /// </summary>
    public double Bearing { get; set; }

    /// <summary>
    /// Gets the flags.
    /// </summary>
    public double[] Flags { get; }

    /// <summary>
    /// Gets the analog inputs.
    /// </summary>
    public double[] AnalogInputs { get; }

    /// <summary>
    /// Gets the counters.
    /// </summary>
    public double[] Counters { get; }

    /// <summary>
    /// Gets the fuel sensor levels.
    /// </summary>
    public double[] FuelLevels { get; }

    /// <summary>
    /// Gets the temperature sensor values.
    /// </summary>
    public double[] Temperatures { get; }

    /// <summary>
    /// Gets the CAN bus values.
    /// </summary>
    public CAN CanValues { get; }


    /// <summary>
    /// Converts a flag value to string.
    /// </summary>
    private static string FlagToString(double flag, int digits)
    {
        // A NaN flag prints as the NaN text. Otherwise the value is truncated to int and printed
        // as zero-padded hex, e.g. 10 with 2 digits gives 0x0A.
        return double.IsNaN(flag) ? flag.ToString() : ("0x" + ((int)flag).ToString("X" + digits.ToString()));
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new();

        sb
            .Append("DateTime = ").Append(DateTime).AppendLine(" UTC")
            .Append("DateTimeLocal = ").Append(DateTimeLocal).AppendLine()
            .Append("Latitude = ").Append(Latitude).AppendLine()
            .Append("Longitude = ").Append(Longitude).AppendLine()
            .Append("Speed = ").Append(Speed).AppendLine()
            .Append("Height = ").Append(Height).AppendLine()
            .Append("Bearing = ").Append(Bearing).AppendLine();

        for (int i = 0; i < FlagCount; i++)
        {
            // Flags are numbered from 0, while A, C, F and T below are numbered from 1, matching
            // the field type names.
            sb.AppendLine($"Flag{i} = {FlagToString(Flags[i], 2)}");
        }

        for (int i = 0; i < AnalogCount; i++)
        {
            sb.AppendLine($"A{i + 1} = {AnalogInputs[i]}");
        }

        for (int i = 0; i < CounterCount; i++)
        {
            sb.AppendLine($"C{i + 1} = {Counters[i]}");
        }

        for (int i = 0; i < FuelSensorCount; i++)
        {
            sb.AppendLine($"F{i + 1} = {FuelLevels[i]}");
        }

        for (int i = 0; i < TempSensorCount; i++)
        {
            sb.AppendLine($"T{i + 1} = {Temperatures[i]}");
        }

        CanValues.AppendTo(sb);

        return sb.ToString();
    }

    /// <summary>
    /// Converts the nav report to JSON packet.
    /// </summary>
    public string ToJson()
    {
        // Serializes the public properties, including DateTimeLocal and the nested CAN values.
        return System.Text.Json.JsonSerializer.Serialize(this, JsonOptions);
    }

    /// <summary>
    /// Compares the current nav report with the other nav report.
    /// </summary>
    public int CompareTo(NavReport other)
    {
        // Orders reports by time only, so reports with equal times compare as equal. A null
        // argument throws.
        return DateTime.CompareTo(other.DateTime);
    }
}
