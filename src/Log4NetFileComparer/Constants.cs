/*
 * Holds fixed log message fragments and logger names, grouped into lists for acquisition start,
 * acquisition end, user-entered and memory-helper entries.
 */
using System.Collections.Generic;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
    public class Constants
    {
        /// <summary>
        /// These lists are static, writable fields of mutable lists, so a change made anywhere is
        /// seen by every reader.
        /// </summary>
        public static IList<string> AcquisitionStartLogEntries = new List<string>()
        {
            "Turning xay on",
            "Setting receptor state to: Acquiring",
        };

        public static IList<string> AcquisitionEndLogEntries = new List<string>()
        {
            "Time to SaveStudy:",
            "Capture Complete",
            "Finished AutoWindowLevel",
        };

        public const string PrisazaUserEnteredLogComment = "Prisaza.UserEntered";
        public const string MeldemexUserEnteredLogComment = "Meldemex.Core.UserEntered";
        /// <summary>
        /// Each list pairs the two constants declared just above it, so the constants can be used
        /// alone or as a set.
        /// </summary>
        public static readonly List<string> UserEnteredLogComments = new List<string>
        {
            PrisazaUserEnteredLogComment,
            MeldemexUserEnteredLogComment
        };

        public const string PrisazaMemoryHelperLogComment = "Prisaza.AppCommon.MemoryHelper";
        public const string MeldemexMemoryHelperLogComment = "Meldemex.Core.AppCommon.MemoryHelper";
        public static readonly List<string> MemoryHelperLogComments = new List<string>
        {
            PrisazaMemoryHelperLogComment,
            MeldemexMemoryHelperLogComment
        };
    }
}
