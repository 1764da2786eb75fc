// Stand-in for the host's configuration and language libraries (Scada.Config, Scada.Lang, Scada.Comm.Lang).
namespace Scada.Config
{
    /// <summary>
    /// Represents a list of options as key/value strings.
    /// <para>Представляет список опций в виде строк ключ/значение.</para>
    /// </summary>
    public class OptionList : Dictionary<string, string>
    {
        /// <summary>
        /// Gets the value as an integer, or the default if it is missing or unreadable.
        /// </summary>
        public int GetValueAsInt(string key, int defaultValue)
        {
            return TryGetValue(key, out string s) && int.TryParse(s, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the value as a boolean, or the default if it is missing or unreadable.
        /// </summary>
        public bool GetValueAsBool(string key, bool defaultValue)
        {
            return TryGetValue(key, out string s) && bool.TryParse(s, out bool value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the value as an enumeration, or the default if it is missing or unreadable.
        /// </summary>
        public T GetValueAsEnum<T>(string key, T defaultValue) where T : struct
        {
            return TryGetValue(key, out string s) && Enum.TryParse(s, true, out T value) &&
                Enum.IsDefined(typeof(T), value) ? value : defaultValue;
        }
    }
}

namespace Scada.Lang
{
    /// <summary>
    /// Represents the locale of the application.
    /// <para>Представляет локализацию приложения.</para>
    /// </summary>
    public static class Locale
    {
        /// <summary>
        /// Gets a value indicating whether the language of the host's UI culture is Russian.
        /// </summary>
        public static bool IsRussian => System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru";
    }

    /// <summary>
    /// The common phrases.
    /// <para>Общие фразы.</para>
    /// </summary>
    public static class CommonPhrases
    {
        public static string QuestionCaption => "Вопрос";
    }
}

namespace Scada.Comm.Lang
{
    /// <summary>
    /// The phrases of the communication service.
    /// <para>Фразы службы связи.</para>
    /// </summary>
    public static class CommPhrases
    {
        public static string SharedObject => "Общий объект";
        public static string ResponseOK => "OK";
        public static string SaveDeviceConfigConfirm => "Конфигурация устройства изменена. Сохранить изменения?";
    }
}
