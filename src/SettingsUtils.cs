using System.Collections.Specialized;

namespace Renraro.Lib.Utils
{
    /// <summary>
    /// Reads typed values from app settings.
    /// </summary>
    public static class SettingsUtils
    {
        /// <summary>
        /// Gets the setting as an integer, or the default when it is absent or not an integer.
        /// </summary>
        public static int GetIntegerSettingOrDefault(NameValueCollection settings, string key, int defaultValue)
        {
            return int.TryParse(settings?[key], out int value) ? value : defaultValue;
        }
    }
}
