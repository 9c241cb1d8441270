/*
 * Holds one acquisition's overall log-event range with its per-phase sub-ranges, and renders them
 * as one summary line.
 */
using Meldemex.Core.Common.Logging.Log4Net;
using System.Globalization;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
    public class AcquisitionRangeResult : RangeResult
    {
        public AcquisitionRangeResult(int index, LogEvent startRow, LogEvent endRow)
            : base(index, startRow, endRow)
        {
        }

        /// <summary>
        /// Phase ranges are settable, start as null and are set separately; string.Format renders a
        /// null range as an empty string in ToString.
        /// </summary>
        public RangeResult Num01DownloadRange { get; set; }
        public RangeResult Num02CorrectionRange { get; set; }
        public RangeResult Num03FinishAcquisitionRange { get; set; }
        public RangeResult Num04Process1stImageRange { get; set; }
        public RangeResult Num05Process2ndImageRange { get; set; }
        public RangeResult Num06ShowPreviewImageRange { get; set; }
        public RangeResult Num07ShowFullImage { get; set; }
        public RangeResult Num07ShowFullImageRange { get; set; }

        public override string ToString()
        {
            // Invariant culture keeps the output the same on any machine locale; Difference comes
            // from the base RangeResult, and each phase range is rendered through its own
            // ToString.
            return string.Format(CultureInfo.InvariantCulture, "Total: {0}, Download: {1}, Correction: {2}, FinishAcq: {3}, 1st Image: {4}, 2nd Image: {5}, ShowPreview: {6}, ShowFull: {7}",
                Difference,
                Num01DownloadRange,
                Num02CorrectionRange,
                Num03FinishAcquisitionRange,
                Num04Process1stImageRange,
                Num05Process2ndImageRange,
                Num06ShowPreviewImageRange,
                Num07ShowFullImageRange);
        }
    }
}
