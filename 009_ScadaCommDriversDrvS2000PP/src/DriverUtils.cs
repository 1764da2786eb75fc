/*
 * Builds the tag codes, display names and command names that tie each configured element to its
 * channel. A code is the element kind's enum name followed by its ordinal number, so it never
 * depends on the user's name. A display name is the user's name when one is set, else a Russian
 * kind word plus the number. GetTagCode and GetTagName dispatch on ElemConfig.Kind to the per-kind
 * helpers, and ElemConfig calls GetTagCode from its constructor, so an element's code is fixed
 * once the element exists. DriverCode is shared by the driver view and the configuration file
 * name.
 */
using System;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvS2000PP.Config;
using Scada.Data.Models;

namespace Scada.Comm.Drivers.DrvS2000PP
{
    /// <summary>
    /// Utility methods.
    /// <para>Методы вспомагательные.</para>
    /// </summary>
    internal class DriverUtils
    {
        /// <summary>
        /// Код драйвера
        /// </summary>
        public const string DriverCode = "DrvS2000PP";
    }


    /// <summary>
    /// Tag naming service.
    /// <para>Сервис именования тегов.</para>
    /// </summary>
    internal static class TagNamer
    {
        /// <summary>
        /// Код тега событий
        /// </summary>
        public const string EventsTagCode = "Events";

        /// <summary>
        /// Имя тега событий
        /// </summary>
        public const string EventsTagName = "События";


        /// <summary>
        /// Gets the zone tag name by the specified element configuration.
        /// <para>Получить имя тега на основании конфигурации элемента.</para>
        /// </summary>
        private static string GetZoneTagName(ElemConfig elemConfig)
        {
            // A null or empty Name falls back to the ordinal, e.g. OrdNum 12 with no name gives
            // "Зона 12"; a set name is returned as is, without the number.
            return string.IsNullOrEmpty(elemConfig.Name) ?
                "Зона " + elemConfig.OrdNum : elemConfig.Name;
        }

        /// <summary>
        /// Gets the section tag name by the specified element configuration.
        /// <para>Получить имя тега на основании конфигурации элемента.</para>
        /// </summary>
        private static string GetSectionTagName(ElemConfig elemConfig)
        {
            return string.IsNullOrEmpty(elemConfig.Name) ?
                "Раздел " + elemConfig.OrdNum : elemConfig.Name;
        }

        /// <summary>
        /// Gets the relay control tag code.
        /// <para>Получить код тега управления реле.</para>
        /// </summary>
        private static string GetRelayTagCode(int ordNum)
        {
            // Relay codes follow the same kind-plus-number pattern, e.g. OrdNum 3 gives "Relay3",
            // and this is the value GetTagCode returns for relays.
            return ElemKind.Relay.ToString() + ordNum;
        }

        /// <summary>
        /// Gets the tag name by relay configuration by the specified element configuration.
        /// <para>Получить имя тега на основании конфигурации элемента.</para>
        /// </summary>
        private static string GetRelayTagName(ElemConfig elemConfig)
        {
            // Same fallback rule as for zones and sections; the name does not depend on whether
            // the relay is marked controllable.
            return string.IsNullOrEmpty(elemConfig.Name) ?
                "Реле " + elemConfig.OrdNum : elemConfig.Name;
        }

        /// <summary>
        /// Gets the numeric value tag code.
        /// <para>Получить код тега значения.</para>
        /// </summary>
        private static string GetNumericTagCode(int ordNum)
        {
            // Numeric codes are built the same way, so numeric element 5 gets "Numeric5", which
            // stays distinct from "Zone5" even though both lists are numbered from 1 to 512.
            return ElemKind.Numeric.ToString() + ordNum;
        }

        /// <summary>
        /// Gets the tag name by numeric value configuration by the specified element configuration.
        /// <para>Получить имя тега на основании конфигурации элемента.</para>
        /// </summary>
        private static string GetNumericTagName(ElemConfig elemConfig)
        {
            return string.IsNullOrEmpty(elemConfig.Name) ?
                "Значение " + elemConfig.OrdNum : elemConfig.Name;
        }


        /// <summary>
        /// Gets the tag code by the specified element configuration.
        /// <para>Получить код тега на основании конфигурации элемента.</para>
        /// </summary>
        public static string GetTagCode(ElemConfig elemConfig)
        {
            // Null is rejected because ElemConfig's constructor passes itself in and every branch
            // reads OrdNum; an unknown Kind yields an empty code rather than an exception.
            if (elemConfig == null)
                throw new ArgumentNullException(nameof(elemConfig));

            return elemConfig.Kind switch
            {
                ElemKind.Zone => GetZoneTagCode(elemConfig.OrdNum),
                ElemKind.Section => GetSectionTagCode(elemConfig.OrdNum),
                ElemKind.Relay => GetRelayTagCode(elemConfig.OrdNum),
                ElemKind.Numeric => GetNumericTagCode(elemConfig.OrdNum),
                _ => "",
            };
        }

        /// <summary>
        /// Gets the tag name by the specified element configuration.
        /// <para>Получить имя тега на основании конфигурации элемента.</para>
        /// </summary>
        public static string GetTagName(ElemConfig elemConfig)
        {
            if (elemConfig == null)
                throw new ArgumentNullException(nameof(elemConfig));

            // Unlike the code, the name is read from the current Name on every call, which is why
            // ElemConfig.DisplayName is computed on access rather than stored.
            return elemConfig.Kind switch
            {
                ElemKind.Zone => GetZoneTagName(elemConfig),
                ElemKind.Section => GetSectionTagName(elemConfig),
                ElemKind.Relay => GetRelayTagName(elemConfig),
                ElemKind.Numeric => GetNumericTagName(elemConfig),
                _ => "",
            };
        }


        /// <summary>
        /// Gets the zone control tag code.
        /// <para>Получить код тега управления зоной.</para>
        /// </summary>
        public static string GetZoneTagCode(int ordNum)
        {
            // Public so that callers holding only a number can rebuild a zone code; the result
            // equals what GetTagCode gives for the same zone, e.g. "Zone7".
            return ElemKind.Zone.ToString() + ordNum;
        }

        /// <summary>
        /// Gets the zone control command name by the specified element configuration.
        /// <para>Получить имя команды управления зоной на основании конфигурации элемента.</para>
        /// </summary>
        public static string GetZoneCmdName(ElemConfig elemConfig)
        {
            if (elemConfig == null)
                throw new ArgumentNullException(nameof(elemConfig));

            // The command prefix is always present, and the ordinal is appended only when there is
            // no name, e.g. unnamed zone 7 gives "Установка зоны 7" and a zone named North gives
            // "Установка зоны North".
            return string.IsNullOrEmpty(elemConfig.Name) ?
                "Установка зоны " + elemConfig.OrdNum :
                "Установка зоны " + elemConfig.Name;
        }


        /// <summary>
        /// Gets the section control tag code.
        /// <para>Получить код тега управления разделом.</para>
        /// </summary>
        public static string GetSectionTagCode(int ordNum)
        {
            return ElemKind.Section.ToString() + ordNum;
        }

        /// <summary>
        /// Gets the section control command name by the specified element configuration.
        /// <para>Получить имя команды управления разделом на основании конфигурации элемента.</para>
        /// </summary>
        public static string GetSectionCmdName(ElemConfig elemConfig)
        {
            if (elemConfig == null)
                throw new ArgumentNullException(nameof(elemConfig));

            return string.IsNullOrEmpty(elemConfig.Name) ?
                "Установка раздела " + elemConfig.OrdNum :
                "Установка раздела " + elemConfig.Name;
        }


        /// <summary>
        /// Gets the relay control command name by the specified element configuration.
        /// <para>Получить имя команды управления реле на основании конфигурации элемента.</para>
        /// </summary>
        public static string GetRelayCmdName(ElemConfig elemConfig, double cmdVal)
        {
            if (elemConfig == null)
                throw new ArgumentNullException(nameof(elemConfig));

            // Any positive command value selects the switch-on prefix, and zero or a negative
            // value selects switch-off; e.g. cmdVal 1 for unnamed relay 3 gives "Включение реле
            // 3", while cmdVal 0 gives "Отключение реле 3".
            return cmdVal > 0.0 ?
                string.IsNullOrEmpty(elemConfig.Name) ?
                    "Включение реле " + elemConfig.OrdNum :
                    "Включение реле " + elemConfig.Name :
                string.IsNullOrEmpty(elemConfig.Name) ?
                    "Отключение реле " + elemConfig.OrdNum :
                    "Отключение реле " + elemConfig.Name;
        }
    }
}
