/*
 * Shows one log4net event list in a grid inside an MDI child form, with navigation, search,
 * filtering, sorting, time-zone display, timing analysis and remembered lines. Events come either
 * from a file, parsed on Load by the shared serializer together with an optional "-comment" file
 * of remembered lines, or from a list passed to the constructor. TheLogEvents holds the full list
 * in load order. Filters and sorts bind new copies through BindLogEventRows, and navigation then
 * reselects rows by RowNumber because grid indexes change. The filter, sort and time-zone fields
 * persist between calls so each new filter combines with the others, and the MainForm parent is
 * updated whenever this form is activated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Meldemex.Core.Common;
using Meldemex.Core.Common.LinqKit;
using Meldemex.Core.Common.Logging.Log4Net;
using Meldemex.Core.Common.Zip;
using Meldemex.Core.Utilities.Log4NetFileComparer.Forms;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
    public class LogForm : Form
    {
        /// <summary>
        /// Set to now whenever remembered lines are added, cleared, loaded or saved. Saving and
        /// loading also set RememberedLinesLastSavedOn to now, so only edits made after a save
        /// leave the changed time later than the saved time.
        /// </summary>
        public DateTime RememberedLinesLastChangedOn { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Starts at DateTime.MinValue, so a form whose lines were never saved or loaded reports
        /// the earliest possible time.
        /// </summary>
        public DateTime RememberedLinesLastSavedOn { get; set; } = DateTime.MinValue;
        /// <summary>
        /// One serializer instance is shared by every LogForm and by the static SearchFolder and
        /// FilterFile, which call it from Parallel.ForEach worker threads.
        /// </summary>
        private static readonly Log4NetFileSerializer Log4NetFileSerializer = new Log4NetFileSerializer();
        /// <summary>
        /// Set only by the list constructor. When present, Load binds it and ignores FileName.
        /// </summary>
        private readonly IList<LogEvent> _initialLogEvents;
        /// <summary>
        /// Separates a zip path from the name of the XML file extracted from it in
        /// LogEvent.FilePath, as in "logs.zip -&gt; app.xml".
        /// </summary>
        internal static string ZipFileNameAndZippedFileDelimiter = " ->";
        /// <summary>
        /// Null means timestamps are shown in the machine's local time. Otherwise CellFormatting
        /// converts them into this zone. ToggleTimeZone and ChangeTimeZone set it, and RefreshFile
        /// clears it.
        /// </summary>
        private TimeZoneInfo _currentTimeZone;
        /// <summary>
        /// The last filters applied. FilterThread, FilterLogger and FilterLogLevel each replace one
        /// of them and reapply all three, so filters accumulate until each is cleared with null.
        /// </summary>
        private string _currentLoggerFilter;
        private string _currentThreadFilter;
        private IList<string> _currentLogLevelFilter;
        /// <summary>
        /// Display format for the timestamp column: month, day, four-digit year and 24-hour time
        /// down to milliseconds.
        /// </summary>
        internal const string DateFormat = "MM/dd/yyyy HH:mm:ss.fff";
        /// <summary>
        /// Raised only from the grid's context menu after a thread or logger filter has been
        /// applied or cleared, passing the filter text or null. Calling FilterThread or
        /// FilterLogger directly does not raise them.
        /// </summary>
        public EventHandler<string> FilteredByThread;
        public EventHandler<string> FilteredByLogger;
        /// <summary>
        /// Column and direction of the last header-click sort; a second click on the same column
        /// flips the direction. Both start as column 0 ascending, so the first click on the "#"
        /// column sorts descending.
        /// </summary>
        private bool _lastSortDesc;
        private int _lastSortColumnIndex;
        private IContainer components;
        private DataGridView dataGridView1;
        private BindingSource logEventBindingSource;
        private DataGridViewTextBoxColumn RowNumber;
        private DataGridViewTextBoxColumn loggerDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn timestamp;
        private DataGridViewTextBoxColumn levelDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn threadDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn messageDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn exception;
        private DataGridViewTextBoxColumn TimeDiff;
        private DataGridViewTextBoxColumn versionDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn userDataGridViewTextBoxColumn;
        /// <summary>
        /// Line numbers here are RowNumber values, not grid indexes, so they stay valid across
        /// filtering and sorting. FilterRows keeps these rows through logger filters when
        /// IncludeRememberedLinesInFilterCheckBox is set.
        /// </summary>
        public ObservableCollection<RememberedLine> RememberedLines { get; } = new ObservableCollection<RememberedLine>();

        private bool _includeRememberedLinesInFilterCheckBox = true;

        public LogForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the path. The file is read in the Load handler, so parse errors surface when
        /// the form is shown.
        /// </summary>
        public LogForm(string fileName)
            : this()
        {
            FileName = fileName;
        }

        /// <summary>
        /// The list is bound as given on Load and becomes TheLogEvents itself. With no FileName,
        /// RefreshFile and the timing calculations cannot reload it.
        /// </summary>
        public LogForm(IList<LogEvent> logEvents)
            : this()
        {
            this._initialLogEvents = logEvents;
        }

        public string FileName { get; private set; }

        /// <summary>
        /// The full event list in load order. Filtering and sorting bind copies, so this list keeps
        /// its order and count; TimeDiff values are written into its events.
        /// </summary>
        public IList<LogEvent> TheLogEvents { get; private set; }

        /// <summary>
        /// Uses the first selected whole row that maps to a LogEvent, else the owning row of the
        /// first selected cell. The grid index doubles as a binding-source index because the grid
        /// is bound to that source. Recomputing TimeDiff changes every event's value relative to
        /// the chosen one, and Refresh repaints them.
        /// </summary>
        internal void SetSelectedAsStartTime()
        {
            foreach (DataGridViewRow dataGridViewRow in dataGridView1.SelectedRows)
            {
                var item = logEventBindingSource[dataGridViewRow.Index];
                var row = GetLogEventRow(item);
                if (row != null)
                {
                    UpdateTimeDiffColumn(row);
                    dataGridView1.Refresh();
                    return;
                }
            }

            foreach (DataGridViewCell cell in dataGridView1.SelectedCells)
            {
                if (cell.OwningRow != null)
                {
                    var item = logEventBindingSource[cell.OwningRow.Index];
                    var row = GetLogEventRow(item);
                    if (row != null)
                    {
                        UpdateTimeDiffColumn(row);
                        dataGridView1.Refresh();
                        return;
                    }
                }
            }
            MessageBox.Show("Can set row as start time, no row selected or couldn't figure it out", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        internal void SaveChanges()
        {
            MessageBox.Show("Not implemented");
            MessageBox.Show("Are you sure you want to save changes?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Passes fixed marker strings as start and end lists to CalculateTimes. How starts and
        /// ends pair up is decided by TimeDifferenceCalculator.
        /// </summary>
        internal void CalculateCaptureTimes()
        {
            var startValues = new List<string>() { "Turning xay on", "Setting receptor state to: Acquiring" };
            var endValues = new List<string>() { "Time to SaveStudy:", "Capture Complete", "Finished AutoWindowLevel" };
            CalculateTimes(startValues, endValues, "Calculate Capture Time");
        }

        /// <summary>
        /// Same pattern as CalculateCaptureTimes, with two marker strings on each side; the last
        /// argument becomes the results title.
        /// </summary>
        internal void CalculateImageDisplayTimes()
        {
            var startValues = new List<string>() { "Showing preview image for:", "Saving study and showing real image for:" };
            var endValues = new List<string>() { "Time to show preview image:", "Time to SaveStudy:" };
            CalculateTimes(startValues, endValues, "Image Display Time");
        }

        /// <summary>
        /// Pairs a start row with an end row only if a qualifying non-preview LoadImageFromFile
        /// message appeared after the start. A new start replaces any pending one and clears the
        /// flag. An end row clears the start but not the flag, so a later end without a new start
        /// adds nothing. Example: a start at row 10, LoadImageFromFile ending
        /// initialLoadAfterAcquisition:True at row 12, and DicomViewer.DrawEnd at row 15 give
        /// result 1 spanning rows 10 to 15. A DrawEnd at row 11 would be skipped.
        /// </summary>
        internal void CalculateAcquisitionTimes()
        {
            string startDescription = "Setting receptor state to: Acquiring";
            string endDescription = "DicomViewer.DrawEnd";
            var results = new List<RangeResult>();
            LogEvent currentStartRow = null;
            bool preLoadedImage = false;
            int rowCount = 0;
            // Scans TheLogEvents in load order without reloading the file, unlike CalculateTimes,
            // and ignores any grid filter or sort.
            foreach (var row in TheLogEvents)
            {
                if (row.Message.StartsWithIgnoreCaseTrim(startDescription))
                {
                    currentStartRow = row;
                    preLoadedImage = false;
                }
                else if (row.Message.StartsWithIgnoreCaseTrim("LoadImageFromFile:") && row.Message.EndsWithIgnoreCaseTrim("initialLoadAfterAcquisition:True") && !row.Message.ContainsIgnoreCase("-Preview"))
                {
                    preLoadedImage = true;
                }

                if (row.Message.StartsWithIgnoreCaseTrim(endDescription) && preLoadedImage)
                {
                    if (currentStartRow != null)
                    {
                        results.Add(new RangeResult(++rowCount, currentStartRow, row));
                    }
                    currentStartRow = null;
                }
            }

            // The results form is shown even when no range was found.
            var resultsForm = new CalculateTimesResultsForm();
            resultsForm.ShowResults(this, $"Acq Display Time (Rec State changed to Acquiring to {endDescription} after LoadImageFromFile for non-preview with initialLoadAfterAcquisition:True", results);
        }

        /// <summary>
        /// The patterns are compiled here, outside CalculateTimes' try block, so an invalid pattern
        /// throws its ArgumentException to the caller instead of showing a message box.
        /// </summary>
        internal void CalculateRegex(string startPattern, string endPattern, string description)
        {
            CalculateTimes(new Regex(startPattern), new Regex(endPattern), description);
        }

        /// <summary>
        /// One start and one end marker; the title names the pair.
        /// </summary>
        internal void CalculateImageLoadTimes()
        {
            var startValues = new List<string>() { "LoadStudy Start" };
            var endValues = new List<string>() { "LoadStudy End" };
            CalculateTimes(startValues, endValues, "Loading LoadStudy Start -> LoadStudy End");
        }

        /// <summary>
        /// Same flow with one marker per side.
        /// </summary>
        internal void CalculateWaitForAcqCompleteLockTimes()
        {
            var startValues = new List<string>() { "dicomViewer.Refresh();" };
            var endValues = new List<string>() { "OnImageReload();" };
            CalculateTimes(startValues, endValues, "DO Refresh -> OnImageReload");
        }

        /// <summary>
        /// Reloads the file first so the ranges include lines written since it was opened. A form
        /// built from a list has no file name, so RefreshFile shows its warning and the ranges use
        /// the current events. Any exception from reloading or from the calculator is shown in a
        /// message box.
        /// </summary>
        private void CalculateTimes(Regex startRegex, Regex endRegex, string message)
        {
            try
            {
                RefreshFile();

                var results = TimeDifferenceCalculator.GetRanges(TheLogEvents, startRegex, endRegex);
                if (!results.Any())
                {
                    MessageBox.Show("No Results!");
                    return;
                }

                var resultsForm = new CalculateTimesResultsForm();
                resultsForm.ShowResults(this, message, results);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as the Regex overload, with plain marker strings.
        /// </summary>
        internal void CalculateTimes(IList<string> startValues, IList<string> endValues, string message)
        {
            try
            {
                RefreshFile();

                var results = TimeDifferenceCalculator.GetRanges(TheLogEvents, startValues, endValues);
                if (!results.Any())
                {
                    MessageBox.Show("No Results!");
                    return;
                }

                var resultsForm = new CalculateTimesResultsForm();
                resultsForm.ShowResults(this, message, results);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Clipboard.SetText rejects empty text, so an empty selection is reported instead.
        /// </summary>
        internal void CopySelectedRowsToClipboard()
        {
            var text = GetSelectedText();
            if (string.IsNullOrEmpty(text))
            {
                MessageBox.Show("No text selected, please try selecting entire rows");
                return;
            }

            Clipboard.SetText(text);
        }

        /// <summary>
        /// Passes a null value. The core wraps it in a one-item list, so each row gets one pass
        /// that checks its Exception.
        /// </summary>
        internal void GoToNextError()
        {
            SearchOrGoToNextErrorCore((string)null, true, false);
        }

        internal void Search(string value, bool searchUp)
        {
            SearchOrGoToNextErrorCore(value, false, searchUp);
        }

        /// <summary>
        /// Each value is matched case-insensitively against the message or the logger; a row that
        /// matches any one value ends the search.
        /// </summary>
        internal void Search(List<string> values, bool searchUp)
        {
            SearchOrGoToNextErrorCore(values, false, searchUp);
        }

        /// <summary>
        /// Binding-source items arrive typed as object; anything that is not a LogEvent gives null.
        /// </summary>
        private LogEvent GetLogEventRow(object item)
        {
            return item as LogEvent;
        }

        public void GoToTop()
        {
            GoToRowIndex(0);
        }

        /// <summary>
        /// Bottom means the last grid row under the current filter and sort.
        /// </summary>
        public void GoToBottom()
        {
            GoToRowIndex(dataGridView1.Rows.Count - 1);
        }

        /// <summary>
        /// Scans grid rows in display order, so with a sort active "nearest" is the first shown row
        /// whose RowNumber is greater, not the numerically closest one. Example: with rows 3, 7 and
        /// 9 shown, asking for 5 finds no exact match, retries with findNearest and selects 7.
        /// Selecting also scrolls the row to the top and puts the current cell in the first visible
        /// column.
        /// </summary>
        public void GoToRowNumber(int rowNumber, bool findNearest)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // do not use the rowNumber to look it up as rows may be filter out lookup exact row
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    var row = GetLogEventRow(this.dataGridView1.Rows[i]);
                    if (row != null)
                    {
                        if (row.RowNumber == rowNumber || findNearest && row.RowNumber > rowNumber)
                        {
                            this.dataGridView1.FirstDisplayedScrollingRowIndex = i;
                            this.dataGridView1.Rows[i].Selected = true;
                            var columnIndex = FindVisibleColumn();
                            this.dataGridView1.CurrentCell = this.dataGridView1[columnIndex, i];
                            return;
                        }
                    }
                }

                // try looking for nearest value so if you are doing a find prior (-) and rowNumber doesn't exist, it will get highest in that filtered list
                if (!findNearest)
                {
                    GoToRowNumber(rowNumber, true);
                    return;
                }

                MessageBox.Show("Cannot go to rowNumber: " + rowNumber + "." + Environment.NewLine + Environment.NewLine + "Do you have a thread or logger filter active?");
            }
            finally
            {
                Cursor.Current = null;
            }
        }

        /// <summary>
        /// Matches DataBoundItem by object reference, so the event must come from this form's
        /// TheLogEvents. If the row is hidden by the current filter, nothing happens and no message
        /// appears. TimeDiff is recomputed from this row only when its current TimeDiff is
        /// non-zero; a row at zero or null leaves the column as it is.
        /// </summary>
        public void GoToRow(LogEvent row, bool updateTimeDiffCols)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // do not use the rowNumber to look it up as rows may be filter out lookup exact row
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    if (this.dataGridView1.Rows[i].DataBoundItem == row)
                    {
                        this.dataGridView1.FirstDisplayedScrollingRowIndex = i;
                        this.dataGridView1.Rows[i].Selected = true;
                        var columnIndex = FindVisibleColumn();
                        this.dataGridView1.CurrentCell = this.dataGridView1[columnIndex, i];
                        if (updateTimeDiffCols)
                        {
                            if (Math.Abs(row.TimeDiff ?? 0) > double.Epsilon)
                            {
                                UpdateTimeDiffColumn(row);
                                dataGridView1.Refresh();
                            }
                        }
                        return;
                    }
                }
            }
            finally
            {
                Cursor.Current = null;
            }
        }

        /// <summary>
        /// Setting CurrentCell to a hidden column throws, so the first visible column by collection
        /// index is used. The fallback is index 1 when every column is hidden.
        /// </summary>
        private int FindVisibleColumn()
        {
            var columnIndex = 1; // default is the 2nd one, if don't find visible, just use that
            // find the first visible column for scrolling - works around issue when filtering columns
            for (int i = 0; i < dataGridView1.Columns.Count; i++)
            {
                if (dataGridView1.Columns[i].Visible)
                {
                    columnIndex = i; // use ordinal vs. Name or default to columnIndex=1
                    break;
                }
            }

            return columnIndex;
        }

        /// <summary>
        /// Selects the event at grid index row, whatever filter or sort order is active.
        /// </summary>
        public void GoToRowIndex(int row)
        {
            try
            {
                // do not use the rowNumber to look it up as rows may be filter out lookup exact row
                bool foundRow = false;
                // First moves to the row through its RowNumber. A missing index shows a message
                // but does not stop the method.
                if (dataGridView1.Rows.Count > row)
                {
                    var theRow = GetLogEventRow(dataGridView1.Rows[row]);
                    if (theRow != null)
                    {
                        GoToRowNumber(theRow.RowNumber, false);
                        foundRow = true;
                    }
                }

                if (!foundRow)
                {
                    MessageBox.Show("Cannot find Row Index: " + row);
                }

                // Then walks the bound list to find the index again and selects it directly. The
                // first entry at or past row gives the requested index when the list is long
                // enough, or 0 when row is negative. A row past the end leaves rowIndex null.
                int? rowIndex = null;
                var boundRows = logEventBindingSource.DataSource as IEnumerable<LogEvent>;
                if (boundRows != null)
                {
                    var asList = boundRows.ToList();
                    int index = 0;
                    foreach (var boundRow in asList)
                    {
                        // The bound list is in grid order, so its index is the grid index.
                        if (index >= row)
                        {
                            rowIndex = index;
                            break;
                        }

                        index++;
                    }
                }

                if (!rowIndex.HasValue)
                {
                    MessageBox.Show("Cannot find row " + row + ".  Do you have a filter on?");
                    return;
                }

                this.dataGridView1.FirstDisplayedScrollingRowIndex = rowIndex.Value;
                this.dataGridView1.Rows[rowIndex.Value].Selected = true;
                int columnIndex = FindVisibleColumn();
                this.dataGridView1.CurrentCell = this.dataGridView1[columnIndex, rowIndex.Value];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Wraps a single value, which may be null, in a one-item list.
        /// </summary>
        private void SearchOrGoToNextErrorCore(string value, bool gotoNextError, bool searchUp)
        {
            SearchOrGoToNextErrorCore(new List<string> { value }, gotoNextError, searchUp);
        }

        /// <summary>
        /// Walks from the row next to the current one, downward or upward, and stops at the first
        /// match without wrapping around. With no current row it returns silently. A search match
        /// needs the value in Message or Logger, ignoring case. The error mode matches any row with
        /// a non-blank Exception, checked once per list entry. An empty values list matches nothing
        /// and reports not found. Example: with the current row at grid index 4, searching up
        /// checks 3, 2, 1 and 0.
        /// </summary>
        private void SearchOrGoToNextErrorCore(IList<string> values, bool gotoNextError, bool searchUp)
        {
            var row = this.dataGridView1.CurrentRow;
            if (row != null)
            {
                var currentIndex = row.Index;
                bool found = false;
                var index = currentIndex + (searchUp ? -1 : 1);
                while ((searchUp ? index >= 0 : index < dataGridView1.Rows.Count))
                {
                    // The binding source and the grid share one order, so the grid index selects
                    // the same event here.
                    var item = logEventBindingSource[index];
                    var r = GetLogEventRow(item);
                    if (r != null)
                    {
                        foreach (var value in values)
                        {
                            if (!gotoNextError && value != null && (r.Message.ContainsIgnoreCase(value) || r.Logger.ContainsIgnoreCase(value)))
                            {
                                found = true;
                                // continue moves on to the next value. found is already set, so
                                // the row is selected once the value loop ends.
                                continue;
                            }

                            if (gotoNextError && !string.IsNullOrWhiteSpace(r.Exception))
                            {
                                found = true;
                            }
                        }
                    }

                    if (found)
                    {
                        // Selects by RowNumber rather than by index; GoToRowNumber resolves it
                        // back to this grid row.
                        GoToRowNumber(r.RowNumber, false);
                        break;
                    }

                    index += (searchUp ? -1 : 1);
                }

                if (!found)
                {
                    MessageBox.Show((gotoNextError ? "Next Error" : "Search criteria") + " not found: " + values.JoinWithCommaAndSpace());
                }
            }
        }

        private void BindLogEventRows(IEnumerable<LogEvent> rows)
        {
            // Binds a new copy each time, so filtering and sorting never reorder or shrink
            // TheLogEvents, and every filter starts again from the full list. Under Mono the grid
            // throws when its current row lies past the end of a shorter list, so the position is
            // reset first; callers reselect their row by RowNumber.
            logEventBindingSource.Position = 0;
            logEventBindingSource.DataSource = new BindingList<LogEvent>(rows.ToList());
            this.dataGridView1.DataSource = this.logEventBindingSource;
        }

        /// <summary>
        /// Parses the file, binds it, records FileName and then loads the adjoining comment file if
        /// asked. A successful load returns false, so HandleLogFormLoad goes on to set the caption.
        /// True is returned only when the file was handed to another program and the application is
        /// closing.
        /// </summary>
        private bool BindDataWithFile(string fileName, bool loadCommentFile = true)
        {
            try
            {
                var logEvents = Log4NetFileSerializer.GetLogEventsFromFile(fileName);
                BindDataWithLogEvents(logEvents);
                FileName = fileName;
                // Example: logs\app.xml gives logs\app-comment.xml. The comment file is read only
                // when it exists.
                var optionalAssociatedCommentFile =
                    Path.Combine(Path.GetDirectoryName(fileName), GetDefaultCommentFilePath(fileName));
                if (loadCommentFile && File.Exists(optionalAssociatedCommentFile))
                {
                    LoadRememberedLinesCore(optionalAssociatedCommentFile);
                }
            }
            catch (XmlException xmlException)
            {
                // On a parse error, the two viewers under Program Files are offered in turn. The
                // second is tried only when the first is not installed (null). Answering No
                // returns false without a second prompt.
                var openInTextEditor = AttemptOpenFileInOtherProgram(fileName, @"EditPlus 3\editplus.exe", "EditPlus", xmlException);
                if (!openInTextEditor.HasValue)
                {
                    openInTextEditor = AttemptOpenFileInOtherProgram(fileName, @"Internet Explorer\iexplore.exe", "IE", xmlException);
                }

                if (openInTextEditor == true)
                {
                    return true;
                }

                // With neither program installed nothing has shown the parse error yet.
                if (!openInTextEditor.HasValue)
                {
                    MessageBox.Show("XmlException: " + xmlException.Message, "Cannot Open XML File");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// TimeDiff is computed from row 0 before binding, so the column starts relative to the
        /// first event. ToggleTimeZone runs last: with _currentTimeZone null, as on the first load
        /// or after RefreshFile, it switches the display to the zone named in the log, if there is
        /// one.
        /// </summary>
        private void BindDataWithLogEvents(IList<LogEvent> logEvents)
        {
            this.TheLogEvents = logEvents;

            UpdateTimeDiffColumn(0);

            // Columns come from the designer; autogeneration would add a column for each LogEvent
            // property.
            dataGridView1.AutoGenerateColumns = false;
            BindLogEventRows(this.TheLogEvents);
            // The User column appears only when some event carries a user, and a reload without
            // one hides it again.
            userDataGridViewTextBoxColumn.Visible = logEvents.Any(x => x.User != null);
            ToggleTimeZone();
        }

        /// <summary>
        /// Returns null when the program is not installed, and false when the user answers No (the
        /// default button) or other MDI children are open. Returns true after starting the program
        /// and exiting the application, which happens when this was the only child.
        /// </summary>
        private bool? AttemptOpenFileInOtherProgram(string filePath, string programPathRelativeTo, string programDescription, XmlException e)
        {
            var programPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), programPathRelativeTo);
            var exists = File.Exists(programPath);
            if (!exists)
            {
                return null;
            }

            if (MessageBox.Show("XmlException: " + e.Message + Environment.NewLine + Environment.NewLine + "Do you want to open this in " + programDescription + "?",
                    "Cannot Open XML File", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The path is quoted so a path with spaces reaches the program as one argument.
                var process = new Process
                {
                    StartInfo =
                    {
                        FileName = programPath,
                        Arguments = "\"" + filePath + "\""
                    }
                };
                process.Start();
                if (TheMainForm.MdiChildren.Length == 1)
                {
                    FileName = null;
                    Application.Exit();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both overloads delegate to the shared serializer, which writes TimeDiff into every event
        /// of TheLogEvents. This one takes a start index into the load-order list; the other takes
        /// the start event itself.
        /// </summary>
        private void UpdateTimeDiffColumn(int startRow)
        {
            Log4NetFileSerializer.UpdateTimeDiffColumn(TheLogEvents, startRow);
        }

        internal void UpdateTimeDiffColumn(LogEvent startRow)
        {
            Log4NetFileSerializer.UpdateTimeDiffColumn(TheLogEvents, startRow);
        }

        /// <summary>
        /// Collects distinct non-blank versions in first-seen order, case-sensitively, and joins
        /// them with ", ". Example: versions 1.0, 1.0 and 2.0 give "1.0, 2.0". Returns empty when
        /// nothing is loaded, or on error after showing it.
        /// </summary>
        internal string LogFileVersions()
        {
            try
            {
                IList<string> uniqueVersions = new List<string>();
                string versionText = string.Empty;
                if (TheLogEvents != null)
                {
                    foreach (var row in TheLogEvents)
                    {
                        if (row.Version.IsNotNullOrWhiteSpaceTrimmed() && !uniqueVersions.Contains(row.Version))
                        {
                            uniqueVersions.Add(row.Version);
                        }
                    }

                    versionText = uniqueVersions.Aggregate(versionText, (current, version) => current + (string.IsNullOrEmpty(current) ? string.Empty : ", ") + version);
                }

                return versionText;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error getting log file versions." + Environment.NewLine + Environment.NewLine + e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Prefers whole selected rows, giving a labelled block per event in grid order; the File
        /// line appears only when FilePath is set. Without whole rows, it lists each selected
        /// cell's value on its own line, ordered by row then column, with a blank line between grid
        /// rows. Cells with null values are skipped, and no selection returns an empty string.
        /// </summary>
        private string GetSelectedText()
        {
            var sb = new StringBuilder();
            var rows = GetSelectedRows();
            if (rows.Count > 0)
            {
                foreach (var row in rows)
                {
                    if (!row.FilePath.IsNullOrWhiteSpaceTrimmed())
                    {
                        sb.AppendLine("File: " + row.FilePath);
                    }

                    sb.AppendLine("Logger: " + row.Logger);
                    sb.AppendLine("Timestamp: " + row.Timestamp);
                    sb.AppendLine("Version:" + row.Version);
                    sb.AppendLine("Level: " + row.Level);
                    sb.AppendLine("Message: " + row.Message);
                    if (row.Exception.IsNotNullOrWhiteSpaceTrimmed())
                    {
                        sb.AppendLine("Exception: " + row.Exception);
                    }

                    sb.AppendLine();
                }
            }
            else if (dataGridView1.SelectedCells.Count > 0)
            {
                var cells = dataGridView1.SelectedCells.Cast<DataGridViewCell>().OrderBy(x => x.RowIndex).ThenBy(y => y.ColumnIndex).ToList();

                int? rowIndex = null;
                foreach (var cell in cells)
                {
                    if (rowIndex.HasValue && rowIndex.Value != cell.RowIndex)
                    {
                        sb.AppendLine();
                    }

                    if (cell.Value != null)
                    {
                        sb.AppendLine(cell.Value.ToString());
                    }

                    rowIndex = cell.RowIndex;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The list from the constructor takes priority over FileName; with neither, the caption
        /// stays unchanged. Example: logs\run1\app.xml gives the caption run1 plus separator plus
        /// app.xml, followed by the versions in parentheses, such as "(1.0, 2.0)".
        /// </summary>
        private void HandleLogFormLoad(object sender, EventArgs e)
        {
            if (_initialLogEvents != null)
            {
                BindDataWithLogEvents(_initialLogEvents);
            }
            else
            {
                if (FileName.IsNullOrWhiteSpaceTrimmed())
                {
                    return;
                }

                // BindDataWithFile returns true only when the application is closing after handing
                // the file to another program; in that case the caption is left alone.
                if (BindDataWithFile(FileName))
                {
                    return;
                }
            }

            var titleFilePath = FileName.IsNotNullOrWhiteSpaceTrimmed() ? Path.Combine(Path.GetFileName(Path.GetDirectoryName(FileName)), Path.GetFileName(FileName)) : string.Empty;
            this.Text = titleFilePath + " (" + LogFileVersions() + ")";
        }

        /// <summary>
        /// Falls back to the local zone for the menu text when no zone is chosen.
        /// </summary>
        private void UpdateChangeTimeZoneHeaderDisplay()
        {
            TheMainForm.UpdateChangeTimeZoneMenuItem(_currentTimeZone ?? TimeZoneInfo.Local);
        }

        /// <summary>
        /// Both double-click handlers show the same text that Copy would place on the clipboard.
        /// </summary>
        private void HandleDataGridView1RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            MessageBox.Show(GetSelectedText());
        }

        /// <summary>
        /// Draws the logger column (index 1) itself. Text wider than the cell, less one pixel on
        /// each side, is right-aligned so the end of the logger name stays visible; narrower text
        /// is left-aligned. Leaving ContentForeground out of Paint stops the grid from drawing the
        /// text a second time, and Handled suppresses the default painting.
        /// </summary>
        private void HandleDataGridView1CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Do the normal painting but without the ContentForeground flag
            if (e.RowIndex >= 0 && e.ColumnIndex == 1)
            {
                Rectangle rect = e.CellBounds;
                rect.Inflate(-1, 0);
                e.Paint(e.CellBounds,
                        DataGridViewPaintParts.Background | DataGridViewPaintParts.Border |
                        DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ErrorIcon |
                        DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);

                // Draw text using TextRenderer.DrawText (GDI)
                string drawText = String.Format("{0}", e.FormattedValue);
                Size textSize = TextRenderer.MeasureText(drawText, e.CellStyle.Font);
                // Example: 300-pixel text in a 148-pixel area is drawn right-aligned and
                // vertically centred, so its start is clipped instead of its end.
                TextFormatFlags flags = textSize.Width <= rect.Width ? TextFormatFlags.Default : TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                TextRenderer.DrawText(e.Graphics, drawText, e.CellStyle.Font, rect, e.CellStyle.ForeColor, flags);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clearing _currentTimeZone lets ToggleTimeZone inside BindDataWithLogEvents pick up the
        /// log's zone again. When a logger filter is stored, FilterLogger reapplies all three
        /// stored filters. Without one, the reloaded list is shown unfiltered even if a thread or
        /// level filter is stored. Any header sort is lost either way.
        /// </summary>
        public void RefreshFile()
        {
            if (!string.IsNullOrEmpty(this.FileName))
            {
                this._currentTimeZone = null;
                // The comment file was read when the log was opened; reading it again would add
                // its lines twice and mark unsaved remembered lines as saved.
                BindDataWithFile(this.FileName, false);
                if (!string.IsNullOrWhiteSpace(this._currentLoggerFilter))
                {
                    FilterLogger(this._currentLoggerFilter);
                }
            }
            else
            {
                MessageBox.Show("Cannot refresh - no file name");
            }
        }

        /// <summary>
        /// Each activation pushes this form's events and time zone to the parent's combo boxes and
        /// menu, so the parent reflects whichever child is active.
        /// </summary>
        private void HandleLogFormActivated(object sender, EventArgs e)
        {
            TheMainForm.UpdateFilterComboBoxes(this.TheLogEvents);
            UpdateChangeTimeZoneHeaderDisplay();
        }

        /// <summary>
        /// Null when the form is not an MDI child of a MainForm.
        /// </summary>
        private MainForm TheMainForm
        {
            get { return MdiParent as MainForm; }
        }

        /// <summary>
        /// A null row, or a row bound to something other than a LogEvent, gives null.
        /// </summary>
        public LogEvent GetLogEventRow(DataGridViewRow dataGridViewRow)
        {
            return dataGridViewRow?.DataBoundItem as LogEvent;
        }

        /// <summary>
        /// Stores the thread text, which may list several names separated by commas, then reapplies
        /// all three stored filters; null clears it.
        /// </summary>
        public void FilterThread(string text)
        {
            try
            {
                _currentThreadFilter = text;
                FilterLoggerAndThread(this._currentLoggerFilter, this._currentThreadFilter, this._currentLogLevelFilter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The logger text can list several entries; FilterRows handles the "+" and "-" forms.
        /// </summary>
        public void FilterLogger(string text)
        {
            try
            {
                this._currentLoggerFilter = text;
                FilterLoggerAndThread(this._currentLoggerFilter, this._currentThreadFilter, this._currentLogLevelFilter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// A null or empty list removes the level filter.
        /// </summary>
        internal void FilterLogLevel(IList<string> logLevels = null)
        {
            try
            {
                this._currentLogLevelFilter = logLevels;
                FilterLoggerAndThread(this._currentLoggerFilter, this._currentThreadFilter, this._currentLogLevelFilter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Remembers the selected or current event, filters the full TheLogEvents from scratch and
        /// reselects that event by RowNumber. Because filtering starts from the load-order list, a
        /// header-click sort is dropped. If the remembered row is filtered out, GoToRowNumber moves
        /// to the next shown row with a greater number or shows its message.
        /// </summary>
        private void FilterLoggerAndThread(string logger, string thread, IList<string> logLevels = null)
        {
            var currentRow = GetSelectedRow() ?? GetLogEventRow(dataGridView1.CurrentRow);
            int? currentRowNumber = currentRow == null ? (int?)null : currentRow.RowNumber;
            var filteredRows = FilterRows(
                this.TheLogEvents, logger, thread, logLevels,
                IncludeRememberedLinesInFilterCheckBox ? RememberedLines.Select(x => x.LineNumber).ToList() : null);
            BindLogEventRows(filteredRows);
            this.dataGridView1.DataSource = this.logEventBindingSource;

            if (currentRowNumber.HasValue)
            {
                GoToRowNumber(currentRowNumber.Value, false);
            }
        }

        /// <summary>
        /// Filters each .zip and .xml file directly in the folder, not in subfolders, in parallel
        /// with the logger text, then merges all matches sorted by Timestamp. The lock guards the
        /// shared list, because List is not thread-safe. A blank or missing folder gives an empty
        /// list, and a file that fails contributes nothing because FilterFile swallows its errors.
        /// </summary>
        public static IList<LogEvent> SearchFolder(string folderPath, string logger)
        {
            object resultsSync = new object();
            var results = new List<LogEvent>();
            if (folderPath.IsNotNullOrWhiteSpaceTrimmed() && Directory.Exists(folderPath))
            {
                Parallel.ForEach(Directory.GetFiles(folderPath).Where(x => x.EndsWithIgnoreCaseTrim(".zip") || x.EndsWithIgnoreCaseTrim(".xml")), x =>
                {
                    var logEvents = FilterFile(x, logger);
                    lock (resultsSync)
                    {
                        results.AddRange(logEvents);
                    }
                });
            }

            return results.OrderBy(x => x.Timestamp).ToList();
        }

        /// <summary>
        /// A zip is extracted to a new temporary folder, and each XML file in it is filtered
        /// recursively with the zip path, so its matches get a FilePath of the form zip path,
        /// delimiter, inner file name. The temporary folder is removed afterwards. The suffix tests
        /// use "zip" and "xml" without a dot. Any exception is swallowed and whatever was collected
        /// up to then is returned.
        /// </summary>
        private static IList<LogEvent> FilterFile(string theFilePath, string searchText, string optionalZipFilePath = null, IList<int> rememberedLines = null)
        {
            var results = new List<LogEvent>();
            try
            {
                var filePath = theFilePath;
                if (theFilePath.EndsWithIgnoreCaseTrim("zip"))
                {
                    var tempPath = IOHelper.GetTempFolderPath(true, null);
                    var zipFile = new ZipFile(filePath);
                    zipFile.ExtractAll(tempPath);
                    var xmlFiles = Directory.GetFiles(tempPath).Where(x => x.EndsWithIgnoreCaseTrim(".xml"));
                    results = new List<LogEvent>();
                    foreach (var f in xmlFiles)
                    {
                        results.AddRange(FilterFile(f, searchText, filePath, rememberedLines));
                    }

                    IOHelper.DeleteDirectoryWithNoExceptionsThrown(tempPath, true);
                }

                if (filePath.EndsWithIgnoreCaseTrim("xml"))
                {
                    // searchText is applied as a logger filter with no thread filter, so the "+"
                    // and "-" forms work here too.
                    results = FilterRows(Log4NetFileSerializer.GetLogEventsFromFile(filePath), searchText, null, rememberedLines: rememberedLines).ToList();
                    results.ForEach(y => y.FilePath = (optionalZipFilePath.IsNullOrWhiteSpaceTrimmed() ? filePath : optionalZipFilePath + ZipFileNameAndZippedFileDelimiter + Path.GetFileName(filePath)));
                }
            }
            catch (Exception)
            {
            }

            return results;
        }

        /// <summary>
        /// Returns the list untouched when no level list is given and both logger and thread are
        /// blank or ALL. Logger entries come from SplitCsv. Entries starting with "-" remove rows
        /// whose logger or message contains them. The other entries keep rows whose logger or
        /// message contains any one of them, or all of them when the whole text starts with "+".
        /// Remembered lines bypass the logger tests but not the thread or level tests. Filters are
        /// chained lazily and run when the result is enumerated.
        /// </summary>
        private static IEnumerable<LogEvent> FilterRows(IList<LogEvent> logEvents, string logger, string thread, IList<string> logLevels = null, IList<int> rememberedLines = null)
        {
            bool forceCheckForLogLevels = logLevels != null && logLevels.Any();
            var rows = logEvents.AsEnumerable();
            if (!forceCheckForLogLevels && (logger.IsNullOrWhiteSpace() || logger.EqualsIgnoreCase("ALL")) && (thread.IsNullOrWhiteSpace() || thread.EqualsIgnoreCase("ALL")))
            {
                return rows;
            }

            var tempRememberedLines = rememberedLines ?? new List<int>();
            if (!logger.IsNullOrWhiteSpace() && !logger.EqualsIgnoreCase("ALL"))
            {
                var loggers = SplitCsv(logger, true).ToList();
                // Example: "+Viewer,Load,-Timer" gives the removal list [Timer] and the required
                // entries [+Viewer, Load]. The first entry loses its "+" below, so a row must
                // mention both Viewer and Load and must not mention Timer.
                var removeLoggers = loggers.Where(x => x.StartsWith("-")).Select(x => x.Substring(1)).ToList();
                if (removeLoggers.Any())
                {
                    rows = rows.Where(x => !x.Logger.ContainsIgnoreCase(removeLoggers) && !x.Message.ContainsIgnoreCase(removeLoggers) || tempRememberedLines.Contains(x.RowNumber));
                }

                var normalLoggers = loggers.Where(x => !x.StartsWith("-")).ToList();
                if (normalLoggers.Any())
                {
                    if (logger.StartsWith("+"))
                    {
                        for (int i = 0; i < normalLoggers.Count; i++)
                        {
                            // The entry is copied into a local because Where runs lazily. A lambda
                            // that read loggers[i] would run after the loop has finished, when i
                            // equals loggers.Count. With the local, each Where keeps its own
                            // entry, and because the filters are chained, every "+" entry must
                            // match. The "-" entries are left to the exclusion above.
                            string tempLogger = i == 0 ? normalLoggers[0].Substring(1) : normalLoggers[i];
                            rows = rows.Where(x => x.Logger.ContainsIgnoreCase(tempLogger) || x.Message.ContainsIgnoreCase(tempLogger) || tempRememberedLines.Contains(x.RowNumber));
                        }
                    }
                    else
                    {
                        rows = rows.Where(x => x.Logger.ContainsIgnoreCase(normalLoggers) || x.Message.ContainsIgnoreCase(normalLoggers) || tempRememberedLines.Contains(x.RowNumber));
                    }
                }
            }

            if (!thread.IsNullOrWhiteSpace() && !thread.EqualsIgnoreCase("ALL"))
            {
                // Thread names are compared exactly, case-sensitive and untrimmed, so "1, 2"
                // matches thread "1" but not "2".
                var threads = !thread.Contains(",") ? new List<string> { thread } : thread.Split(',').ToList();
                rows = rows.Where(x => threads.Contains(x.Thread));
            }

            if (forceCheckForLogLevels)
            {
                // Levels are compared through ContainsIgnoreCaseTrim against the chosen list.
                rows = rows.Where(x => logLevels.ContainsIgnoreCaseTrim(x.Level));
            }

            return rows;
        }

        /// <summary>
        /// Splits comma-separated text in which a field inside double quotes may contain commas.
        /// Each match has leading commas removed and, with trim, surrounding spaces. Example: a,
        /// "b,c" gives a and b,c.
        /// </summary>
        private static IEnumerable<string> SplitCsv(string input, bool trim)
        {
            var csvSplit = new Regex("((?<=\")[^\"]*(?=\"(,|$)+)|(?<=,|^)[^,\"]*(?=,|$))", RegexOptions.Compiled);
            foreach (Match match in csvSplit.Matches(input))
            {
                var curr = match.Value.TrimStart(',');
                if (trim)
                {
                    curr = curr.Trim();
                }

                yield return curr;
            }
        }

        /// <summary>
        /// Scales the grid and header fonts up or down by 1.5, so one increase followed by one
        /// decrease returns to the start: 12pt becomes 18pt and then 12pt again.
        /// </summary>
        public void ChangeFontSize(bool increase)
        {
            var font = dataGridView1.DefaultCellStyle.Font;
            float modifier = increase ? 1.5f : (1 / 1.5f);
            dataGridView1.DefaultCellStyle.Font = new Font(font.FontFamily, font.Size * modifier);
            font = dataGridView1.ColumnHeadersDefaultCellStyle.Font;
            dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(font.FontFamily, font.Size * modifier);
            ResizeRowsAndColumns(modifier);
        }

        /// <summary>
        /// Rows are always re-fitted to the new font. Columns are widened only when growing, and
        /// only if the widened displayed total stays below 95% of the grid width; shrinking never
        /// narrows them. Example: in a 1000-pixel grid, 600 pixels of displayed columns grow to
        /// 900, but 700 pixels (1050 after scaling) stay as they are.
        /// </summary>
        private void ResizeRowsAndColumns(float multiplyNumber)
        {
            // will do above previous resizes
            this.dataGridView1.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
            if (multiplyNumber > 1.0f) // don't make it smaller
            {
                var width = dataGridView1.Columns.GetColumnsWidth(DataGridViewElementStates.Displayed);
                double ninetyFivePercentOfWidth = dataGridView1.Width * .95;
                // multiple the current width by next multiply number to see if it would be more than the number so you don't go too large
                if (multiplyNumber < 1 || width * multiplyNumber < ninetyFivePercentOfWidth)
                {
                    for (int i = 0; i < dataGridView1.Columns.Count; i++)
                    {
                        var c = dataGridView1.Columns[i];
                        // if increasing, can only do it if increase would bring total width of displayed columns to 95% or less of width of dataGridView
                        if (c.Visible)
                        {
                            c.Width = (int)(c.Width * multiplyNumber);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handling the event, even with an empty body, stops the grid from showing its default
        /// error dialog; data errors are dropped.
        /// </summary>
        private void HandleDataGridView1DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        // Just is event to reformat time timestamp that are in UTC, Unix time
        private void HandleDataGridView1CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // ColumnIndex is the collection index from the designer, not the display position, so
            // index 2 stays the timestamp column even after the user drags columns around.
            // DateTime values are shown in local time, and ToLocalTime treats an Unspecified kind
            // as UTC. Long values are read as Unix time through FromUnixTime.
            if (e.ColumnIndex == 2)
            {
                DateTime parsedDate;
                var val = e.Value;
                if (val is DateTime)
                {
                    parsedDate = (DateTime)val;
                    e.Value = (this._currentTimeZone == null ? parsedDate.ToLocalTime() : TimeZoneInfo.ConvertTime(parsedDate, this._currentTimeZone)).ToString(DateFormat);
                }
                else if (val is long)
                {
                    var theUnixTime = (long)val;
                    e.Value = (this._currentTimeZone == null ? FromUnixTime(theUnixTime) : TimeZoneInfo.ConvertTime(FromUnixTime(theUnixTime), this._currentTimeZone)).ToString(DateFormat);
                }
            }
        }

        /// <summary>
        /// Values above 2,000,000,000 are treated as milliseconds and divided by 1000, which drops
        /// the millisecond part. Example: 1,600,000,000,500 becomes 1,600,000,000 seconds. The
        /// result is in local time.
        /// </summary>
        public static DateTime FromUnixTime(long unixTime)
        {
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            if (unixTime > 2000000000) // if more seconds than should be, must be in milliseconds
            {
                unixTime = unixTime / 1000;
                return date.AddSeconds(unixTime).ToLocalTime();
            }
            return date.AddSeconds(unixTime).ToLocalTime();
        }

        /// <summary>
        /// Rebuilds the menu on each right-click, so the items reflect the filters and remembered
        /// lines at that moment. A click on a column header (row -1) gives an empty menu. The
        /// filter items act on the current row and then raise the matching event for listeners.
        /// </summary>
        private void HandleDataGridView1CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var contextMenu = new ContextMenu();
                if (e.RowIndex >= 0)
                {
                    contextMenu.MenuItems.Add(new MenuItem("Set As Start Time", delegate { SetSelectedAsStartTime(); }));
                    contextMenu.MenuItems.Add(new MenuItem("Copy", delegate { CopySelectedRowsToClipboard(); }));
                    contextMenu.MenuItems.Add(new MenuItem("Export Rows", delegate { ExportSelectedRows(); }));
                    contextMenu.MenuItems.Add(new MenuItem("Filter Logger", delegate
                    {
                        var currentRow = GetCurrentRow();
                        if (currentRow != null)
                        {
                            FilterLogger(currentRow.Logger);
                            OnFilteredByLogger(currentRow.Logger);
                        }
                    }));
                    // Clear Logger Filter is offered only when a logger filter other than ALL is
                    // stored.
                    if (!string.IsNullOrEmpty(this._currentLoggerFilter) && !this._currentLoggerFilter.EqualsIgnoreCaseTrim("ALL"))
                    {
                        contextMenu.MenuItems.Add(new MenuItem("Clear Logger Filter", delegate
                        {
                            FilterLogger(null);
                            OnFilteredByLogger(null);
                        }));
                    }

                    contextMenu.MenuItems.Add(new MenuItem("Filter Thread", delegate
                    {
                        var currentRow = GetCurrentRow();
                        if (currentRow != null)
                        {
                            FilterThread(currentRow.Thread);
                            OnFilteredByThread(currentRow.Thread);
                        }
                    }));
                    if (!string.IsNullOrEmpty(this._currentThreadFilter))
                    {
                        contextMenu.MenuItems.Add(new MenuItem("Clear Thread Filter", delegate
                        {
                            FilterThread(null);
                            OnFilteredByThread(null);
                        }));
                    }

                    contextMenu.MenuItems.Add(new MenuItem("Remember Lines With Logger + Message", delegate
                    {
                        AddRememberedLines(GetSelectedRows(checkCellsToo: true));
                    }));
                    contextMenu.MenuItems.Add(new MenuItem("Remember Line With User Comment", delegate
                    {
                        // A blank or cancelled comment adds nothing, but still marks the
                        // remembered lines as changed.
                        var currentRow = GetCurrentRow();
                        if (currentRow != null)
                        {
                            var comment = Microsoft.VisualBasic.Interaction.InputBox("Enter a comment", "Remember Line Comment");
                            if (comment.IsNotNullOrWhiteSpaceTrimmed())
                            {
                                RememberedLines.Add(new RememberedLine(currentRow.RowNumber, comment));
                            }

                            RememberedLinesLastChangedOn = DateTime.Now;
                        }
                    }));
                    if (RememberedLines.Any())
                    {
                        var goToRememberedLinesSubMenu = new MenuItem("Go To Remembered Line");
                        contextMenu.MenuItems.Add(goToRememberedLinesSubMenu);
                        // Each menu item captures its own loop variable, so each item jumps to its
                        // own line number.
                        foreach (var item in RememberedLines.OrderBy(x => x.LineNumber))
                        {
                            goToRememberedLinesSubMenu.MenuItems.Add(new MenuItem("Line " + item.LineNumber + (item.Comment != null ? " " + item.Comment : ""), delegate
                            {
                                GoToRowNumber(item.LineNumber, false);
                            }));
                        }

                        contextMenu.MenuItems.Add(new MenuItem("Clear Remembered Lines", delegate
                        {
                            RememberedLines.Clear();
                            RememberedLinesLastChangedOn = DateTime.Now;
                        }));
                        contextMenu.MenuItems.Add(new MenuItem("Save Remembered Lines", delegate
                        {
                            SaveRememberedLines();
                        }));
                    }

                    // want to give this option even if no remembered lines, can make edits then become remembered lines
                    contextMenu.MenuItems.Add(new MenuItem("Load Remembered Lines", delegate
                    {
                        LoadRememberedLines();
                    }));
                    // Only rows with a FilePath, such as those gathered by SearchFolder, get Go To
                    // File. The path is captured now, but the row number is read when the item is
                    // clicked.
                    var filePath = GetCurrentRow()?.FilePath;
                    if (filePath.IsNotNullOrWhiteSpaceTrimmed())
                    {
                        var goToFileMenuItem = new MenuItem("Go To File", delegate
                        {
                            TheMainForm.ShowFile(filePath, GetCurrentRow().RowNumber);
                        });
                        contextMenu.MenuItems.Add(goToFileMenuItem);
                    }
                }

                // e.X and e.Y are relative to the clicked cell, so the cell's rectangle offset
                // converts them to form coordinates. The menu is shown once the grid has handled
                // the click, because Mono's grid reads the clicked cell again after this handler
                // and a filter chosen in the menu may have removed that row.
                var rect = dataGridView1.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                BeginInvoke(new Action(() => contextMenu.Show(this, new Point(rect.Left + e.X, rect.Top + e.Y))));
            }
        }

        /// <summary>
        /// Materialises the sequence once and skips null entries. A null or empty input changes
        /// nothing, not even the changed time.
        /// </summary>
        private void AddRememberedLines(IEnumerable<LogEvent> logEvents)
        {
            if (logEvents == null)
            {
                return;
            }

            var rows = logEvents.ToList();
            if (!rows.Any())
            {
                return;
            }

            rows.Where(x => x != null).ForEach(AddRememberedLine);
        }

        /// <summary>
        /// The summary is the last dot-separated part of the logger plus the message cut to 100
        /// characters. Example: logger A.B.Viewer with a 150-character message gives "Viewer: "
        /// followed by its first 100 characters and "...". A logger without a dot adds no prefix.
        /// </summary>
        private void AddRememberedLine(LogEvent currentRow)
        {
            var message = currentRow.Message != null ?
                (currentRow.Message.Length > 100 ? currentRow.Message.Substring(0, 100) + "..." : currentRow.Message) : string.Empty;

            // like to use the class not full name
            message = (currentRow.Logger.ContainsIgnoreCase(".") ? (currentRow.Logger.Substring(currentRow.Logger.LastIndexOf(".") + 1) + ": ") : string.Empty) + message;

            RememberedLines.Add(new RememberedLine(currentRow.RowNumber, message));
            RememberedLinesLastChangedOn = DateTime.Now;
        }

        /// <summary>
        /// Returns only a file name: app.xml gives app-comment.xml. Callers supply the folder.
        /// </summary>
        private string GetDefaultCommentFilePath(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath) + "-comment" + Path.GetExtension(filePath);
        }

        /// <summary>
        /// Offers the default comment file next to the log and writes the lines sorted by line
        /// number. LoadRememberedLinesCore reads the same format, and BindDataWithFile finds the
        /// default name automatically the next time the log is opened.
        /// </summary>
        public void SaveRememberedLines()
        {
            try
            {
                var saveFileDialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*" };
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.FileName);
                    var fileName = GetDefaultCommentFilePath(this.FileName);
                    saveFileDialog.FileName = fileName;
                }

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    var serializer = new Common.XmlSerialization.SimpleXmlSerializer<RememberedLine>();
                    serializer.SerializeListToFile(RememberedLines.OrderBy(x => x.LineNumber).ToList(), saveFileDialog.FileName, null);
                    RememberedLinesLastChangedOn = DateTime.Now;
                    RememberedLinesLastSavedOn = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Starts the dialog in the log's folder when the form has a file name.
        /// </summary>
        private void LoadRememberedLines()
        {
            try
            {
                var openFileDialog = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*" };
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(this.FileName);
                }

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    LoadRememberedLinesCore(openFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Adds the file's lines to the current ones and stamps both times, so the loaded state
        /// counts as saved.
        /// </summary>
        private void LoadRememberedLinesCore(string fileName)
        {
            var serializer = new Common.XmlSerialization.SimpleXmlSerializer<RememberedLine>();
            var rememberedLines = serializer.DeserializeList(fileName);
            RememberedLines.AddItems(rememberedLines);
            RememberedLinesLastChangedOn = DateTime.Now;
            RememberedLinesLastSavedOn = DateTime.Now;
        }

        /// <summary>
        /// Setting the property reapplies the stored filters at once, so the grid reflects the
        /// change immediately.
        /// </summary>
        public bool IncludeRememberedLinesInFilterCheckBox
        {
            get { return _includeRememberedLinesInFilterCheckBox; }
            set
            {
                _includeRememberedLinesInFilterCheckBox = value;
                FilterLoggerAndThread(this._currentLoggerFilter, this._currentThreadFilter, this._currentLogLevelFilter);
            }
        }

        private void OnFilteredByThread(string thread)
        {
            FilteredByThread?.Invoke(this, thread);
        }

        private void OnFilteredByLogger(string logger)
        {
            FilteredByLogger?.Invoke(this, logger);
        }

        /// <summary>
        /// The first selected whole row in grid order, or null; selected cells alone do not count.
        /// </summary>
        private LogEvent GetSelectedRow()
        {
            var result = GetSelectedRows();
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Tries the current row first, then the current cell's row. Null when the grid has neither
        /// or the row is not a LogEvent.
        /// </summary>
        private LogEvent GetCurrentRow()
        {
            if (dataGridView1.CurrentRow != null)
            {
                return GetLogEventRow(dataGridView1.CurrentRow);
            }

            if (dataGridView1.CurrentCell != null)
            {
                return GetLogEventRow(dataGridView1.CurrentCell.OwningRow);
            }

            return null;
        }

        /// <summary>
        /// Whole selected rows take priority. Only when none are selected and checkCellsToo is set
        /// are the owning rows of selected cells used, each once. Results follow grid order, not
        /// selection order, and rows not bound to a LogEvent are skipped.
        /// </summary>
        private IList<LogEvent> GetSelectedRows(bool checkCellsToo = false)
        {
            var result = new List<LogEvent>();
            IList<DataGridViewRow> dataGridViewRows = null;
            if (dataGridView1.SelectedRows.Count > 0)
            {
                dataGridViewRows = dataGridView1.SelectedRows.Cast<DataGridViewRow>().ToList();
            }
            else if (checkCellsToo && dataGridView1.SelectedCells.Count > 0)
            {
                dataGridViewRows = new List<DataGridViewRow>();
                foreach (var cell in dataGridView1.SelectedCells.Cast<DataGridViewCell>())
                {
                    if (!dataGridViewRows.Contains(cell.OwningRow))
                    {
                        dataGridViewRows.Add(cell.OwningRow);
                    }
                }
            }

            if (dataGridViewRows != null && dataGridViewRows.Count > 0)
            {
                foreach (var row in dataGridViewRows.OrderBy(x => x.Index))
                {
                    var logEvent = row.DataBoundItem as LogEvent;
                    if (logEvent != null)
                    {
                        result.Add(logEvent);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Exports only whole selected rows, in grid order, through the shared serializer.
        /// </summary>
        private void ExportSelectedRows()
        {
            try
            {
                var allSelectedRows = GetSelectedRows();
                if (allSelectedRows == null || allSelectedRows.Count == 0)
                {
                    MessageBox.Show("No rows selected");
                    return;
                }

                var saveFileDialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*" };
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.FileName);
                }

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    var serializingRows = new List<LogEvent>();
                    foreach (var row in allSelectedRows)
                    {
                        serializingRows.Add(row);
                    }

                    Log4NetFileSerializer.SerializeListToFile(serializingRows, saveFileDialog.FileName, "LogEvents");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Exception Exporting Selected Rows");
            }
        }

        /// <summary>
        /// Same text as the row-header double-click.
        /// </summary>
        private void HandleDataGridView1CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            MessageBox.Show(GetSelectedText());
        }

        /// <summary>
        /// Key codes are compared whole: letter codes share bits, so a bit mask test such as
        /// Keys.F would also match G, N, O, V, W and some function keys.
        /// </summary>
        public void HandleKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.O)
            {
                TheMainForm.ShowOpenFileDialog();
            }
            else if (e.Control && e.KeyCode == Keys.G)
            {
                // Uses nearest matching, so a line hidden by a filter lands on the next shown line
                // with a greater number.
                var lineNumberText = Microsoft.VisualBasic.Interaction.InputBox("Please enter a line number to go:", "Go To Line Number");
                int lineNumber;
                if (!string.IsNullOrWhiteSpace(lineNumberText) && int.TryParse(lineNumberText, out lineNumber))
                {
                    GoToRowNumber(lineNumber, true);
                }
            }
            else if (e.Control && e.KeyCode == Keys.F)
            {
                // This branch must stay before the plain F test, which ignores modifiers and would
                // otherwise also catch Ctrl+F.
                TheMainForm.SetSearchToolStripComboBoxFocused();
            }
            else if (e.KeyCode == Keys.F)
            {
                TheMainForm.Search(!e.Shift);
            }
        }

        /// <summary>
        /// Same as GoToNextError, walking upward.
        /// </summary>
        public void GoToPrevError()
        {
            SearchOrGoToNextErrorCore((string)null, true, true);
        }

        /// <summary>
        /// A right-click offers column visibility options. A left click sorts the rows currently
        /// bound, so any filter stays applied. The column is found by header text; the User column
        /// has no entry and shows the unknown-column message. The previously selected event is
        /// reselected by RowNumber after sorting.
        /// </summary>
        private void HandleDataGridView1ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var contextMenu = new ContextMenu();
                contextMenu.MenuItems.Add(new MenuItem("Hide", delegate { dataGridView1.Columns[e.ColumnIndex].Visible = false; }));
                contextMenu.MenuItems.Add(new MenuItem("Show All", delegate
                {
                    for (int i = 0; i < dataGridView1.Columns.Count; i++)
                    {
                        dataGridView1.Columns[i].Visible = true;
                    }
                }));
                contextMenu.MenuItems.Add(new MenuItem("Only Message + TimeDIff", delegate
                {
                    for (int i = 0; i < dataGridView1.Columns.Count; i++)
                    {
                        // Keeps the message column, found by DataPropertyName, and the TimeDiff
                        // column, found by Name, and hides all others.
                        dataGridView1.Columns[i].Visible = dataGridView1.Columns[i].DataPropertyName.EqualsIgnoreCaseTrim("message") || dataGridView1.Columns[i].Name.EqualsIgnoreCaseTrim("timediff");
                    }
                }));
                var rect = dataGridView1.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                contextMenu.Show(this, new Point(rect.Left + e.X, rect.Top + e.Y));
                return;
            }

            var column = this.dataGridView1.Columns[e.ColumnIndex];
            if (column != null)
            {
                var dataSource = this.logEventBindingSource.DataSource as IList<LogEvent>;
                if (dataSource == null)
                {
                    return;
                }

                Func<LogEvent, object> sortFunc = null;
                if (column.HeaderText.EqualsIgnoreCaseTrim("#"))
                {
                    sortFunc = x => x.RowNumber;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("logger"))
                {
                    sortFunc = x => x.Logger;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("timestamp"))
                {
                    sortFunc = x => x.Timestamp;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("level"))
                {
                    sortFunc = x => x.Level;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("version"))
                {
                    sortFunc = x => x.Version;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("thread"))
                {
                    sortFunc = x => x.Thread;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("message"))
                {
                    sortFunc = x => x.Message;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("exception"))
                {
                    sortFunc = x => x.Exception;
                }
                else if (column.HeaderText.EqualsIgnoreCaseTrim("timediff"))
                {
                    sortFunc = x => x.TimeDiff;
                }
                else
                {
                    MessageBox.Show("Unknown column - can't sort: " + column.HeaderText);
                }

                if (sortFunc != null)
                {
                    var currentRow = GetSelectedRow() ?? GetLogEventRow(dataGridView1.CurrentRow);

                    // Example: clicking timestamp (index 2) again after an ascending sort on it
                    // gives desc true. Clicking level next starts ascending.
                    bool desc = e.ColumnIndex == _lastSortColumnIndex && !_lastSortDesc;
                    BindLogEventRows(desc ? dataSource.OrderByDescending(sortFunc) : dataSource.OrderBy(sortFunc));
                    _lastSortColumnIndex = e.ColumnIndex;
                    _lastSortDesc = desc;

                    if (currentRow != null)
                    {
                        GoToRowNumber(currentRow.RowNumber, false);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a remembered line for each event whose logger is listed in
        /// Constants.UserEnteredLogComments.
        /// </summary>
        public void HandleConvertUserEnteredToRememberedLines()
        {
            AddRememberedLines(TheLogEvents.Where(x => Constants.UserEnteredLogComments.Contains(x.Logger)));
        }

        /// <summary>
        /// Alternates between local display (null) and the zone named in the log. The text after
        /// "Current Time Zone: " is compared with each system zone's DisplayName through
        /// EqualsIgnoreCaseTrim, and with no match the zone stays null. Without such a line nothing
        /// is repainted.
        /// </summary>
        public void ToggleTimeZone()
        {
            try
            {
                if (this._currentTimeZone != null)
                {
                    this._currentTimeZone = null;
                }
                else
                {
                    // get timeZone from Log
                    var timeZoneLine =
                        TheLogEvents.FirstOrDefault(x => x.Message.StartsWith("Current Time Zone: "));

                    if (timeZoneLine == null)
                    {
                        // no time zone log, must be pre-Admin, just return as no time zone to set
                        return;
                    }

                    var timeZone = timeZoneLine.Message.Substring("Current Time Zone: ".Length);
                    this._currentTimeZone = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(x => x.DisplayName.EqualsIgnoreCaseTrim(timeZone));
                }

                // refresh now - just necessary for the 1 col
                dataGridView1.InvalidateColumn(2);
                UpdateChangeTimeZoneHeaderDisplay();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Error Changing Time Zone");
            }
        }

        /// <summary>
        /// A null TimeZoneInfo from the dialog leaves the zone unchanged. A chosen zone stays until
        /// the next toggle or reload.
        /// </summary>
        public void ChangeTimeZone()
        {
            var selectTimeZoneForm = new SelectTimeZoneForm();
            selectTimeZoneForm.ShowDialog(this);
            if (selectTimeZoneForm.TimeZoneInfo != null)
            {
                this._currentTimeZone = selectTimeZoneForm.TimeZoneInfo;

                // refresh now - just necessary for the 1 col
                dataGridView1.InvalidateColumn(2);
                UpdateChangeTimeZoneHeaderDisplay();
            }
        }

        /// <summary>
        /// Disposes the designer-created components, including the binding source, before the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. Column order fixes the indexes the handlers rely on: 1 is the logger
        /// column painted by CellPainting and 2 is the timestamp column formatted by
        /// CellFormatting. KeyPreview lets the form's KeyUp see keys before the grid does, and
        /// TimeDiff shows two decimals through the f2 format.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.dataGridView1 = new DataGridView();
            this.logEventBindingSource = new BindingSource(this.components);
            this.RowNumber = new DataGridViewTextBoxColumn();
            this.loggerDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.timestamp = new DataGridViewTextBoxColumn();
            this.levelDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.threadDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.messageDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.exception = new DataGridViewTextBoxColumn();
            this.TimeDiff = new DataGridViewTextBoxColumn();
            this.versionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.userDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((ISupportInitialize)(this.logEventBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                this.RowNumber,
                this.loggerDataGridViewTextBoxColumn,
                this.timestamp,
                this.levelDataGridViewTextBoxColumn,
                this.threadDataGridViewTextBoxColumn,
                this.messageDataGridViewTextBoxColumn,
                this.exception,
                this.TimeDiff,
                this.versionDataGridViewTextBoxColumn,
                this.userDataGridViewTextBoxColumn});
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.RowTemplate = new DataGridViewRow { Height = 24 };
            this.dataGridView1.Size = new Size(593, 351);
            this.dataGridView1.TabIndex = 2;
            this.dataGridView1.CellFormatting += new DataGridViewCellFormattingEventHandler(this.HandleDataGridView1CellFormatting);
            this.dataGridView1.CellMouseClick += new DataGridViewCellMouseEventHandler(this.HandleDataGridView1CellMouseClick);
            this.dataGridView1.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.HandleDataGridView1CellMouseDoubleClick);
            this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(this.HandleDataGridView1CellPainting);
            this.dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.HandleDataGridView1ColumnHeaderMouseClick);
            this.dataGridView1.DataError += new DataGridViewDataErrorEventHandler(this.HandleDataGridView1DataError);
            this.dataGridView1.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.HandleDataGridView1RowHeaderMouseDoubleClick);
            // 
            // logEventBindingSource
            // 
            this.logEventBindingSource.DataMember = "LogEvent";
            // 
            // RowNumber
            // 
            this.RowNumber.DataPropertyName = "RowNumber";
            this.RowNumber.HeaderText = "#";
            this.RowNumber.Name = "RowNumber";
            this.RowNumber.ReadOnly = true;
            this.RowNumber.Width = 75;
            // 
            // loggerDataGridViewTextBoxColumn
            // 
            this.loggerDataGridViewTextBoxColumn.DataPropertyName = "logger";
            this.loggerDataGridViewTextBoxColumn.HeaderText = "Logger";
            this.loggerDataGridViewTextBoxColumn.Name = "loggerDataGridViewTextBoxColumn";
            this.loggerDataGridViewTextBoxColumn.ReadOnly = true;
            this.loggerDataGridViewTextBoxColumn.Width = 150;
            // 
            // timestamp
            // 
            this.timestamp.DataPropertyName = "timestamp";
            this.timestamp.HeaderText = "timestamp";
            this.timestamp.Name = "timestamp";
            this.timestamp.ReadOnly = true;
            this.timestamp.Width = 175;
            // 
            // levelDataGridViewTextBoxColumn
            // 
            this.levelDataGridViewTextBoxColumn.DataPropertyName = "level";
            this.levelDataGridViewTextBoxColumn.FillWeight = 80F;
            this.levelDataGridViewTextBoxColumn.HeaderText = "level";
            this.levelDataGridViewTextBoxColumn.Name = "levelDataGridViewTextBoxColumn";
            this.levelDataGridViewTextBoxColumn.ReadOnly = true;
            this.levelDataGridViewTextBoxColumn.Width = 80;
            // 
            // threadDataGridViewTextBoxColumn
            // 
            this.threadDataGridViewTextBoxColumn.DataPropertyName = "thread";
            this.threadDataGridViewTextBoxColumn.HeaderText = "thread";
            this.threadDataGridViewTextBoxColumn.Name = "threadDataGridViewTextBoxColumn";
            this.threadDataGridViewTextBoxColumn.ReadOnly = true;
            this.threadDataGridViewTextBoxColumn.Width = 50;
            // 
            // messageDataGridViewTextBoxColumn
            // 
            this.messageDataGridViewTextBoxColumn.DataPropertyName = "message";
            this.messageDataGridViewTextBoxColumn.HeaderText = "message";
            this.messageDataGridViewTextBoxColumn.Name = "messageDataGridViewTextBoxColumn";
            this.messageDataGridViewTextBoxColumn.ReadOnly = true;
            this.messageDataGridViewTextBoxColumn.Width = 600;
            // 
            // exception
            // 
            this.exception.DataPropertyName = "exception";
            this.exception.HeaderText = "exception";
            this.exception.Name = "exception";
            this.exception.ReadOnly = true;
            this.exception.Width = 150;
            // 
            // TimeDiff
            // 
            this.TimeDiff.DataPropertyName = "TimeDiff";
            dataGridViewCellStyle3.Format = "f2";
            this.TimeDiff.DefaultCellStyle = dataGridViewCellStyle3;
            this.TimeDiff.HeaderText = "TimeDiff";
            this.TimeDiff.Name = "TimeDiff";
            this.TimeDiff.ReadOnly = true;
            this.TimeDiff.Width = 120;
            // 
            // versionDataGridViewTextBoxColumn
            // 
            this.versionDataGridViewTextBoxColumn.DataPropertyName = "version";
            this.versionDataGridViewTextBoxColumn.FillWeight = 80F;
            this.versionDataGridViewTextBoxColumn.HeaderText = "version";
            this.versionDataGridViewTextBoxColumn.Name = "versionDataGridViewTextBoxColumn";
            this.versionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // userDataGridViewTextBoxColumn
            // 
            this.userDataGridViewTextBoxColumn.DataPropertyName = "user";
            this.userDataGridViewTextBoxColumn.FillWeight = 80F;
            this.userDataGridViewTextBoxColumn.HeaderText = "User";
            this.userDataGridViewTextBoxColumn.Name = "userDataGridViewTextBoxColumn";
            this.userDataGridViewTextBoxColumn.ReadOnly = true;
            this.userDataGridViewTextBoxColumn.Visible = false;
            // 
            // LogForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(593, 351);
            this.Controls.Add(this.dataGridView1);
            this.KeyPreview = true;
            this.Name = "LogForm";
            this.Text = "LogForm";
            this.Activated += new EventHandler(this.HandleLogFormActivated);
            this.Load += new EventHandler(this.HandleLogFormLoad);
            this.KeyUp += new KeyEventHandler(this.HandleKeyUp);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            ((ISupportInitialize)(this.logEventBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
