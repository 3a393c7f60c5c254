// Part of the host stand-in: the host settings take their starting values from the running
// program's appSettings.
using System.Configuration;
using System.Globalization;

namespace Velneto.RISr2
{
    internal static class HostSettings
    {
        public static string Text(string key, string fallback)
        {
            return ConfigurationManager.AppSettings[key] ?? fallback;
        }

        public static decimal? Number(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
