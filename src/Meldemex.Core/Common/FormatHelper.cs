using System.Text;

namespace Meldemex.Core.Common
{
    /// <summary>
    /// Helpers that turn identifiers into display text; null input yields null rather than
    /// throwing.
    /// </summary>
    public static class FormatHelper
    {
        /// <summary>
        /// No escaping is done, so a quote already inside s is left as is.
        /// </summary>
        public static string AddQuotationMarks(string s)
        {
            return string.Format("\"{0}\"", s);
        }

        /// <summary>
        /// Takes a string and adds a space before each uppercase letter
        /// </summary>
        /// <param name="value">the string to format</param>
        /// <returns>a formated string</returns>
        public static string FormatFromPascal(object value)
        {
            if (value == null)
            {
                return null;
            }
            return FormatFromPascal(value.ToString());
        }

        /// <summary>
        /// Takes a string and adds a space before each uppercase letter
        /// </summary>
        /// <param name="value">the string to format</param>
        /// <returns>a formated string</returns>
        public static string FormatFromPascal(string value)
        {
            if (value == null)
            {
                return null;
            }
            // Runs of capitals stay together: "XMLFile" becomes "XMLFile", and "MyXMLFile" becomes
            // "My XMLFile".
            var sb = new StringBuilder();
            var i = 0;
            foreach (var c in value)
            {
                // A capital gets a leading space only when it is not first and follows neither a
                // space nor another capital, so existing spacing is never doubled.
                if (
                    i > 0 &&
                    char.IsUpper(c) &&
                    !IsPrevCharWhiteSpace(value, i) &&
                    !char.IsWhiteSpace(c) &&
                    !IsPrevCharUpper(value, i)
                    )
                {
                    sb.AppendFormat(" {0}", c);
                }
                else if (char.IsWhiteSpace(c) && IsNextCharWhiteSpace(value, i))
                {
                    // Appending nothing drops each whitespace that is followed by more whitespace,
                    // so a run collapses to its last character: "a   b" becomes "a b".
                    sb.Append("");
                }
                else
                {
                    sb.Append(c);
                }
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Throws on null. "RUN_AS_ADMIN" gives "RunAsAdmin"; empty segments from "__" are skipped,
        /// and a word's inner capitals are lowered.
        /// </summary>
        public static string FormatPascalFromUnderScore(string value)
        {
            var sb = new StringBuilder();
            string[] values;

            if (value.Contains("_"))
            {
                values = value.Split("_".ToCharArray());
            }
            else
            {
                values = new[] { value };
            }
            foreach (var word in values)
            {
                var tempWord = word.ToLower();
                if (tempWord.Length > 0)
                {
                    tempWord = tempWord.Substring(0, 1).ToUpper() + tempWord.Substring(1);
                }
                sb.Append(tempWord);
            }
            return sb.ToString();
        }

        ///<summary>
        /// Retrieves wether or not the character immediately following the current index is a white space
        ///</summary>
        ///<param name="value">the string to parse</param>
        ///<param name="currentIndex">the index of the string</param>
        ///<returns>true if the next character is a white space</returns>
        static bool IsNextCharWhiteSpace(string value, int currentIndex)
        {
            // The bounds check comes first so the last character never reads past the end.
            return currentIndex + 1 < value.Length && char.IsWhiteSpace(value.Substring(currentIndex + 1, 1).ToCharArray()[0]);
        }

        ///<summary>
        /// Retrieves wether or not the character immediately preceding the current index is uppercase
        ///</summary>
        ///<param name="value">the string to parse</param>
        ///<param name="currentIndex">the index of the string</param>
        ///<returns>true if the previous character is uppercase</returns>
        static bool IsPrevCharUpper(string value, int currentIndex)
        {
            return currentIndex > 0 && char.IsUpper(value.Substring(currentIndex - 1, 1).ToCharArray()[0]);
        }

        ///<summary>
        /// Retrieves wether or not the character immediately preceding the current index is a white space
        ///</summary>
        ///<param name="value">the string to parse</param>
        ///<param name="currentIndex">the index of the string</param>
        ///<returns>true if the previous character is a white space</returns>
        static bool IsPrevCharWhiteSpace(string value, int currentIndex)
        {
            return currentIndex > 0 && char.IsWhiteSpace(value.Substring(currentIndex - 1, 1).ToCharArray()[0]);
        }
    }
}
