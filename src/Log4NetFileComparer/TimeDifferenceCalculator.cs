/*
 * Measures timed spans in a sequence of log events. GetRanges scans the events once, pairing each
 * end marker with the latest pending start marker. GetAcquisitionRangeResults then cuts the full
 * event list between each pair and searches fixed messages in order to time the download,
 * correction, finishing, image processing and display phases. FindMessage does the forward search
 * those phases depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Meldemex.Core.Common;
using Meldemex.Core.Common.Logging.Log4Net;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
   public class TimeDifferenceCalculator
   {
      /// <summary>
      /// A later start replaces a pending one, and any end clears the pending start. Events S1, S2,
      /// E1, E2, S3, E3 therefore give range 1 (S2 to E1) and range 2 (S3 to E3). E2 is dropped,
      /// and indexes count only the ranges produced, starting at 1.
      /// </summary>
      public static IEnumerable<RangeResult> GetRanges(IEnumerable<LogEvent> rows, IList<string> startValues, IList<string> endValues)
      {
         var results = new List<RangeResult>();

         LogEvent currentStart = null;

         var index = 0;

         foreach (var row in rows)
         {
            if (startValues.StartsWithIgnoreCaseTrim(row.Message))
            {
               currentStart = row;
            }

            // This is checked after the start test, so a row matching both lists pairs with itself
            // and gives a zero-length range.
            if (endValues.StartsWithIgnoreCaseTrim(row.Message))
            {
               if (currentStart != null)
               {
                  results.Add(new RangeResult(++index, currentStart, row));
               }
               currentStart = null;
            }
         }

         return results;
      }

      /// <summary>
      /// Uses the same pairing rules as the list overload, but a marker matches wherever its regex
      /// matches inside the message.
      /// </summary>
      public static IEnumerable<RangeResult> GetRanges(IEnumerable<LogEvent> rows, Regex startRegex, Regex endRegex)
      {
         var results = new List<RangeResult>();

         LogEvent currentStart = null;

         var index = 0;

         foreach (var row in rows)
         {
            if (startRegex.Match(row.Message).Success)
            {
               currentStart = row;
            }

            if (endRegex.Match(row.Message).Success)
            {
               if (currentStart != null)
               {
                  results.Add(new RangeResult(++index, currentStart, row));
               }
               currentStart = null;
            }
         }

         return results;
      }

      public static IEnumerable<AcquisitionRangeResult> GetAcquisitionRangeForASingleAcquisition(
         IEnumerable<LogEvent> rows)
      {
         var results = new List<AcquisitionRangeResult>();

         return results;
      }

      /// <summary>
      /// Both rows are located with IndexOf, which finds the first equal element. The method
      /// returns null if either row is absent and an empty list if the end comes before the start.
      /// Otherwise both ends are included: a start at 3 and an end at 5 give rows 3, 4 and 5.
      /// </summary>
      public static IList<LogEvent> GetRowsInRange(IEnumerable<LogEvent> allRows, LogEvent startRow, LogEvent endRow)
      {
         var rows = allRows.ToList();
         var startIndex = rows.IndexOf(startRow);
         var endIndex = rows.IndexOf(endRow);
         if (startIndex < 0 || endIndex < 0)
         {
            return null;
         }
         var results = new List<LogEvent>();

         for (var i = startIndex; i <= endIndex; i++)
         {
            results.Add(rows[i]);
         }

         return results;
      }

      public static IList<AcquisitionRangeResult> GetAcquisitionRangeResults(IList<LogEvent> allRows,
                                                                             IEnumerable<RangeResult> ranges)
      {
         var results = new List<AcquisitionRangeResult>();

         foreach (var range in ranges)
         {
            var acquisitionRows = GetRowsInRange(allRows, range.StartRow, range.EndRow);

            // Only ranges containing the Acquiring-from-Ready transition become results, so the
            // returned indexes may have gaps. Every phase range gets index 0.
            var downloadStart = FindMessage(acquisitionRows, 0, "Setting receptor state to: Acquiring, from: Ready");
            if (downloadStart >= 0)
            {
               var acqRange = new AcquisitionRangeResult(range.Index, range.StartRow, range.EndRow);
               results.Add(acqRange);

               // Both searches start just after the download marker and do not depend on each
               // other. When correction is found, the download phase ends at correction; otherwise
               // it ends at the FinishAcquisition start.
               var correctionStart = FindMessage(acquisitionRows, downloadStart + 1, "Starting correction");
               var finishAcqStart = FindMessage(acquisitionRows, downloadStart + 1, "FinishAcquisition start");
               if (finishAcqStart >= 0)
               {
                  if (correctionStart > 0)
                  {
                     acqRange.Num01DownloadRange = new RangeResult(0, acquisitionRows[downloadStart], acquisitionRows[correctionStart]);
                     acqRange.Num02CorrectionRange = new RangeResult(0, acquisitionRows[correctionStart], acquisitionRows[finishAcqStart]);
                  }
                  else
                  {
                     acqRange.Num01DownloadRange = new RangeResult(0, acquisitionRows[downloadStart],
                                                                   acquisitionRows[finishAcqStart]);
                  }

                  // Each later marker is searched after the previous one, so the phases chain in
                  // order. A missing marker leaves that phase and all later ones unset.
                  var finishAcqEnd = FindMessage(acquisitionRows, finishAcqStart + 1, "FinishAcquisition end");
                  if (finishAcqEnd >= 0)
                  {
                     acqRange.Num03FinishAcquisitionRange = new RangeResult(0, acquisitionRows[finishAcqStart],
                                                                            acquisitionRows[finishAcqEnd]);

                     var proc1Start = FindMessage(acquisitionRows, finishAcqEnd + 1, "send acq complete");
                     if (proc1Start >= 0)
                     {
                        acqRange.Num04Process1stImageRange = new RangeResult(0, acquisitionRows[finishAcqEnd],
                                                                             acquisitionRows[proc1Start]);

                        // This search begins after proc1Start, so the two never hit the same row.
                        var proc2Start = FindMessage(acquisitionRows, proc1Start + 1, "send acq complete - nonpreview");
                        // Because the search starts at proc1Start + 1, any match is at least 1, so
                        // this test accepts every found row.
                        if (proc2Start > 0)
                        {
                           acqRange.Num05Process2ndImageRange = new RangeResult(0, acquisitionRows[proc1Start],
                                                                                acquisitionRows[proc2Start]);
                        }

                        // The preview and full-image searches restart at row 0, so these spans can
                        // lie before the earlier phases. They are only attempted once a "send acq
                        // complete" row exists.
                        var showPreviewStart = FindMessage(acquisitionRows, 0, "Showing preview image for:");
                        if (showPreviewStart >= 0)
                        {
                           var showPreviewEnd = FindMessage(acquisitionRows, showPreviewStart + 1, "Time to show preview image:");
                           if (showPreviewEnd >= 0)
                           {
                              acqRange.Num06ShowPreviewImageRange = new RangeResult(0, acquisitionRows[showPreviewStart],
                                                                                    acquisitionRows[showPreviewEnd]);
                           }
                        }

                        var showFullImageStart = FindMessage(acquisitionRows, 0, "Saving study and showing real image for:");
                        if (showFullImageStart >= 0)
                        {
                           var showFullImageEnd = FindMessage(acquisitionRows, showFullImageStart + 1, "Time to SaveStudy:");
                           if (showFullImageEnd >= 0)
                           {
                              acqRange.Num07ShowFullImageRange = new RangeResult(0, acquisitionRows[showFullImageStart],
                                                                                 acquisitionRows[showFullImageEnd]);
                           }
                        }
                     }
                  }
               }
            }
         }

         return results;
      }

      /// <summary>
      /// Returns the end row's timestamp minus the start row's, in milliseconds, with both rows
      /// given by their position in the list.
      /// </summary>
      private static double GetTimeDifference(IList<LogEvent> rows, int startRow, int endRow)
      {
         return rows[endRow].Timestamp.Subtract(rows[startRow].Timestamp).TotalMilliseconds;
      }

      /// <summary>
      /// Scans forward linearly and returns the first matching index. It returns -1 when nothing
      /// matches or when startIndex is at or past the end.
      /// </summary>
      private static int FindMessage(IList<LogEvent> rows, int startIndex, string searchValue)
      {
         for (var i = startIndex; i < rows.Count(); ++i)
         {
            if (rows[i].Message.StartsWithIgnoreCaseTrim(searchValue))
            {
               return i;
            }
         }

         return -1;
      }
   }
}
