/*
 * Accepts debug, info, warning and error calls by log name and discards every one: each method
 * body is empty and IsDebugEnabled always reports false, so nothing is written anywhere.
 */
using System;

namespace Meldemex.Core.Common
{
    public class DefaultLogger
    {
        public static void Debug(string logName, string message)
        {
        }

        /// <summary>
        /// The format and args are never combined, so a malformed format string raises no
        /// FormatException here.
        /// </summary>
        public static void DebugFormat(string logName, string format, params object[] args)
        {
        }

        /// <summary>
        /// Debug messages are discarded like all others, so callers can skip building them.
        /// </summary>
        public static bool IsDebugEnabled(string logName)
        {
            return false;
        }

        public static void Info(string logName, string message)
        {
        }

        public static void Error(string logName, string message)
        {
        }

        public static void Error(string logName, Exception ex, string message)
        {
        }

        public static void ErrorFormat(string logName, Exception exception, string format, params object[] args)
        {
        }

        public static void Warn(string logName, string message)
        {
        }
    }
}
