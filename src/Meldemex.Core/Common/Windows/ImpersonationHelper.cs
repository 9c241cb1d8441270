using System;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Meldemex.Core.Common.Logging;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Meldemex.Core.Common.Windows
{
    /// <summary>
    /// Impersonation Helper
    /// 
    /// For logging on, you'll need at least this local computer policy turned off:
    /// 
    /// Control Panel | Administrative Tools | Local Security Policy
    /// Select: Security Settings | Local Policies | User Rights Assignment
    /// Set the local security policy for:
    /// Deny log on locally.
    /// Deny logon as a service
    /// </summary>
    public class ImpersonationHelper
    {
        /// <summary>
        /// Logger category used for debug output in IsUserInAdminRole.
        /// </summary>
        private const string LogName = "Meldemex.Core.Common.Windows.ImpersonationHelper";

        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int SecurityImpersonation = 2;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

        [DllImport("userenv.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool LoadUserProfile(IntPtr hToken, ref ProfileInfo lpProfileInfo);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            ref IntPtr phToken);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool RevertToSelf();

        [DllImport("Userenv.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool UnloadUserProfile(IntPtr hToken, IntPtr lpProfileInfo);

        public static string CurrentWindowsUser
        {
            get { return WindowsIdentity.GetCurrent().Name; }
        }

        /// <summary>
        /// A method to create a local Active User 
        /// </summary>
        /// <param name="userName">username</param>
        /// <param name="password">password</param>
        /// <param name="homeDirectory">directory uploacted for user</param>
        public static void CreateLocalUser(string userName, string password, string homeDirectory)
        {
            // Every argument is required; an empty home directory would also leave /HOMEDIR
            // without a value.
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("username");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }

            if (string.IsNullOrEmpty(homeDirectory))
            {
                throw new ArgumentNullException("homedir");
            }

            // Created ahead of the account so /HOMEDIR names a folder that exists.
            if (!Directory.Exists(homeDirectory))
            {
                Directory.CreateDirectory(homeDirectory);
            }

            var proc = new Process
            {
                StartInfo =
                {
                    WorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System),
                    FileName = "net.exe",
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };

            // Each value passes through QuoteArgument, so spaces, quotes and backslashes reach
            // net.exe as single arguments. The user name is reused for /FULLNAME.
            var args = string.Format(CultureInfo.InvariantCulture, " user {0} {1} /ADD /ACTIVE:YES /EXPIRES:NEVER /FULLNAME:{0} /HOMEDIR:{2} /PASSWORDCHG:NO /PASSWORDREQ:YES", QuoteArgument(userName), QuoteArgument(password), QuoteArgument(homeDirectory));
            proc.StartInfo.Arguments = args;

            proc.Start();
            // Blocks until net.exe exits. A failed command, such as an existing user or a password
            // against policy, ends with a non-zero exit code and its reason on standard error.
            proc.WaitForExit();
            var exitCode = proc.ExitCode;
            var error = proc.StandardError.ReadToEnd();
            proc.Close();
            if (exitCode != 0)
            {
                throw new ImpersonationException(string.Format(CultureInfo.InvariantCulture, "net.exe user /ADD failed with exit code {0}: {1}", exitCode, error));
            }
        }

        /// <summary>
        /// A method to delete a local user and its home directory
        /// </summary>
        /// <param name="username">username to delete</param>
        public static void DeleteLocalUser(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException("username");
            }

            // The home directory that CreateLocalUser gave the account is read before the account
            // is gone.
            string homeDirectory;
            using (var context = new PrincipalContext(ContextType.Machine))
            using (var user = UserPrincipal.FindByIdentity(context, username))
            {
                homeDirectory = user?.HomeDirectory;
            }

            // Same net.exe setup as CreateLocalUser, but the exit code is not checked here.
            var proc = new Process
            {
                StartInfo =
                {
                    WorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System),
                    FileName = "net.exe",
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Arguments = string.Format(CultureInfo.InvariantCulture, "user {0} /DELETE", QuoteArgument(username))
                }
            };

            proc.Start();
            proc.WaitForExit();
            proc.Close();

            // clean up the user's directory
// ReSharper disable once StringLiteralTypo
            IOHelper.DeleteDirectoryWithNoExceptionsThrown(@"C:\DOCUMENTS AND SETTINGS\" + username, true);
            if (!string.IsNullOrEmpty(homeDirectory))
            {
                IOHelper.DeleteDirectoryWithNoExceptionsThrown(homeDirectory, true);
            }
        }

        /// <summary>
        /// The end impersonation
        /// </summary>
        /// <param name="profileInfo">The impersonated user's profile</param>
        /// <param name="token">The token from the impersonated user</param>
        /// <param name="tokenDuplicate">The duplicated token of the impersonated user</param>
        public static void EndImpersonation(ProfileInfo profileInfo, IntPtr token, IntPtr tokenDuplicate)
        {
            // Each cleanup step is guarded separately so one failing cannot keep the later ones
            // from running.
            if (token != IntPtr.Zero)
            {
                try
                {
                    CloseHandle(token);
                }
                catch
                {
                }
            }

            if (profileInfo.hProfile != IntPtr.Zero)
            {
                try
                {
                    // The profile is unloaded with the duplicate token, so that token is closed
                    // only below.
                    UnloadUserProfile(tokenDuplicate, profileInfo.hProfile);
                }
                catch
                {
                }
            }

            if (tokenDuplicate != IntPtr.Zero)
            {
                try
                {
                    CloseHandle(tokenDuplicate);
                }
                catch
                {
                }
            }

            // Runs on every call, including the cleanup after a failed StartImpersonation.
            RevertToSelf();
        }

        /// <summary>
        /// Impersonates a user using the local machine as the domain
        /// </summary>
        /// <param name="userName">The username to impersonate.</param>
        /// <param name="password">The password of the impersonated user.</param>
        /// <returns>A impersonation context object.  This object contains a .Undo() method that reverts back to the original user.</returns>
        public static WindowsImpersonationContext ImpersonateUser(string userName, string password)
        {
            return ImpersonateUser(userName, password, null);
        }

        /// <summary>
        /// Impersonates a user using the specified domain
        /// </summary>
        /// <param name="userName">The username to impersonate.</param>
        /// <param name="password">The password of the impersonated user.</param>
        /// <param name="domainName">The domain name.  If null or empty, uses the local machine as the domain.</param>
        /// <returns>A impersonation context object.  This object contains a .Undo() method that reverts back to the original user.</returns>
        public static WindowsImpersonationContext ImpersonateUser(string userName, string password, string domainName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }

            IntPtr tokenHandle = IntPtr.Zero;
            IntPtr dupeTokenHandle = IntPtr.Zero;

            // A null or empty domain means a local account on this machine.
            if (string.IsNullOrEmpty(domainName))
            {
                domainName = Environment.MachineName;
            }

            try
            {
                if (!NativeMethods.LogonUser(userName, domainName, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref tokenHandle))
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new ImpersonationException("LogonUser() failed with error code: " + error);
                }

                if (!NativeMethods.DuplicateToken(tokenHandle, SecurityImpersonation, ref dupeTokenHandle))
                {
                    int error = Marshal.GetLastWin32Error();
                    // Zeroed once closed, so the finally block below does not close it again.
                    NativeMethods.CloseHandle(tokenHandle);
                    tokenHandle = IntPtr.Zero;
                    throw new ImpersonationException("DuplicateToken() failed with error code: " + error);
                }

                // The returned context must be undone by the caller to go back to the original
                // identity.
                WindowsIdentity newId = new WindowsIdentity(dupeTokenHandle);
                return newId.Impersonate();
            }
            catch (ImpersonationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ImpersonationException("Exception impersonating user " + userName, ex);
            }
            finally
            {

                // The handles are closed whether or not impersonation succeeded, after the
                // identity has been built.
                if (tokenHandle != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(tokenHandle);
                }
                if (dupeTokenHandle != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(dupeTokenHandle);
                }
            }
        }

        /// <summary>
        /// Checks to see if the given user is in the admin role
        /// </summary>
        /// <param name="domainName">The domain in which to check the user</param>
        /// <param name="userName">The username of the user</param>
        /// <param name="password">The password of the user</param>
        /// <returns>True if the user is in the admin role, false otherwise (or if user could not be logged in/impersonated).</returns>
        public static bool IsUserInAdminRole(string domainName, string userName, string password)
        {
            IntPtr tokenHandle = IntPtr.Zero;

            try
            {
                if (!NativeMethods.LogonUser(userName, domainName, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref tokenHandle))
                {
                    int error = Marshal.GetLastWin32Error();
                    DefaultLogger.Debug(LogName, "LogonUser() failed with error code: " + error);
                    // A failed logon reports false rather than throwing, as the summary states.
                    return false;
                }

                using (WindowsIdentity identity = new WindowsIdentity(tokenHandle))
                {
                    WindowsPrincipal principal = new WindowsPrincipal(identity);
                    return principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            finally
            {
                // Runs even when the logon failed and the handle is still zero.
                NativeMethods.CloseHandle(tokenHandle);
            }
        }

        /// <summary>
        /// The set user value
        /// </summary>
        /// <param name="profileInfo">The impersonated user's profile</param>
        /// <param name="subKey">The sub key to modify</param>
        /// <param name="keyName">The name of the key</param>
        /// <param name="keyValue">The value of the key</param>
        /// <param name="registryValueKind">The registry value kind</param>
        public static void SetUserValue(ProfileInfo profileInfo, string subKey, string keyName, string keyValue, RegistryValueKind registryValueKind)
        {
            // ownsHandle is false, so disposing does not close the profile's HKCU handle;
            // EndImpersonation unloads it.
            using (SafeRegistryHandle userProfileHandle = new SafeRegistryHandle(profileInfo.hProfile, false))
            {
                using(RegistryKey hkcuKey = RegistryKey.FromHandle(userProfileHandle))
                {
                    // Opened writable; a missing subkey ends in ArgumentException rather than
                    // being created.
                    RegistryKey userValue = hkcuKey.OpenSubKey(subKey, true);

                    if (userValue == null)
                    {
                        throw new ArgumentException("Cannot open subkey: " + subKey);
                    }

                    userValue.SetValue(keyName, keyValue, registryValueKind);
                    userValue.Close();
                }
            }
        }

        /// <summary>
        /// <para>Start impersonation</para>
        /// <para>Calls the LogonUser function that uses the provided username, domain, and password information to attempt to sign a user on</para>
        /// </summary>
        /// <param name="userName">The username of the user that we need to impersonate</param>
        /// <param name="password">The secure string password of the user that we need to impersonate</param>
        /// <param name="domain">The domain of the user that we need to impersonate</param>
        /// <returns>Returns a tuple of the profileInfo, impersonated user's token and the token with the impersonated user's access tokens</returns>
        public static Tuple<ProfileInfo, IntPtr, IntPtr> StartImpersonation(string userName, string password, string domain)
        {
            // Initialize the token and profile info
            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;
#pragma warning disable IDE0059 // Unnecessary assignment of a value
            // Given a value up front because the finally block passes it to EndImpersonation even
            // when logon fails early.
            var profileInfo = new ProfileInfo();
#pragma warning restore IDE0059 // Unnecessary assignment of a value

            // Stays false on every early return or exception, so the finally block releases
            // whatever was acquired.
            var started = false;
            try
            {
                // Sign a user on using the provided username, domain, and password
                if (!RevertToSelf() || !LogonUser(userName, domain ?? string.Empty, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref token))
                {
                    return null;
                }

                // Creates a new access token that duplicates one already in place
                if (DuplicateToken(token, SecurityImpersonation, ref tokenDuplicate) == 0)
                {
                    ThrowWin32Exception("DuplicateToken() failed.");
                    return null;
                }

                // Initialize the ProfileInfo
                profileInfo.dwSize = Marshal.SizeOf(profileInfo);
                profileInfo.lpUserName = userName;
                // dwFlags 1 is passed as an unexplained constant; keep it as is.
                profileInfo.dwFlags = 1;

                // Loads user profile and changes the physical image of a subkey's sub-subkeys and values 
                if (!LoadUserProfile(tokenDuplicate, ref profileInfo))
                {
                    ThrowWin32Exception("LoadUserProfile() failed.");
                    return null;
                }

                // A successful call can still return no registry handle, and SetUserValue needs
                // that handle.
                if (profileInfo.hProfile == IntPtr.Zero)
                {
                    ThrowWin32Exception("LoadUserProfile() failed - HKCU handle was not loaded.");
                    return null;
                }

                started = true;
                // The caller owns both tokens and the loaded profile and must release them with
                // EndImpersonation.
                return new Tuple<ProfileInfo, IntPtr, IntPtr>(profileInfo, token, tokenDuplicate);

            }
            finally
            {
                if (started == false)
                {
                    EndImpersonation(profileInfo, token, tokenDuplicate);
                }
            }
        }


        /// <summary>
        /// The last Win32 error has to be read before any other call can overwrite it.
        /// </summary>
        private static void ThrowWin32Exception(string message)
        {
            var error = Marshal.GetLastWin32Error();
            Trace.WriteLine($"{message} Error code: {error}");
            throw new Win32Exception(error, message);
        }

        /// <summary>
        /// Quotes one argument for the usual command-line parsing rules. Backslashes are doubled
        /// only when followed by a quote or the closing quote. Example: a"b becomes "a\"b", and
        /// C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var sb = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }

                sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(ch);
            }

            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
