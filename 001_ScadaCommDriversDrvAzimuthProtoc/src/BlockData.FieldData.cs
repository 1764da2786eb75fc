namespace Scada.Comm.Drivers.DrvAzimuth.Protocol;

partial class BlockData
{
    /// <summary>
    /// Represents field data for a block of packets.
    /// <para>Представляет данные поля для блока пакетов.</para>
    /// </summary>
    public class FieldData
    {
        /// <summary>
        /// Gets or sets the field size in bytes.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an extra pack flag is set.
        /// </summary>
        public bool ExtraPackFlag { get; set; }

        /// <summary>
        /// Gets or sets the pack byte value.
        /// </summary>
        public byte Pack { get; set; }

        /// <summary>
        /// Gets or sets the extra pack byte value.
        /// </summary>
        public ushort ExtraPack { get; set; }

        /// <summary>
        /// Gets or sets the unpacked data.
        /// </summary>
        public uint[] Data { get; set; }


        /// <summary>
        /// Gets the array length according to pack bytes.
        /// </summary>
        public int GetUnpackedDataLen(int rptCnt)
        {
            // Returns the unpacked length of this field's data for rptCnt records. For Size 2 and
            // rptCnt 4: packs 2, 4 and 6 give 5; packs 3, 5 and 7 give 8; pack 8 gives 11; pack 1
            // gives 2; any other pack gives 2 × 4 = 8. With rptCnt 1, every case equals Size.
            return Pack switch
            {
                2 => Size + (rptCnt - 1), // 7f 7e 7d 7c -> 7f 7f 7f 7f
                4 => Size + (rptCnt - 1), // 7f 7e 7d 7c -> b b b b
                6 => Size + (rptCnt - 1), // 7f 7e 7d 7c -> 7c 7c 7c 7c
                3 => Size + 2 * (rptCnt - 1), // 7f 7e 7d 7c -> 1 2 3 4
                5 => Size + 2 * (rptCnt - 1), // 7f 7e 7d 7c -> 1do 2do 3do 4do
                7 => Size + 2 * (rptCnt - 1), // 7f 7e 7d 7c -> 1ta 2ta 3ta 4ta
                8 => Size + 3 * (rptCnt - 1), // 7f 7e 7d 7c -> abs(1do-2do) abs(2do-3do) abs(3do-4do)
                1 => Size, // 7f 7e 7d 7c -> 7c
                _ => Size * rptCnt,
            };
        }
    }
}
