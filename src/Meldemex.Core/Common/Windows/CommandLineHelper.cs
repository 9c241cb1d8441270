/*
 * Answers command-line questions about a string array: whether given flags appear, whether a
 * "name:value" argument is present and what follows its colon, and a parse of the whole array into
 * a name-to-value dictionary. The flag checks compare through the EqualsIgnoreCaseTrim and
 * StartsWithIgnoreCaseTrim string extensions. ParseArguments walks the array once, carrying a
 * pending name from a flag to the value that may follow it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Meldemex.Core.Common.Windows
{
    public static class CommandLineHelper
    {
        public static bool HasAllBoolArguments(string[] inputArgs, string[] desiredArgs)
        {
            // An empty desiredArgs yields true, since All over no items holds.
            return desiredArgs.All(desiredArg => inputArgs.Any(arg => arg.EqualsIgnoreCaseTrim(desiredArg)));
        }

        public static bool HasAnyBoolArguments(string[] inputArgs, string[] desiredArgs)
        {
            // An empty desiredArgs yields false, since Any over no items fails.
            return desiredArgs.Any(desiredArg => inputArgs.Any(arg => arg.EqualsIgnoreCaseTrim(desiredArg)));
        }

        /// <summary>
        /// A command line argument in form of startsWith: StartsWithString
        /// </summary>
        public static bool HasArgumentWithColonAndValue(string[] inputArgs, string desiredArg, out string value)
        {
            // The value stays empty unless the matched argument carries text after the colon; for
            // desiredArg "out", "out:a.txt" gives "a.txt", while "out" alone still returns true.
            value = string.Empty;
            foreach (string arg in inputArgs)
            {
                // The first argument that StartsWithIgnoreCaseTrim accepts ends the search, so
                // later arguments are never examined.
                if (arg.StartsWithIgnoreCaseTrim(desiredArg))
                {
                    var desiredArgWithColon = desiredArg + ":";
                    if (arg.StartsWithIgnoreCaseTrim(desiredArgWithColon) && arg.Length > desiredArgWithColon.Length)
                    {
                        value = arg.Substring(desiredArgWithColon.Length);
                    }
                    return true;
                }
            }
            return false;
        }

        public static bool HasBoolArgument(string[] inputArgs, string desiredArg)
        {
            return inputArgs.Any(arg => arg.EqualsIgnoreCaseTrim(desiredArg));
        }

        public static IDictionary<string, string> ParseArguments(string[] args)
        {
            var parameters = new Dictionary<string, string>();
            // Splits off a leading "-", "--" or "/", then at "=" or ":"; the limit of three pieces
            // turns "--out=C:\x" into "", "out", "C:\x", which keeps the drive colon inside the
            // value.
            var splitterRegex = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips one optional quote from each end, each side on its own, so 'abc' becomes abc.
            var remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Holds a flag name that is still waiting for its value, or null when none is waiting.
            string currentName = null;

            foreach (string arg in args)
            {
                string[] parts = splitterRegex.Split(arg, 3);
                // Without a leading "-", "--" or "/" the argument is a bare value, even when it
                // holds a colon, as a drive-letter path such as "C:\x" does.
                if (parts[0].Length > 0)
                {
                    parts = new[] { arg };
                }

                // The piece count picks the form: 1 is a bare value, 2 is a flag alone, and 3 is a
                // flag with an inline value; for "-v -o out.txt" the result is v=true and
                // o=out.txt.
                switch (parts.Length)
                {
                    // Found a value (for the last parameter 
                    // found
                    case 1:

                        if (currentName == null)
                        {
                            // A bare value with no pending flag is dropped.
                            continue;
                        }

                        // Keys keep their case under the default comparer, and the first value
                        // stored for a name wins, so later repeats are ignored.
                        if (!parameters.ContainsKey(currentName))
                        {
                            parts[0] = remover.Replace(parts[0], "$1");

                            parameters.Add(currentName, parts[0]);
                        }

                        currentName = null;
                        break;

                    // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (currentName != null)
                        {
                            if (!parameters.ContainsKey(currentName))
                            {
                                parameters.Add(currentName, "true");
                            }
                        }

                        // This name stays pending until a bare value or the next flag arrives.
                        currentName = parts[1];
                        break;

                    // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (currentName != null)
                        {
                            if (!parameters.ContainsKey(currentName))
                            {
                                parameters.Add(currentName, "true");
                            }
                        }

                        currentName = parts[1];

                        // Remove possible enclosing characters (",')
                        if (!parameters.ContainsKey(currentName))
                        {
                            parts[2] = remover.Replace(parts[2], "$1");

                            parameters.Add(currentName, parts[2]);
                        }
                        currentName = null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if (currentName != null)
            {
                // A flag at the end of the array with no value following it becomes "true".
                if (!parameters.ContainsKey(currentName))
                {
                    parameters.Add(currentName, "true");
                }
            }

            return parameters;
        }
    }
}
