/*
 * Declares the Win32 entry points for logging on a user and for duplicating and closing the
 * resulting token handles. It also holds the PROFILEINFO layout for profile loading and the
 * exception raised when impersonation fails. The struct's fields keep the native order so that
 * sequential marshalling matches the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Meldemex.Core.Common.Windows
{
    /// <summary>
    /// The Win32 PROFILEINFO structure that LoadUserProfile fills in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ProfileInfo
    {
        /// <summary>
        /// Must hold the marshalled size of the struct before it is passed to the native call.
        /// </summary>
        public int dwSize;
        public int dwFlags;
        public string lpUserName;
        public string lpProfilePath;
        public string lpDefaultPath;
        public string lpServerName;
        public string lpPolicyPath;
        public IntPtr hProfile;
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// SetLastError keeps the Win32 error of a failed call readable through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool DuplicateToken(IntPtr existingTokenHandle, int impersonationLevel, ref IntPtr duplicateTokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);
    }

    public class ImpersonationException : Exception
    {
        public ImpersonationException(string message)
            : base(message)
        {
        }

        public ImpersonationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
