namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

partial class BlockData
{
    /// <summary>
    /// Represents the type of field identifiers.
    /// <para>Представляет тип идентификаторов полей.</para>
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Order matters: BlockData loops over ranges such as FL0..FL4, A1..A3 and TP1..TP8 by
        /// integer value, so inserting or reordering members inside those ranges shifts data into
        /// the wrong slots.
        /// </summary>
        FL0, // field_len(0)
        FL1, // field_len(1)
        FL2, // field_len(2)
        FL3, // field_len(3)
        FL4, // field_len(4)
        LAT,
        LON,
        TD, // TIME_DATE, UnixTime
        SPD,
        H,
        C,
        A1,
        A2,
        A3,
        C1,
        C2,
        C3,
        F1,
        F2,
        F3,
        RFID,
        SATN,
        C_WT, // CAN_WorkTime
        C_FF, // CAN_FuelCons
        C_FL, // CAN_FuelLevel
        C_TC, // CAN_EngineTemp
        C_PR, // CAN_Probeg
        C_F, // CAN_Flags
        TP1,
        TP2,
        TP3,
        TP4,
        TP5,
        TP6,
        TP7,
        TP8,
        BTN1,
        BTN2,
        PICT, // PICTURE
        AUX1,
        AUX2,
        /// <summary>
        /// Members from here on are enabled by RptContExt bits, not RptCont.
        /// </summary>
        C_P1, // CAN_FLAGS1
        C_P2, // CAN_FLAGS2
        C_P3, // CAN_FLAGS3
        TPD,
        ODOM,
        MCC,
        MNC,
        LAC,
        CID,
        ACC_MAX,
        BRK_MAX,
    }
}
