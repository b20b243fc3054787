namespace Modulus
{
    /// <summary>
    /// Fixed names, paths and message texts of the program.
    /// </summary>
    public class AppConstants
    {
        // log4net configuration file, next to the exe
        public const string Log4NetConfigFileName = "log4net.config";

        // Settings folder: on Windows CE as is, on a PC under the common application data folder
        public const string ConfigPathCE = "\\Application Data\\Valvabex\\Modulus";
        public const string ConfigPathPC = "\\Valvabex\\Modulus";

        // Logs folder below the settings folder (or the exe folder on Windows CE), and the log4net
        // property that carries it into the log4net configuration file
        public const string LogsPath = "\\Logs\\";
        public const string LogsPathProp = "LogsPath";

        // Settings section and key of the chosen locale
        public const string LocaleSettingsNode = "Locale";
        public const string SelectedLocaleNode = "SelectedLocale";

        public const string LocaleNotSupportedHeader = "Locale not supported";
        public const string LocaleNotSupportedMsgPC = "The regional settings of this computer are not supported. The application will use English (United States).";
        public const string LocaleChangeDialogHeader = "Change Locale";
        public const string RestartWarningPC = " will be used after the application restarts. Exit the application now?";

        public const string OSMismatchErrorMsg = "The application locale differs from the regional settings of this computer. Set both to the same locale to export to Excel.";
        public const string LanguagePackErrorMsg = "The Microsoft Office language pack for the application locale is not installed.";
    }
}
