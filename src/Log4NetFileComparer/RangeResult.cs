/*
 * Pairs a start and an end log event with a sequence index and exposes the elapsed milliseconds
 * between them, formatted to two decimals for display.
 */
using System;
using System.Globalization;
using Meldemex.Core.Common.Logging.Log4Net;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
   public class RangeResult
   {
      public int Index { get; }
      public LogEvent StartRow { get; }
      public LogEvent EndRow { get; }
      public double Difference
      {
         get
         {
            // EndRow must be non-null; a null StartRow is treated as DateTime.MinValue. For
            // example, a start at 08:38:10.100 and an end at 08:38:10.350 give 250, which ToString
            // shows as "250.00".
            return EndRow.Timestamp.Subtract(StartRow?.Timestamp ?? DateTime.MinValue).TotalMilliseconds;
         }
      }

      public RangeResult(int index, LogEvent startRow, LogEvent endRow)
      {
         Index = index;
         StartRow = startRow;
         EndRow = endRow;
      }

      public override string ToString()
      {
         return Difference.ToString("f2", CultureInfo.InvariantCulture);
      }
   }
}
