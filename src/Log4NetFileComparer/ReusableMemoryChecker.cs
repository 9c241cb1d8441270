using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Meldemex.Core.Common.Logging.Log4Net;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
    /// <summary>
    /// Replays MemoryHelper's pool entries of a log to find byte arrays that the pool handed out
    /// without holding them.
    /// </summary>
    public class ReusableMemoryChecker
    {
        private static readonly Regex AddingToMemoryPoolRegex =
            new Regex(@"^Adding to memory pool byte array of size (\d+), pointer addr: (\w+)");

        private static readonly Regex UsingMemoryPoolRegex =
            new Regex(@"^Using memory pool for byte array of size: (\d+), pointer addr: (\w+)");

        /// <summary>
        /// One line for each array handed out from the pool that was not added to it since it was
        /// last handed out; an empty string when there is none.
        /// </summary>
        public string CheckMemoryFor(IList<LogEvent> logEvents)
        {
            var addressesInPool = new HashSet<string>();
            var errors = new StringBuilder();
            foreach (var logEvent in logEvents.Where(x => Constants.MemoryHelperLogComments.Contains(x.Logger)))
            {
                var message = logEvent.Message ?? string.Empty;
                var added = AddingToMemoryPoolRegex.Match(message);
                if (added.Success)
                {
                    addressesInPool.Add(added.Groups[2].Value);
                    continue;
                }

                var used = UsingMemoryPoolRegex.Match(message);
                if (used.Success && !addressesInPool.Remove(used.Groups[2].Value))
                {
                    errors.AppendLine($"Row {logEvent.RowNumber}: byte array of size {used.Groups[1].Value}, pointer addr: {used.Groups[2].Value} was handed out from the memory pool without being in it");
                }
            }

            return errors.ToString();
        }
    }
}
