/*
 * Unpacks one block of RptCnt records, stored field by field, into RptCnt navigation reports.
 * InitFields first fills Fields from the RptCont and RptContExt presence masks. Each FieldData
 * then has its Data array filled with at least RptCnt values. ToNavReports then walks the fields
 * and copies value i of each field into report i. Fields is a SortedList, so fields stay in
 * FieldType declaration order whatever order they were added in. A field missing from Fields
 * leaves its report values at the NaN defaults set by the NavReport constructor.
 */
using System;
using System.Collections.Generic;

namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

/// <summary>
/// Represents data unpacked from a block of packets.
/// <para>Представляет распакованные данные из блока пакетов.</para>
/// </summary>
public partial class BlockData
{
    /// <summary>
    /// The minimum packet size in bytes.
    /// </summary>
    public const int MinSize = 8;


    /// <summary>
    /// Gets the field data by type.
    /// </summary>
    public SortedList<FieldType, FieldData> Fields { get; } = [];

    /// <summary>
    /// Gets or sets the count of records in the block.
    /// </summary>
    public int RptCnt { get; set; }

    /// <summary>
    /// Gets or sets the total length of unpacked AHData and ExtraHData arrays.
    /// </summary>
    public int DataArrLen { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the RptContExt field exists.
    /// </summary>
    public bool RptContExtExists { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to multiply latitude values by 10.
    /// </summary>
    public bool LatMul10 { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to multiply longitude values by 10.
    /// </summary>
    public bool LonMul10 { get; set; }


    /// <summary>
    /// Gets or sets the field presence mask.
    /// </summary>
    public uint RptCont { get; set; }

    /// <summary>
    /// Gets or sets the extended field presence mask.
    /// </summary>
    public uint RptContExt { get; set; }

    /// <summary>
    /// Gets or sets the calculated CRC-8 value.
    /// </summary>
    public byte RptCrc8 { get; set; }


    /// <summary>
    /// Adds an empty field of the specified type.
    /// </summary>
    private void AddField(FieldType fieldType)
    {
        // SortedList.Add throws ArgumentException on a duplicate key, so InitFields must run only
        // once, on an empty Fields list.
        Fields.Add(fieldType, new FieldData());
    }

    /// <summary>
    /// Initializes the field dictionary according to the field presence mask.
    /// </summary>
    public void InitFields()
    {
        uint rptCont = RptCont;
        uint rptContExt = RptContExt;

        // These nine fields are added whatever the masks hold, so FL0 to FL4, LAT, LON, TD and SPD
        // are always present after InitFields.
        AddField(FieldType.FL0);
        AddField(FieldType.FL1);
        AddField(FieldType.FL2);
        AddField(FieldType.FL3);
        AddField(FieldType.FL4);
        AddField(FieldType.LAT);
        AddField(FieldType.LON);
        AddField(FieldType.TD);
        AddField(FieldType.SPD);

        // Bits 0 to 31 of RptCont map in order to H through AUX2, matching their order in
        // FieldType. For example, RptCont = 0b101 adds H and A1 but not C.
        if ((rptCont & 0b1) > 0)
            AddField(FieldType.H);

        if ((rptCont & 0b10) > 0)
            AddField(FieldType.C);

        if ((rptCont & 0b100) > 0)
            AddField(FieldType.A1);

        if ((rptCont & 0b1000) > 0)
            AddField(FieldType.A2);

        if ((rptCont & 0b10000) > 0)
            AddField(FieldType.A3);

        if ((rptCont & 0b100000) > 0)
            AddField(FieldType.C1);

        if ((rptCont & 0b1000000) > 0)
            AddField(FieldType.C2);

        if ((rptCont & 0b10000000) > 0)
            AddField(FieldType.C3);

        if ((rptCont & 0b100000000) > 0)
            AddField(FieldType.F1);

        if ((rptCont & 0b1000000000) > 0)
            AddField(FieldType.F2);

        if ((rptCont & 0b10000000000) > 0)
            AddField(FieldType.F3);

        if ((rptCont & 0b100000000000) > 0)
            AddField(FieldType.RFID);

        if ((rptCont & 0b1000000000000) > 0)
            AddField(FieldType.SATN);

        if ((rptCont & 0b10000000000000) > 0)
            AddField(FieldType.C_WT);

        if ((rptCont & 0b100000000000000) > 0)
            AddField(FieldType.C_FF);

        if ((rptCont & 0b1000000000000000) > 0)
            AddField(FieldType.C_FL);

        if ((rptCont & 0b10000000000000000) > 0)
            AddField(FieldType.C_TC);

        if ((rptCont & 0b100000000000000000) > 0)
            AddField(FieldType.C_PR);

        if ((rptCont & 0b1000000000000000000) > 0)
            AddField(FieldType.C_F);

        if ((rptCont & 0b10000000000000000000) > 0)
            AddField(FieldType.TP1);

        if ((rptCont & 0b100000000000000000000) > 0)
            AddField(FieldType.TP2);

        if ((rptCont & 0b1000000000000000000000) > 0)
            AddField(FieldType.TP3);

        if ((rptCont & 0b10000000000000000000000) > 0)
            AddField(FieldType.TP4);

        if ((rptCont & 0b100000000000000000000000) > 0)
            AddField(FieldType.TP5);

        if ((rptCont & 0b1000000000000000000000000) > 0)
            AddField(FieldType.TP6);

        if ((rptCont & 0b10000000000000000000000000) > 0)
            AddField(FieldType.TP7);

        if ((rptCont & 0b100000000000000000000000000) > 0)
            AddField(FieldType.TP8);

        if ((rptCont & 0b1000000000000000000000000000) > 0)
            AddField(FieldType.BTN1);

        if ((rptCont & 0b10000000000000000000000000000) > 0)
            AddField(FieldType.BTN2);

        if ((rptCont & 0b100000000000000000000000000000) > 0)
            AddField(FieldType.PICT);

        if ((rptCont & 0b1000000000000000000000000000000) > 0)
            AddField(FieldType.AUX1);

        // Bit 31 is the highest bit of the uint mask, so AUX2 completes the 32 RptCont flags.
        if ((rptCont & 0b10000000000000000000000000000000) > 0)
            AddField(FieldType.AUX2);


        // Only bits 0 to 6 of RptContExt are read, and any higher bits are ignored. Bits 0 to 4
        // add one field each.
        if ((rptContExt & 0b1) > 0)
            AddField(FieldType.C_P1);

        if ((rptContExt & 0b10) > 0)
            AddField(FieldType.C_P2);

        if ((rptContExt & 0b100) > 0)
            AddField(FieldType.C_P3);

        if ((rptContExt & 0b1000) > 0)
            AddField(FieldType.TPD);

        if ((rptContExt & 0b10000) > 0)
            AddField(FieldType.ODOM);

        // A single bit adds four fields together. Two of these four, and the two added for bit 6,
        // are never read by ToNavReports.
        if ((rptContExt & 0b100000) > 0)
        {
            AddField(FieldType.MCC);
            AddField(FieldType.MNC);
            AddField(FieldType.LAC);
            AddField(FieldType.CID);
        }

        if ((rptContExt & 0b1000000) > 0)
        {
            AddField(FieldType.ACC_MAX);
            AddField(FieldType.BRK_MAX);
        }
    }


    /// <summary>
    /// Converts the block data to nav reports.
    /// </summary>
    public List<NavReport> ToNavReports()
    {
        // All reports are created before any field is read, so every field loop can write by
        // index. Each present field must have Data of length at least RptCnt, or the loops throw
        // IndexOutOfRangeException.
        List<NavReport> rptList = [];

        for (int i = 0; i < RptCnt; i++)
        {
            rptList.Add(new NavReport());
        }

        if (Fields.TryGetValue(FieldType.TD, out FieldData fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // Each record's raw TD value is passed to ParserAzimuth.UnpackDateTime, and the
                // result becomes the report's DateTime.
                rptList[i].DateTime = ParserAzimuth.UnpackDateTime(fieldData.Data[i]);
            }
        }

        if (Fields.TryGetValue(FieldType.LAT, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // The cast to int reads the raw uint as signed, so negative coordinates keep their
                // sign. Example: raw 554530000 gives 55.453, which splits into 55 and 0.453,
                // giving 55 + 0.453 / 0.6 = 55.755. With LatMul10 set, the raw value is scaled by
                // 10 first.
                double lat = (int)fieldData.Data[i];

                if (LatMul10)
                    lat *= 10.0;

                lat /= 10000000.0;
                // Math.Truncate rounds toward zero, so for a negative value the minutes part is
                // negative too and adds in the same direction.
                double lati = Math.Truncate(lat);
                double latd = lat - lati;
                rptList[i].Latitude = lati + latd / 0.6; // ddmm.mmm -> dd.dddd
            }
        }

        if (Fields.TryGetValue(FieldType.LON, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                double lon = (int)fieldData.Data[i];

                if (LonMul10)
                    lon *= 10.0;

                // Same conversion as latitude, with LonMul10 giving the extra factor of 10.
                lon /= 10000000.0;
                double lond = Math.Truncate(lon);
                double lonm = lon - lond;
                rptList[i].Longitude = lond + lonm / 0.6; // ddmm.mmm -> dd.dddd
            }
        }

        if (Fields.TryGetValue(FieldType.SPD, out fieldData))
        {
            // FL3 is always added by InitFields, so its low 4 bits supply tenths of speed.
            // Example: SPD 42 with an FL3 low nibble of 5 gives 42.5.
            Fields.TryGetValue(FieldType.FL3, out FieldData fl3Data);

            for (int i = 0; i < RptCnt; i++)
            {
                NavReport rpt = rptList[i];
                rpt.Speed = fieldData.Data[i];

                if (fl3Data != null)
                    rpt.Speed += (fl3Data.Data[i] & 0xF) / 10.0;
            }
        }

        if (Fields.TryGetValue(FieldType.H, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                rptList[i].Height = (int)fieldData.Data[i];
            }
        }

        if (Fields.TryGetValue(FieldType.C, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // The raw course counts in steps of 2, so a raw 45 becomes a bearing of 90.
                rptList[i].Bearing = (int)(fieldData.Data[i] * 2);
            }
        }

        // flags
        for (int fieldType = (int)FieldType.FL0; fieldType <= (int)FieldType.FL4; fieldType++)
        {
            // FL0 to FL4 are adjacent in FieldType, so fieldType - FL0 gives indexes 0 to 4,
            // matching NavReport.FlagCount.
            if (Fields.TryGetValue((FieldType)fieldType, out fieldData))
            {
                for (int i = 0; i < RptCnt; i++)
                {
                    rptList[i].Flags[fieldType - (int)FieldType.FL0] = fieldData.Data[i];
                }
            }
        }

        // analog inputs
        int aInd = 0;

        // aInd advances with fieldType even when a field is absent, so A3 always lands in index 2.
        // The loop relies on A1 to A3 being adjacent in FieldType, and the counter, fuel and
        // temperature loops rely on the same.
        for (int fieldType = (int)FieldType.A1; fieldType <= (int)FieldType.A3; fieldType++, aInd++)
        {
            if (Fields.TryGetValue((FieldType)fieldType, out fieldData))
            {
                for (int i = 0; i < RptCnt; i++)
                {
                    rptList[i].AnalogInputs[aInd] = fieldData.Data[i];
                }
            }
        }

        // counters
        int cInd = 0;

        for (int fieldType = (int)FieldType.C1; fieldType <= (int)FieldType.C3; fieldType++, cInd++)
        {
            if (Fields.TryGetValue((FieldType)fieldType, out fieldData))
            {
                for (int i = 0; i < RptCnt; i++)
                {
                    rptList[i].Counters[cInd] = fieldData.Data[i];
                }
            }
        }

        // fuel levels
        int fInd = 0;

        for (int fieldType = (int)FieldType.F1; fieldType <= (int)FieldType.F3; fieldType++, fInd++)
        {
            if (Fields.TryGetValue((FieldType)fieldType, out fieldData))
            {
                for (int i = 0; i < RptCnt; i++)
                {
                    NavReport rpt = rptList[i];
                    uint fuelLevel = fieldData.Data[i];
                    // Raw values 0 and 1 are stored as NaN, while any other value is stored
                    // unchanged.
                    rpt.FuelLevels[fInd] = fuelLevel == 0 || fuelLevel == 1 ? double.NaN : fuelLevel;
                }
            }
        }

        // temperatures
        int tInd = 0;

        // Indexes 0 to 7 match TP1 to TP8 and NavReport.TempSensorCount.
        for (int fieldType = (int)FieldType.TP1; fieldType <= (int)FieldType.TP8; fieldType++, tInd++)
        {
            if (Fields.TryGetValue((FieldType)fieldType, out fieldData))
            {
                Fields.TryGetValue(FieldType.TPD, out FieldData tpdData);

                for (int i = 0; i < RptCnt; i++)
                {
                    NavReport rpt = rptList[i];
                    // Only the low byte is used, read as signed (-128 to 127). Values of -100 and
                    // below are skipped, leaving that temperature at NaN.
                    sbyte tData = (sbyte)fieldData.Data[i];

                    if (tData > -100)
                    {
                        // TPD packs a 4-bit fraction for each sensor in 1/16-degree steps, with
                        // sensor 0 in the top nibble (shift 28) and sensor 7 in the lowest.
                        // Without TPD the fraction is 0.
                        double t = tpdData == null ? 0 : (tpdData.Data[i] >> (7 - tInd) * 4 & 0xF) * 0.0625;
                        // The fraction moves the value away from zero. Example: tData -5 with
                        // nibble 8 gives -5 - 0.5 = -5.5. A whole part of 0 takes the negative
                        // branch.
                        rpt.Temperatures[tInd] = tData + t * (tData > 0 ? 1 : -1);
                    }
                }
            }
        }

        // ECAR
        if (Fields.TryGetValue(FieldType.C_WT, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // The CAN values are fixed-point numbers: work time is divided by 100, and fuel
                // consumption and fuel level by 10.
                rptList[i].CanValues.WorkTime = fieldData.Data[i] / 100.0;
            }
        }

        if (Fields.TryGetValue(FieldType.C_FF, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                rptList[i].CanValues.FuelCons = fieldData.Data[i] / 10.0;
            }
        }

        if (Fields.TryGetValue(FieldType.C_FL, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                rptList[i].CanValues.FuelLevel = fieldData.Data[i] / 10.0;
            }
        }

        if (Fields.TryGetValue(FieldType.C_TC, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // The cast to int lets engine temperatures below zero come through as negative.
                rptList[i].CanValues.EngineTemp = (int)fieldData.Data[i];
            }
        }

        if (Fields.TryGetValue(FieldType.C_PR, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // Example: a raw 123456 becomes 123.456.
                rptList[i].CanValues.Kilometerage = fieldData.Data[i] / 1000.0;
            }
        }

        if (Fields.TryGetValue(FieldType.C_F, out fieldData))
        {
            for (int i = 0; i < RptCnt; i++)
            {
                // The flags are stored raw, and NavReport.CAN.AppendTo prints them as 4-digit hex.
                rptList[i].CanValues.Flags = fieldData.Data[i];
            }
        }

        // Reports stay in record order and are not sorted here. NavReport.CompareTo orders reports
        // by DateTime when sorting is needed.
        return rptList;
    }
}
