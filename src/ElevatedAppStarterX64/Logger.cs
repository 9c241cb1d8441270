using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ElevatedAppStarterX64
{
    /// <summary>
    /// Logger manages logging messages and errors, typically, to a text file (Log.txt).
    /// </summary>
    internal static class Logger
    {
        #region Fields

        /// <summary>
        /// The folder sits under the all-users CommonApplicationData folder, so every account
        /// running this helper, elevated or not, writes to the same place.
        /// </summary>
        private const string RelativeRootApplicationFolderPath = @"Prisaza\AppUpdater"; 
        private static readonly string InternalLogFileFolder;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="Logger" /> class.
        /// </summary>
        static Logger()
        {
            // Create log folder.
            string commonApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            InternalLogFileFolder = Path.Combine(commonApplicationDataFolder, RelativeRootApplicationFolderPath);

            // CreateDirectory also succeeds when the folder exists, so this check only skips a
            // call; a failure here throws from the static constructor and leaves Logger unusable
            // for the rest of the process.
            if (!Directory.Exists(InternalLogFileFolder))
            {
                Directory.CreateDirectory(InternalLogFileFolder);
            }

            // Each file name takes its own DateTime.Now, so if the clock crosses a second between
            // these lines the names can differ in their timestamp part, e.g. 20240101_120000
            // versus 20240101_120001.
            LogFilePath = Path.Combine(InternalLogFileFolder, "ElevatedAppStarterX64_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt");

            // Only LogFilePath is written by this class; the other paths are just computed here,
            // and no file is created for them.
            InstallLogFilePath = Path.Combine(InternalLogFileFolder, "ElevatedAppStarterX64_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_MsiInstall.txt");
            TechSupportApiLogFilePath = Path.Combine(InternalLogFileFolder, "ElevatedAppStarterX64_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_TechSupportInstall.txt");
            UninstallLogFilePath = Path.Combine(InternalLogFileFolder, "ElevatedAppStarterX64_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_MsiUninstall.txt");
            DotNetInstallLogFilePath = Path.Combine(InternalLogFileFolder, "ElevatedAppStarterX64_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_DotNetInstall.txt");
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the log file path.
        /// </summary>
        public static string LogFilePath { get; }

        /// <summary>
        /// Gets the install MSI log file path.
        /// </summary>
        public static string InstallLogFilePath { get; }

        /// <summary>
        /// Gets the TechSupport install log file path.
        /// </summary>
        public static string TechSupportApiLogFilePath { get; }

        /// <summary>
        /// Gets the uninstall MSI log file path.
        /// </summary>
        public static string UninstallLogFilePath { get; }

        /// <summary>
        /// Gets the dot net install log file path.
        /// </summary>
        public static string DotNetInstallLogFilePath { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Logs the specified error message and exception to a text file and also outputs to the Debug window.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="errorMessage">The error message.</param>
        public static void LogError(Exception ex, string errorMessage)
        {
            // Appending the exception with "+" uses its ToString, so the type, message and stack
            // trace all go into the log; a null exception logs the message alone.
            LogMessage(errorMessage + (ex == null ? string.Empty : ": " + ex));
        }

        /// <summary>
        /// Logs the specified error message and exception to a text file and also outputs to the Debug window.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="args">The error message format arguments.</param>
        public static void LogError(Exception ex, string errorMessage, params object[] args)
        {
            // Add message before error.
            LogError(ex, string.Format(CultureInfo.InvariantCulture, errorMessage, args));
        }

        /// <summary>
        /// Logs the specified message to a text file and also outputs to the Debug window.
        /// </summary>
        /// <param name="statusMessage">The status message.</param>
        public static void LogMessage(string statusMessage)
        {
            // Status.
            string statusString = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}: {1}{2}",
                    DateTime.Now,
                    statusMessage,
                    Environment.NewLine);

            // Status to Visual Studio output window.
            Trace.WriteLine(statusString);

            // Append to log file.
            // Every call opens, appends and closes the file, and nothing catches IO errors, so a
            // locked or unwritable log file throws to the caller.
            File.AppendAllText(LogFilePath, statusString);
        }

        /// <summary>
        /// Logs the specified message to a text file and also outputs to the Debug window.
        /// </summary>
        /// <param name="statusMessage">The status message.</param>
        /// <param name="args">The status message format arguments.</param>
        public static void LogMessage(string statusMessage, params object[] args)
        {
            // The message is used as a format string, so a literal brace in it without arguments
            // to match makes string.Format throw FormatException.
            LogMessage(
                string.Format(
                    CultureInfo.InvariantCulture,
                    statusMessage,
                    args));
        }

        #endregion Methods
    }
}
