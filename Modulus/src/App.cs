/*
 * Runs the program's start-up and shutdown. Main allows a single instance by holding a named mutex
 * and a file lock. It then resolves the config and log paths for the platform, configures log4net
 * and picks a locale: the saved setting first, then the OS culture, then the application default.
 * A splash form runs on its own thread and message loop while the instrument and the UI
 * initialize. After the main form's loop ends, Main saves the settings, shuts logging down and
 * releases any Excel COM object left in the static app field.
 */
namespace Modulus
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using log4net;
    using log4net.Config;
    using Modulus96.Instrument;
    using Modulus96.LLC.Client;
    using UIControls;
    using Excel = Microsoft.Office.Interop.Excel;

    public class App
    {
        /// <summary>
        /// Passed to SplashForm as its update interval.
        /// </summary>
        private const int kSplashUpdateInterval_ms = 1000;
        private const int kMinAmountOfSplashTime_ms = 100;

        /// <summary>
        /// Public so other code can hold an Excel instance here; QuitExcelApp releases it when Main
        /// ends.
        /// </summary>
        public static Excel.Application app;
        private static SplashForm splash;
        /// <summary>
        /// Kept in a static field so the owned mutex stays referenced for the whole run.
        /// </summary>
        private static Mutex applicationMutex;

        /// <summary>
        /// Runs on the splash thread started in Main; Application.Run blocks that thread in the
        /// splash form's message loop until the form closes.
        /// </summary>
        public static void StartSplash()
        {
            splash = new SplashForm(kSplashUpdateInterval_ms);
            System.Windows.Forms.Application.Run(splash);
        }

        /// <summary>
        /// Called from the main thread, so BeginInvoke posts KillMe to the thread that created the
        /// form. Clearing the field makes a second call, such as the one in Main's catch block, do
        /// nothing.
        /// </summary>
        public static void CloseSplash()
        {
            if (splash == null)
                return;

            splash.BeginInvoke(new EventHandler(splash.KillMe));
            splash = null;
        }

        /// <summary>
        /// WinForms and the Excel COM interop need a single-threaded apartment on this thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Thread.CurrentThread.Name = "Modulus Main";

            // Only one instance of the application may run
            bool createdNew = false;
            string appName = Assembly.GetExecutingAssembly().GetName().Name;
            // Because initiallyOwned is true, createdNew is false when another process already
            // holds a mutex with this name.
            applicationMutex = new Mutex(true, appName, out createdNew);
            // Under mono a named mutex does not reach other processes; a lock on a file does.
            createdNew = createdNew && LockInstance(appName);
            // The && short-circuits, so the file lock is tried only when the mutex was newly
            // created; both must succeed.
            if (!createdNew)
            {
                MessageBox.Show(appName + " is already running", "Startup Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            MouseCursor.Hide();

            // CodeBase is a URI, so it is converted to a local path to find the folder holding the
            // executable and the log4net config file.
            Uri codeBase = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string appDir = Path.GetDirectoryName(codeBase.LocalPath);
            string logConfigFile = Path.Combine(appDir, AppConstants.Log4NetConfigFileName);

            string configPath = string.Empty;
            // On Windows CE the config path is a fixed constant and logs go under the application
            // folder; elsewhere both go under the common application data folder.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                configPath = AppConstants.ConfigPathCE;
                GlobalContext.Properties[AppConstants.LogsPathProp] = appDir + AppConstants.LogsPath;
            }
            else
            {
                configPath = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)) + AppConstants.ConfigPathPC;
                GlobalContext.Properties[AppConstants.LogsPathProp] = configPath + AppConstants.LogsPath;
            }
            ConfigSettings.ConfigPath = configPath;

            // Runs after LogsPathProp is set in GlobalContext, so the log configuration can use
            // that property.
            XmlConfigurator.Configure(new FileInfo(logConfigFile));
            ILog log = LogManager.GetLogger(typeof(App));

            try
            {
                if (log.IsInfoEnabled)
                    log.Info(string.Format("Started: {0}", "3.1.3 (Rev 11073)"));

                int localeId = RegionalSettings.GetApplicationDefaultLocaleLCID;
                bool savedLocaleSupported = false;
                ConfigSettings.Application.Load();
                try
                {
                    // A missing setting returns "", so int.Parse throws and the empty catch leaves
                    // savedLocaleSupported false, which sends control to the OS culture below.
                    localeId = int.Parse((string)ConfigSettings.Application.GetValue(AppConstants.LocaleSettingsNode, AppConstants.SelectedLocaleNode, ""));
                    savedLocaleSupported = RegionalSettings.IsLocaleSupported(localeId);
                }
                catch
                {
                }

                bool osLocaleSupported = false;
                if (!savedLocaleSupported)
                {
                    localeId = CultureInfo.CurrentCulture.LCID;
                    osLocaleSupported = RegionalSettings.IsLocaleSupported(localeId);
                }

                // Reached only when neither the saved nor the OS locale is supported; the
                // application default is used and the user is warned.
                if (!savedLocaleSupported && !osLocaleSupported)
                {
                    localeId = RegionalSettings.GetApplicationDefaultLocaleLCID;
                    MessageBox.Show(AppConstants.LocaleNotSupportedMsgPC, AppConstants.LocaleNotSupportedHeader, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }

                // Both Spanish sort orders (3082 and 1034) count as the same locale
                int osLocaleId = Thread.CurrentThread.CurrentCulture.LCID;
                bool appIsSpanish = (localeId == 3082 || localeId == 1034);
                bool osIsSpanish = (osLocaleId == 1034 || osLocaleId == 3082);
                // Example: a saved 1034 and an OS culture of 3082 count as the same locale here,
                // and then 1034 is turned into 3082 below.
                RegionalSettings.IsOSAndAppLocaleSame = (osLocaleId == localeId) || (appIsSpanish && osIsSpanish);

                if (localeId == 1034)
                    localeId = 3082;

                Thread.CurrentThread.CurrentCulture = new CultureInfo(localeId);
                RegionalSettings.SetLoacleVariables(localeId);

                // The locale is written back whenever the saved one was missing, unreadable or
                // unsupported, so the next start reads a supported value.
                if (!savedLocaleSupported)
                {
                    ConfigSettings.Application.SetValue(AppConstants.LocaleSettingsNode, AppConstants.SelectedLocaleNode, localeId);
                    ConfigSettings.Application.Save();
                }

                // The splash starts before the slow instrument and UI initialization and is closed
                // once the start form exists.
                Thread splashThread = new Thread(new ThreadStart(StartSplash));
                splashThread.Start();

                Instrument.Initialize();
                UIManager uiManager = UIManager.Instance();
                uiManager.Initialize();
                Instrument.StartForm = uiManager.StartForm;

                CloseSplash();

                Instrument.CheckCalibration();

                // The default is 120 minutes, which gives a two-hour inactivity span.
                int sleepMinutes = (int)ConfigSettings.Application.GetValue("UserInterface", "sleepIntervalMinutes", 120);
                Sleep.InactiveSpan = new TimeSpan(0, sleepMinutes, 0);
                Sleep.StartTimer();

                // Blocks until the start form closes; the settings are then saved with Save(true).
                System.Windows.Forms.Application.Run(uiManager.StartForm);

                ConfigSettings.Application.Save(true);
            }
            catch (Exception ex)
            {
                // A failure before the normal CloseSplash call would leave the splash open, so it
                // is closed here before the error box is shown.
                log.Fatal("Fatal Exception: " + ex.StackTrace.ToString(), ex);
                CloseSplash();
                MessageBox.Show(ex.ToString(), "Software Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }

            // Reached on both the normal and the failed path.
            LogManager.Shutdown();
            QuitExcelApp();
        }

        /// <summary>
        /// Stays open for the life of the process, because closing the stream would drop the lock.
        /// </summary>
        private static FileStream instanceLock;

        /// <summary>
        /// Locks a file named after the program for as long as the process runs; false when
        /// another process holds it.
        /// </summary>
        private static bool LockInstance(string appName)
        {
            // FileShare.ReadWrite lets a second process open the file, so its Lock call is what
            // fails. Lock(0, 1) locks the first byte and throws IOException while another process
            // holds it.
            instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), appName + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                instanceLock.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// ReleaseComObject returns the remaining reference count, so each loop repeats until the
        /// wrapper holds no references. Workbooks are released before the application. Errors are
        /// ignored so that shutdown continues.
        /// </summary>
        private static void QuitExcelApp()
        {
            if (app == null)
                return;

            foreach (Excel.Workbook workbook in app.Workbooks)
            {
                if (workbook == null)
                    continue;
                try
                {
                    while (Marshal.ReleaseComObject(workbook) > 0)
                    {
                    }
                }
                catch
                {
                }
            }
            GC();

            try
            {
                while (Marshal.ReleaseComObject(app) > 0)
                {
                }
            }
            catch
            {
            }
            finally
            {
                app = null;
            }
            GC();
        }

        /// <summary>
        /// Two collect-and-wait passes: the first runs the finalizers of released wrappers, and the
        /// second collects what those finalizers freed.
        /// </summary>
        public static void GC()
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
    }
}
