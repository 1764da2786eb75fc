/*
 * Holds the per-device lists of zones, sections, relays and numeric values and persists them as
 * XML. SetToDefault builds fixed-size arrays of unnamed, non-controllable elements numbered from
 * 1. Load then overwrites names and flags in those existing objects by position, so each array
 * index always matches OrdNum minus 1. Save writes every element of every list under its own group
 * node, which keeps positions stable across a save and reload. The file name is derived from the
 * driver code and the device number.
 */
using Scada.Comm.Devices;
using System.IO;
using System.Xml;

namespace Scada.Comm.Drivers.DrvS2000PP.Config
{
    /// <summary>
    /// The device configuration.
    /// <para>Конфигурация устройства.</para>
    /// </summary>
    class ConverterDeviceConfig : DeviceConfigBase
    {
        /// <summary>
        /// The zone count.
        /// <para>Количество зон.</para>
        /// </summary>
        public const int ZoneCnt = 512;

        /// <summary>
        /// The section count.
        /// <para>Количество разделов.</para>
        /// </summary>
        public const int SectionCnt = 64;

        /// <summary>
        /// The relay count.
        /// <para>Количество реле.</para>
        /// </summary>
        public const int RelayCnt = 255;

        /// <summary>
        /// Zone configurations.
        /// <para>Конфигурации зон.</para>
        /// </summary>
        public ElemConfig[] Zones { get; private set; }

        /// <summary>
        /// Section configurations.
        /// <para>Конфигурации разделов.</para>
        /// </summary>
        public ElemConfig[] Sections { get; private set; }

        /// <summary>
        /// Relay configurations.
        /// <para>Конфигурации реле.</para>
        /// </summary>
        public ElemConfig[] Relays { get; private set; }

        /// <summary>
        /// Numeric value configurations.
        /// <para>Конфигурации числовых значений.</para>
        /// </summary>
        public NumElemConfig[] NumElems { get; private set; }


        /// <summary>
        /// Loads the element configurations from an XML node
        /// </summary>
        private void LoadElems(XmlNode parentNode, ElemConfig[] elems)
        {
            // A missing group node leaves that whole list at its defaults, so a file without the
            // node still loads.
            if (parentNode == null)
                return;

            int i = 0;
            int len = elems.Length;

            // Children map to elements purely by order, not by any number attribute: the third
            // Elem node configures the third element, nodes beyond the array length are ignored,
            // and missing trailing nodes leave their elements at defaults.
            foreach (XmlElement elemElem in parentNode.ChildNodes)
            {
                if (i >= len)
                    return;

                ElemConfig elemConfig = elems[i];
                // The name attribute takes precedence, and the paramName attribute is used only
                // when name is absent.
                elemConfig.Name = elemElem.GetAttrAsString("name", elemElem.GetAttrAsString("paramName"));
                elemConfig.Control = elemElem.GetAttrAsBool("control");

                // Only numeric elements carry a type, and an absent type attribute falls back to
                // Temp.
                if (elemConfig is NumElemConfig numElemConfig)
                    numElemConfig.NumElemType = elemElem.GetAttrAsEnum("type", NumElemType.Temp);

                i++;
            }
        }

        /// <summary>
        /// Saves the element configurations.
        /// </summary>
        private void SaveElems(XmlElement parentElem, ElemConfig[] elems)
        {
            foreach (ElemConfig elemConfig in elems)
            {
                // Every element is written, whether it is named or not, so the node count equals
                // the array length and Load maps positions back one to one.
                XmlElement elemElem = parentElem.AppendElem("Elem");
                elemElem.SetAttribute("name", elemConfig.Name);
                elemElem.SetAttribute("control", elemConfig.Control);

                if (elemConfig is NumElemConfig numElemConfig)
                    elemElem.SetAttribute("type", numElemConfig.NumElemType);
            }
        }

        /// <summary>
        /// Set the default values.
        /// </summary>
        protected override void SetToDefault()
        {
            Zones = new ElemConfig[ZoneCnt];
            Sections = new ElemConfig[SectionCnt];
            Relays = new ElemConfig[RelayCnt];
            // Numeric values are sized by the zone count, so there are 512 of them, numbered like
            // zones.
            NumElems = new NumElemConfig[ZoneCnt];

            // The loops start at 1, so OrdNum and hence the tag code start at 1 while array
            // indexes start at 0; e.g. Zones[0] is zone 1 with code "Zone1".
            for (int i = 1; i <= ZoneCnt; i++)
            {
                Zones[i - 1] = new ElemConfig(i, ElemKind.Zone);
            }

            for (int i = 1; i <= SectionCnt; i++)
            {
                Sections[i - 1] = new ElemConfig(i, ElemKind.Section);
            }

            for (int i = 1; i <= RelayCnt; i++)
            {
                Relays[i - 1] = new ElemConfig(i, ElemKind.Relay);
            }

            for (int i = 1; i <= ZoneCnt; i++)
            {
                NumElems[i - 1] = new NumElemConfig(i, NumElemType.Temp);
            }
        }

        /// <summary>
        /// Load the configuration from the reader.
        /// </summary>
        protected override void Load(TextReader reader)
        {
            // The arrays must already hold the objects SetToDefault created, because LoadElems
            // only updates existing items and never creates them.
            XmlDocument xmlConfig = new();
            xmlConfig.Load(reader);
            XmlElement rootElem = xmlConfig.DocumentElement;

            LoadElems(rootElem.SelectSingleNode("Zones"), Zones);
            LoadElems(rootElem.SelectSingleNode("Sections"), Sections);
            LoadElems(rootElem.SelectSingleNode("Relays"), Relays);
            LoadElems(rootElem.SelectSingleNode("NumElems"), NumElems);
        }

        /// <summary>
        /// Save the configuration to the writer.
        /// </summary>
        protected override void Save(TextWriter writer)
        {
            XmlDocument xmlDoc = new();
            XmlDeclaration xmlDecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDoc.AppendChild(xmlDecl);

            XmlElement rootElem = xmlDoc.CreateElement("ConverterDeviceConfig");
            xmlDoc.AppendChild(rootElem);

            SaveElems(rootElem.AppendElem("Zones"), Zones);
            SaveElems(rootElem.AppendElem("Sections"), Sections);
            SaveElems(rootElem.AppendElem("Relays"), Relays);
            SaveElems(rootElem.AppendElem("NumElems"), NumElems);

            xmlDoc.Save(writer);
        }

        /// <summary>
        /// Gets the file name by the device number.
        /// </summary>
        public static string GetFileName(int deviceNum)
        {
            return GetFileName(DriverUtils.DriverCode, deviceNum);
        }
    }
}
