/*
 * A console launcher that starts another program elevated and hands back its exit code. Main takes
 * the target path from the first argument, reads the /Arguments and /ProcessWindowStyle options
 * through CommandLineHelper, and passes them to StartProcess. StartProcess logs the caller's admin
 * status, checks the target, launches it through the shell with the runas verb and waits for it.
 * Any failure in launching is logged and becomes -1, which Main prints and returns like a real
 * exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Management;
using Meldemex.Core.Common.Windows;
using System.Linq;

namespace ElevatedAppStarter
{
    class Program
    {
        static int Main(string[] args)
        {
            string version = typeof(Program).Assembly.GetName().Version.ToString();
            Console.WriteLine(@"Prisaza Elevated Application Starter version: " + version);
            Logger.LogMessage(@"ElevatedAppStarter start: args.Length: {0}, version: {1}", args.Length, version);
            Logger.LogMessage(@"Current folder: {0}", Environment.CurrentDirectory);

            foreach (string arg in args)
            {
                Logger.LogMessage(@"arg: {0}", arg);
            }
            // With no arguments the path stays empty, which fails the existence check in
            // StartProcess and yields -1.
            string programPath = "";
            if (args.Length > 0)
            {
                programPath = args[0];
            }
            // Normal is kept when the /ProcessWindowStyle option is absent.
            ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal;

            bool foundCommandLineArguments = CommandLineHelper.HasArgumentWithColonAndValue(args, "/Arguments", out string commandLineArguments);
            // Parsing ignores case; an unknown or empty name is a failed start, logged and -1.
            if (CommandLineHelper.HasArgumentWithColonAndValue(args, "/ProcessWindowStyle", out string processWindowStyleString) &&
                !Enum.TryParse(processWindowStyleString, true, out processWindowStyle))
            {
                Logger.LogMessage(@"Unknown ProcessWindowStyle: {0}", processWindowStyleString);
                Console.WriteLine("Result: -1");
                return -1;
            }

            Logger.LogMessage(@"arguments: {0}, result: {1}", commandLineArguments, foundCommandLineArguments);

            Logger.LogMessage(@"exePath: {0}, result: {1}", programPath, foundCommandLineArguments);

            Console.WriteLine(@"Starting Process: " + programPath);
            Console.WriteLine(@"Please wait...");

            // Waiting is always requested, so the result is the child's exit code, or -1 if the
            // launch failed; a child that itself exits with -1 looks the same.
            int exitCode = StartProcess(programPath, commandLineArguments, true, processWindowStyle);
            Console.WriteLine("Result: " + exitCode.ToString());
            return exitCode;
        }

        static int StartProcess(string programPath, string commandLineArguments, bool waitForExit, ProcessWindowStyle processWindowStyle)
        {
            try
            {
                Logger.LogMessage(@"StartProcess programPath= {0} commandLineArguments= {1}", programPath, commandLineArguments);

                IsCurrentUserAdmin();

                // These four names, matched without regard to case, skip the file check because
                // the shell finds them on the search path. Any other path must exist as a file,
                // relative to the current folder if not absolute; for example, "notepad.exe" run
                // from another folder throws here.
                if (programPath.ToLower() != "msiexec.exe" && programPath.ToLower()!="xcopy" && programPath.ToLower() != "cmd.exe" && programPath.ToLower() != "netsh.exe" && !File.Exists(programPath))
                {
                    throw new FileNotFoundException(@"File not found " + programPath, programPath);
                }

                // The runas verb only takes effect with UseShellExecute set, and it raises the
                // elevation prompt; if the user declines, Start throws and the catch returns -1.
                ProcessStartInfo startInfo = new ProcessStartInfo(programPath)
                {
                    WindowStyle = processWindowStyle,
                    UseShellExecute = true,
                    Verb = "runas"
                };

                // A null or empty value leaves Arguments unset.
                if (!string.IsNullOrEmpty(commandLineArguments))
                {
                    startInfo.Arguments = commandLineArguments;
                }

                using Process p = new Process
                {
                    StartInfo = startInfo
                };

                p.Start();

                // Without waiting, a successful start still falls through to -1.
                if (waitForExit)
                {
                    p.WaitForExit();
                    // ExitCode is read only after WaitForExit, since reading it while the process
                    // runs throws.
                    int exitCode = p.ExitCode;
                    Logger.LogMessage(@"ExitCode= {0}", exitCode);
                    return exitCode;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, @"Exception in StartProcess, programPath= {0} commandLineArguments= {1}", programPath, commandLineArguments);
            }

            return -1;
        }

        /// <summary>
        /// Under UAC a non-elevated administrator's filtered token reports false here, so a false
        /// result is rechecked by group membership.
        /// </summary>
        public static bool IsCurrentUserAdmin()
        {
            bool isAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            Logger.LogMessage($"Is current user admin: {isAdmin}");
            if (!isAdmin)
            {
                Logger.LogMessage("Check again using IsAdministratorNoCache");
                try
                {
                    isAdmin = IsAdministratorNoCache(WindowsIdentity.GetCurrent().Name);
                }
                catch (Exception ex)
                {
                    // The check is only logged, so a failed directory lookup must not stop the
                    // launch.
                    Logger.LogError(ex, @"Exception in IsAdministratorNoCache");
                }
                Logger.LogMessage($"Is current user admin: {isAdmin}");
            }

            return isAdmin;
        }

        /// <summary>
        /// GetComputerDomain throws ActiveDirectoryObjectNotFoundException on a machine outside a
        /// domain, and an unreachable domain controller throws PrincipalServerDownException; both
        /// fall back to the local machine's accounts. Other exceptions reach the caller's catch.
        /// </summary>
        static bool IsAdministratorNoCache(string username)
        {
            PrincipalContext principalContext;
            try
            {
                Domain.GetComputerDomain();
                try
                {
                    principalContext = new PrincipalContext(ContextType.Domain);
                }
                catch (PrincipalServerDownException)
                {
                    principalContext = new PrincipalContext(ContextType.Machine);
                }
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                principalContext = new PrincipalContext(ContextType.Machine);
            }
            using (principalContext)
            using (UserPrincipal userPrincipal = UserPrincipal.FindByIdentity(principalContext, username))
            {
                // GetAuthorizationGroups includes nested security groups, so membership through
                // any group in one of the four administrator SIDs counts.
                if (userPrincipal != null)
                    return userPrincipal.GetAuthorizationGroups()
                        .Any(principal =>
                            principal.Sid.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid)
                            || principal.Sid.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid)
                            || principal.Sid.IsWellKnown(WellKnownSidType.AccountAdministratorSid)
                            || principal.Sid.IsWellKnown(WellKnownSidType.AccountEnterpriseAdminsSid));
            }
            // An account the context cannot find counts as not an administrator.
            return false;
        }
    }
}
