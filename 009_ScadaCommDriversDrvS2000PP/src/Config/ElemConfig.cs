/*
 * Describes one configurable element: its kind and fixed ordinal number, the tag code derived from
 * them, and the user's name and control flag, which the settings form and the XML file change.
 * NumElemConfig adds a value type and always has the Numeric kind.
 */
namespace Scada.Comm.Drivers.DrvS2000PP.Config
{
    /// <summary>
    /// Element configuration.
    /// <para>Конфигурация элемента.</para>
    /// </summary>
    class ElemConfig
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public ElemConfig(int ordNum, ElemKind elemKind)
        {
            // OrdNum and Kind must be assigned before the tag code line, because GetTagCode reads
            // them from this; the code then stays fixed even if Name changes later.
            OrdNum = ordNum;
            Kind = elemKind;
            TagCode = TagNamer.GetTagCode(this);
            // Starts with an empty name, so DisplayName falls back to the kind word and number
            // until a name is set.
            Name = "";
            Control = false;
        }

        /// <summary>
        /// Gets the ordinal number.
        /// <para>Получить порядковый номер.</para>
        /// </summary>
        public int OrdNum { get; }

        /// <summary>
        /// Gets the element kind.
        /// <para>Получить тип элемента.</para>
        /// </summary>
        public ElemKind Kind { get; }

        /// <summary>
        /// Gets the tag code.
        /// <para>Получить код тега.</para>
        /// </summary>
        public string TagCode { get; }

        /// <summary>
        /// Gets the tag name for display.
        /// <para>Получить имя тега для отображения.</para>
        /// </summary>
        public string DisplayName => TagNamer.GetTagName(this);

        /// <summary>
        /// Gets or sets the tag name.
        /// <para>Получить или установить имя тега.</para>
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the element control is available.
        /// <para>Получить или установить значение, указывающее, доступно ли управление элементом.</para>
        /// </summary>
        public bool Control { get; set; }
    }


    /// <summary>
    /// Configuration of a numeric value element.
    /// <para>Конфигурация элемента числового значения.</para>
    /// </summary>
    class NumElemConfig : ElemConfig
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public NumElemConfig(int number, NumElemType numElemType)
            : base(number, ElemKind.Numeric)
        {
            // The base constructor has already fixed the code as "Numeric" plus the number, e.g.
            // "Numeric4" for number 4.
            NumElemType = numElemType;
        }

        /// <summary>
        /// Gets or sets the numeric element type.
        /// <para>Получить или установить тип числового элемента.</para>
        /// </summary>
        public NumElemType NumElemType { get; set; }
    }
}
