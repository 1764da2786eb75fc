namespace Scada.Comm.Drivers.DrvIgla
{
    /// <summary>
    /// The flat indexes of the device tags, in the order of the channel prototypes.
    /// <para>Плоские индексы тегов устройства в порядке прототипов каналов.</para>
    /// </summary>
    internal enum TagIndex
    {
        /// <summary>
        /// Уровень НП
        /// </summary>
        OilLevel = 0,
        /// <summary>
        /// Уровень ПТВ
        /// </summary>
        WaterLevel = 1,
        /// <summary>
        /// Средняя температура НП
        /// </summary>
        ProdTemp_Avg = 2,
        /// <summary>
        /// Количество погруженных термометров
        /// </summary>
        TermCnt = 3,
        /// <summary>
        /// Температура НП в точке 1, точки 2..8 следуют за ней
        /// </summary>
        ProdTemp1 = 4,
        /// <summary>
        /// Плотность НП
        /// </summary>
        ProdDens_Avg = 12,
        /// <summary>
        /// Приведенная плотность НП
        /// </summary>
        CalcDens = 13,
        /// <summary>
        /// Количество погруженных плотномеров
        /// </summary>
        DensCnt = 14,
        /// <summary>
        /// Плотность НП в точке 1, точки 2..3 следуют за ней
        /// </summary>
        ProdDens1 = 15,
        /// <summary>
        /// Расслоение НП слоя 1, слои 2..4 следуют за ним
        /// </summary>
        LayerSep1 = 18,
        /// <summary>
        /// Температура плотномера 1, плотномеры 2..3 следуют за ним
        /// </summary>
        DensTemp1 = 22,
        /// <summary>
        /// Объем топлива
        /// </summary>
        OilVolume = 25,
        /// <summary>
        /// Масса топлива
        /// </summary>
        OilMass = 26
    }
}
