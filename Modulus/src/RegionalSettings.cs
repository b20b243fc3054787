using System.Collections.Generic;
using System.Globalization;

namespace Modulus
{
    /// <summary>
    /// The locales the program supports, and the number and date formats of the one in use.
    /// </summary>
    public class RegionalSettings
    {
        private const int defaultLocaleLCID = 1033;

        private static Dictionary<int, string> appLocales = CreateLocales();
        private static int currentLocaleLCID = defaultLocaleLCID;
        private static bool isOSAndAppLocaleSame = true;
        private static string decimalSeperator = ".";
        private static string recordSeparator = ",";
        private static string dateTimeFormat = "M/d/yyyy h:mm:ss AM/PM";

        private static Dictionary<int, string> CreateLocales()
        {
            Dictionary<int, string> locales = new Dictionary<int, string>();
            locales.Add(1033, "English");
            locales.Add(1031, "Deutsch");
            locales.Add(3082, "Español");
            locales.Add(1036, "Français");
            locales.Add(1040, "Italiano");
            return locales;
        }

        /// <summary>
        /// Supported locales: LCID and the name shown in the locale list.
        /// </summary>
        public static Dictionary<int, string> AppLocales
        {
            get { return appLocales; }
        }

        public static int GetApplicationDefaultLocaleLCID
        {
            get { return defaultLocaleLCID; }
        }

        /// <summary>
        /// The locale the program runs in, as set by SetLoacleVariables.
        /// </summary>
        public static int ApplicationCurrentLocaleLCID
        {
            get { return currentLocaleLCID; }
        }

        public static bool IsOSAndAppLocaleSame
        {
            get { return isOSAndAppLocaleSame; }
            set { isOSAndAppLocaleSame = value; }
        }

        public static string DecimalSeperator
        {
            get { return decimalSeperator; }
        }

        /// <summary>
        /// Separates the items of a list in text, as the locale's list separator does.
        /// </summary>
        public static string RecordSeparator
        {
            get { return recordSeparator; }
        }

        /// <summary>
        /// Date and time format of the locale for report cells.
        /// </summary>
        public static string DateTimeFormat
        {
            get { return dateTimeFormat; }
        }

        /// <summary>
        /// Spanish in both sort orders (3082 and 1034) counts as supported.
        /// </summary>
        public static bool IsLocaleSupported(int lcid)
        {
            return appLocales.ContainsKey(lcid == 1034 ? 3082 : lcid);
        }

        /// <summary>
        /// The LCID of a name in the locale list, or the default locale for an unknown name.
        /// </summary>
        public static int GetKey(string localeName)
        {
            foreach (KeyValuePair<int, string> locale in appLocales)
            {
                if (locale.Value == localeName)
                    return locale.Key;
            }
            return defaultLocaleLCID;
        }

        /// <summary>
        /// Takes the separators and formats of the locale the program now runs in.
        /// </summary>
        public static void SetLoacleVariables(int lcid)
        {
            CultureInfo culture = new CultureInfo(lcid);
            currentLocaleLCID = lcid;
            decimalSeperator = culture.NumberFormat.NumberDecimalSeparator;
            recordSeparator = culture.TextInfo.ListSeparator;
            dateTimeFormat = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.LongTimePattern.Replace("tt", "AM/PM");
        }
    }
}
