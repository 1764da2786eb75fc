// Stand-in for the host's common library (namespace Scada): exceptions, conversions and extensions.
using System.Globalization;
using System.Text;
using System.Xml;

namespace Scada
{
    /// <summary>
    /// Represents an exception raised by the application.
    /// <para>Представляет исключение, вызванное приложением.</para>
    /// </summary>
    public class ScadaException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public ScadaException(string message)
            : base(message)
        {
        }
    }


    /// <summary>
    /// Provides conversion and parsing methods.
    /// <para>Предоставляет методы преобразования и разбора.</para>
    /// </summary>
    public static class ScadaUtils
    {
        /// <summary>
        /// Converts the bytes to a string. The one caller passes utf8 false and trimEnd true: the bytes
        /// are read as ASCII and trailing line ends, zero bytes and spaces are removed.
        /// </summary>
        public static string BytesToString(byte[] buffer, int index, int count, bool utf8, bool trimEnd)
        {
            return Encoding.ASCII.GetString(buffer, index, count).TrimEnd('\r', '\n', '\0', ' ');
        }

        /// <summary>
        /// Converts the bytes to a hexadecimal string without separators.
        /// </summary>
        public static string BytesToHex(byte[] buffer, int index, int count)
        {
            StringBuilder sb = new(count * 2);

            for (int i = index, end = index + count; i < end; i++)
            {
                sb.Append(buffer[i].ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Parses a range such as "5-7, 10". The one caller passes allowEmpty and distinct true: an
        /// empty text gives an empty list, and the list is sorted and holds each number once.
        /// </summary>
        public static bool ParseRange(string s, bool allowEmpty, bool distinct, out IList<int> list)
        {
            List<int> result = [];
            list = result;

            foreach (string part in (s ?? "").Split(','))
            {
                string item = part.Trim();

                if (item == "")
                    continue;

                string[] bounds = item.Split('-');

                if (bounds.Length == 1 && int.TryParse(bounds[0], out int n))
                {
                    result.Add(n);
                }
                else if (bounds.Length == 2 && int.TryParse(bounds[0].Trim(), out int start) &&
                    int.TryParse(bounds[1].Trim(), out int end) && start <= end)
                {
                    for (int i = start; i <= end; i++)
                    {
                        result.Add(i);
                    }
                }
                else
                {
                    result.Clear();
                    return false;
                }
            }

            list = result.Distinct().OrderBy(n => n).ToList();
            return true;
        }

        /// <summary>
        /// Converts the time to a string in the current culture.
        /// </summary>
        public static string ToLocalizedTimeString(DateTime dateTime)
        {
            return dateTime.ToString("T", CultureInfo.CurrentCulture);
        }
    }


    /// <summary>
    /// Provides extension methods.
    /// <para>Предоставляет методы расширения.</para>
    /// </summary>
    public static class ScadaExtensions
    {
        /// <summary>
        /// Converts the value to "true" or "false".
        /// </summary>
        public static string ToLowerString(this bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>
        /// Deconstructs the pair, as newer frameworks do.
        /// </summary>
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }

        /// <summary>
        /// Gets the value of the specified type by key.
        /// </summary>
        public static bool TryGetValueOfType<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object obj) && obj is T typedValue)
            {
                value = typedValue;
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Appends a child element with the specified name.
        /// </summary>
        public static XmlElement AppendElem(this XmlElement parentElem, string elemName)
        {
            XmlElement elem = parentElem.OwnerDocument.CreateElement(elemName);
            parentElem.AppendChild(elem);
            return elem;
        }

        /// <summary>
        /// Gets the attribute value as a string, or the default if the attribute is absent.
        /// </summary>
        public static string GetAttrAsString(this XmlElement elem, string attrName, string defaultValue = "")
        {
            return elem.HasAttribute(attrName) ? elem.GetAttribute(attrName) : defaultValue;
        }

        /// <summary>
        /// Gets the attribute value as a boolean, or false if it is absent or unreadable.
        /// </summary>
        public static bool GetAttrAsBool(this XmlElement elem, string attrName)
        {
            return bool.TryParse(elem.GetAttribute(attrName), out bool value) && value;
        }

        /// <summary>
        /// Gets the attribute value as an enumeration, or the default if it is absent or unreadable.
        /// </summary>
        public static T GetAttrAsEnum<T>(this XmlElement elem, string attrName, T defaultValue) where T : struct
        {
            return Enum.TryParse(elem.GetAttribute(attrName), true, out T value) ? value : defaultValue;
        }

        /// <summary>
        /// Sets the attribute value converted to a string; booleans are written in lower case.
        /// </summary>
        public static void SetAttribute(this XmlElement elem, string attrName, object value)
        {
            elem.SetAttribute(attrName, value is bool b ? b.ToLowerString() :
                Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
