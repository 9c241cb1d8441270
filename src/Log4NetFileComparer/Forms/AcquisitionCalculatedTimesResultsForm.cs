namespace Meldemex.Core.Utilities.Log4NetFileComparer.Forms
{
    /// <summary>
    /// The acquisition results of Calc Cap Time; each row shows the AcquisitionRangeResult's
    /// times. Its own type lets MainForm find it among the MDI children.
    /// </summary>
    public class AcquisitionCalculatedTimesResultsForm : CalculateTimesResultsForm
    {
    }
}
