using Meldemex.Core.Common.Windows;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace ElevatedAppStarterX64
{
    /// <summary>
    /// Program is a  utility that is used to shell execute a process as administrator.
    /// </summary>
    /// <example>
    /// Eg: C:\Users\Username>C:\Users\Username\ElevatedAppStarter.exe "C:\Program Files (x86)\Microsoft Visual Studio 10.0\Common7\IDE\devenv.exe"
    /// or
    /// C:\Users\Username>C:\Users\Username\ElevatedAppStarter.exe "" "/Arguments:c:\MyDevilStuff\Samples.vsmdi /teststorage:c:\MyDevilStuff\Samples.testsettings /folder:.\MSTests /category:Automation /settings:c:\MyDevilStuff\Samples.testrunconfig"
    /// </example>
    internal class Program
    {
        #region Methods

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        /// <param name="args">The command line args.</param>
        /// <returns>Exit code of the executed process thru <paramref name="args"/>. Eg: MSI exit code.</returns>
        private static int Main(string[] args)
        {
            string version = typeof(Program).Assembly.GetName().Version.ToString();
            Console.WriteLine("Prisaza Elevated Application Starter version: " + version);

            // Logging happens before any argument is read, so even a bad command line leaves a
            // record of what was passed.
            Logger.LogMessage("ElevatedAppStarter start: args.Length: {0}, version: {1}", args.Length, version);
            Logger.LogMessage("Current folder: {0}", Environment.CurrentDirectory);

            foreach (string arg in args)
            {
                Logger.LogMessage("arg: {0}", arg);
            }

            string exePath = "";

            if (args.Length > 0)
            {
                // The first argument is always taken as the program path, so "/Arguments:..."
                // given alone becomes the path; an empty first argument ("") yields an empty path.
                exePath = args[0];
            }

            ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal;

            // Check to see if /Arguments is on command line and then separate out the value.
            bool argumentsResult = CommandLineHelper.HasArgumentWithColonAndValue(args, "/Arguments", out string arguments);

            // An unknown or empty style name is a failed start: it is logged and -1 is returned.
            if (CommandLineHelper.HasArgumentWithColonAndValue(args, "/ProcessWindowStyle", out string processWindowStyleString) &&
                !Enum.TryParse(processWindowStyleString, true, out processWindowStyle))
            {
                Logger.LogMessage("Unknown ProcessWindowStyle: {0}", processWindowStyleString);
                Console.WriteLine("Result: -1");
                return -1;
            }

            // When /Arguments is absent the out value is passed through unchanged to StartProcess,
            // which then sets no arguments if it is null or empty.
            Logger.LogMessage("arguments: {0}, result: {1}", arguments, argumentsResult);

            // This logs argumentsResult, the /Arguments lookup result, next to the path.
            Logger.LogMessage("exePath: {0}, result: {1}", exePath, argumentsResult);

            Console.WriteLine("Starting Process: " + exePath);
            Console.WriteLine("Please wait...");

            // Waiting is always requested, so the returned code is the started program's own exit
            // code, such as an MSI result, or -1 on failure.
            int exitCode = StartProcess(exePath, arguments, true, processWindowStyle);

            Console.WriteLine("Result: " + exitCode);

            return exitCode;
        }

        /// <summary>
        /// Shell executes the specified program path and then returns the exit code, if <paramref name="waitForExit" /> is true.
        /// </summary>
        /// <param name="programPath">The program path.</param>
        /// <param name="commandLineArguments">The command line arguments.</param>
        /// <param name="waitForExit">if set to <c>true</c> [wait for exit].</param>
        /// <param name="processWindowStyle">Type of the process window style.</param>
        /// <returns>Exit code of the executed process.</returns>
        private static int StartProcess(string programPath, string commandLineArguments, bool waitForExit, ProcessWindowStyle processWindowStyle)
        {
            try
            {
                Logger.LogMessage("StartProcess programPath= {0} commandLineArguments= {1}", programPath, commandLineArguments);

                // The result is only logged; the runas verb below asks for elevation whether or
                // not the user is an administrator.
                IsCurrentUserAdmin();

                // These names are run without an existence check because the shell finds them on
                // the search path; the comparison is case-insensitive, but a full path to one of
                // them still needs the file to exist.
                if (programPath.ToLower() != "msiexec.exe" &&  programPath.ToLower() != "xcopy" &&  programPath.ToLower() != "cmd.exe" &&
                    programPath.ToLower() != "netsh.exe")
                {
                    // Throw file not found exception.
                    if (!File.Exists(programPath))
                    {
                        throw new FileNotFoundException("File not found " + programPath, programPath);
                    }
                }

                ProcessStartInfo processStartInfo = new ProcessStartInfo(programPath)
                                                          {
                                                              WindowStyle = processWindowStyle,
                                                              UseShellExecute = true,
                                                              Verb = "runas"    // Run as adminstrator.
                                                          };

                if (!string.IsNullOrEmpty(commandLineArguments))
                {
                    processStartInfo.Arguments = commandLineArguments;
                }

                using Process process = new Process { StartInfo = processStartInfo };

                // With shell execute, Start can reuse an existing process and return false,
                // leaving nothing to wait on; reading ExitCode then throws and the catch returns
                // -1.
                process.Start();

                if (waitForExit)
                {
                    process.WaitForExit();
                    int exitCode = process.ExitCode;

                    Logger.LogMessage("ExitCode= {0}", exitCode);

                    return exitCode;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Exception in StartProcess, programPath= {0} commandLineArguments= {1}", programPath, commandLineArguments);
            }

            // -1 is reached on any exception and would also be returned if waitForExit were false,
            // so callers cannot tell that case from a failure.
            return -1;
        }

        /// <summary>
        /// Determines whether current user is administrator.
        /// </summary>
        /// <returns><c>true</c>, if current user is administrator, otherwise <c>false</c>.</returns>
        public static bool IsCurrentUserAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            bool isCurrentUserAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);

            Logger.LogMessage("Is current user admin: {0}", isCurrentUserAdmin);

            return isCurrentUserAdmin;
        }

        #endregion Methods
    } // End of class.
}
