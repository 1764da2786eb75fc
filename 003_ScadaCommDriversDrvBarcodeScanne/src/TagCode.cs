namespace Scada.Comm.Drivers.DrvBarcodeScanner
{
    /// <summary>
    /// Коды тегов
    /// </summary>
    internal static class TagCode
    {
        /// <summary>
        /// Кол-во считываний
        /// </summary>
        public const string ReadCount = "ReadCount";
        /// <summary>
        /// Время считывания
        /// </summary>
        public const string ReadTime = "ReadTime";
    }
}
