/*
 * Writes timestamped lines to a per-run text file under the common application data folder and to
 * Trace. The static constructor fixes the folder and all file names once, creating the folder if
 * needed, so every call in a run appends to the same file.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ElevatedAppStarter
{
    internal static class Logger
    {
        private const string RelativeRootApplicationFolderPath = @"Prisaza\AppUpdater";
        static readonly string InternalLogFileFolder;
        public static string LogFilePath { get; }
        public static string InstallLogFilePath { get; }
        public static string TechSupportApiLogFilePath { get; }
        public static string UninstallLogFilePath { get; }
        public static string DotNetInstallLogFilePath { get; }
        /// <summary>
        /// Each name takes DateTime.Now separately at second resolution, so the names can differ by
        /// one second if the clock ticks between these lines, and two runs started in the same
        /// second share LogFilePath and append to one file.
        /// </summary>
        static Logger()
        {
            InternalLogFileFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), RelativeRootApplicationFolderPath);
            if (!Directory.Exists(InternalLogFileFolder))
                Directory.CreateDirectory(InternalLogFileFolder);

            LogFilePath = Path.Combine(InternalLogFileFolder, $"ElevatedAppStarter_{DateTime.Now:yyyyMMdd_HHmmss}.txt");

            // Only LogFilePath is written by this class; the other four paths are just computed
            // here.
            InstallLogFilePath = Path.Combine(InternalLogFileFolder, $"ElevatedAppStarter_{DateTime.Now:yyyyMMdd_HHmmss}_MsiInstall.txt");
            TechSupportApiLogFilePath = Path.Combine(InternalLogFileFolder, $"ElevatedAppStarter_{DateTime.Now:yyyyMMdd_HHmmss}_TechSupportInstall.txt");
            UninstallLogFilePath = Path.Combine(InternalLogFileFolder, $"ElevatedAppStarter_{DateTime.Now:yyyyMMdd_HHmmss}_MsiUninstall.txt");
            DotNetInstallLogFilePath = Path.Combine(InternalLogFileFolder, $"ElevatedAppStarter_{DateTime.Now:yyyyMMdd_HHmmss}_DotNetInstall.txt");

        }

        public static void LogError(Exception ex, string errorMessage)
        {
            // A null exception logs the message alone; otherwise ": " and the exception's
            // ToString, with type, message and stack trace, are appended.
            LogMessage(errorMessage + (ex == null ? string.Empty : @": " + ex));
        }

        public static void LogError(Exception ex, string errorMessage, params object[] args)
        {
            // The message is formatted with invariant culture before it reaches the plain
            // overload, so a placeholder without a matching argument throws FormatException here.
            LogError(ex, string.Format(CultureInfo.InvariantCulture, errorMessage, args));
        }

        public static void LogMessage(string statusMessage)
        {
            // The invariant culture renders the time as MM/dd/yyyy HH:mm:ss, and the trailing
            // newline keeps each append on its own line.
            string strLine = string.Format(
                      CultureInfo.InvariantCulture,
                      @"{0}: {1}{2}",
                      DateTime.Now,
                      statusMessage,
                      Environment.NewLine);

            Trace.WriteLine(strLine);
            // AppendAllText creates the file on first use; an I/O failure throws to the caller.
            File.AppendAllText(LogFilePath, strLine);
        }

        public static void LogMessage(string statusMessage, params object[] args)
        {
            LogMessage(string.Format(CultureInfo.InvariantCulture, statusMessage, args));
        }
    }
}
