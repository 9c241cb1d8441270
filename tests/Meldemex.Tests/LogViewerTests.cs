/*
 * UI tests that start the log viewer's MainForm on log files written into fresh temp folders. They
 * drive it through toolbar buttons, menu items and private handlers reached by reflection, and
 * read the outcome back from the grid, the list views and the settings. Start sets the
 * command-line files before MainForm is created, and every test closes and disposes the form, so a
 * later start restores what the last session kept. Each body runs inside Ui.Run, and Ui.Pump lets
 * pending window messages run after actions that open or close windows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Meldemex.Core.Utilities.Log4NetFileComparer;
using Meldemex.Core.Utilities.Log4NetFileComparer.Forms;
using Xunit;

namespace Meldemex.Tests
{
    /// <summary>
    /// Drives Log4NetFileComparer's MainForm and LogForm as a user would, under an X display.
    /// </summary>
    public class LogViewerTests
    {
        /// <summary>
        /// Each entry is logger|level|thread|message, as Ui.WriteLog takes it. The expected time
        /// differences in the tests assume the rows lie one second apart, as "3000.00" for row 3
        /// shows.
        /// </summary>
        private static readonly string[] StandardRows =
        {
            "App.Startup|INFO|UI|Application started",
            "App.Acquisition|DEBUG|7|Setting receptor state to: Acquiring, from: Ready",
            "App.Acquisition|DEBUG|7|Starting correction",
            "App.Acquisition|ERROR|7|FinishAcquisition start",
            "App.Acquisition|DEBUG|7|FinishAcquisition end",
            "Viewer.Draw|INFO|UI|send acq complete",
            "Viewer.Draw|DEBUG|UI|Time to SaveStudy: 10",
            "Viewer.Loader|INFO|UI|LoadStudy Start",
            "Viewer.Loader|WARN|9|LoadStudy End",
        };

        private static MainForm Start(params string[] files)
        {
            // The files must be set before MainForm is created. With none given, a start reopens
            // the files kept in settings, as the restart tests rely on.
            Program.CommandLineArgs = files;
            var mainForm = new MainForm();
            mainForm.Show();
            Ui.Pump();
            return mainForm;
        }

        /// <summary>
        /// Disposing and then pumping lets the teardown's window messages run before the next
        /// Start.
        /// </summary>
        private static void Close(MainForm mainForm)
        {
            mainForm.Close();
            mainForm.Dispose();
            Ui.Pump();
        }

        private static LogForm LogOf(MainForm mainForm, int index = 0)
        {
            return mainForm.MdiChildren.OfType<LogForm>().ElementAt(index);
        }

        private static T Field<T>(object target, string name)
        {
            // Walks up the base types because GetField with NonPublic does not return private
            // fields declared on a base class. A name found nowhere ends with a null BaseType and
            // a NullReferenceException.
            var type = target.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }

            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        private static void Call(object target, string name, params object[] args)
        {
            // Unlike Field, this searches only the runtime type, so the method must be declared
            // there.
            target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static DataGridView Grid(LogForm logForm)
        {
            return Field<DataGridView>(logForm, "dataGridView1");
        }

        private static List<string> Cells(LogForm logForm, string columnName)
        {
            // FormattedValue makes comparisons see what the grid shows, for example TimeDiff as
            // "2500.00" and timestamps in LogForm.DateFormat.
            return Grid(logForm).Rows.Cast<DataGridViewRow>().Select(x => x.Cells[columnName].FormattedValue?.ToString()).ToList();
        }

        private static List<int> RowNumbers(LogForm logForm)
        {
            return Cells(logForm, "RowNumber").Select(int.Parse).ToList();
        }

        private static int CurrentRowNumber(LogForm logForm)
        {
            // The row number is read from the log event behind the current row, so it stays valid
            // after filtering or sorting changes grid positions.
            return logForm.GetLogEventRow(Grid(logForm).CurrentRow).RowNumber;
        }

        private static void Select(LogForm logForm, params int[] rowIndexes)
        {
            var grid = Grid(logForm);
            grid.ClearSelection();
            // CurrentCell is set before the rows are marked, because setting it changes the
            // selection. The first index becomes the current row, and all the given rows end up
            // selected.
            grid.CurrentCell = grid[1, rowIndexes[0]];
            foreach (var rowIndex in rowIndexes)
            {
                grid.Rows[rowIndex].Selected = true;
            }
        }

        [Fact]
        public void OpensBothFileShapesFromTheCommandLineAndTheOpenDialog()
        {
            Ui.Run(() =>
            {
                var folder = Ui.NewFolder();
                var lines = Ui.WriteLog(folder, "lines.xml", StandardRows);
                var document = Path.Combine(folder, "export.xml");
                // The second file uses the exported data-set shape, with a namespace and version
                // attributes, so both shapes go through the same open path.
                File.WriteAllText(document, "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Log4NetEventsDataSet xmlns=\"http://tempuri.org/Log4NetEvents.xsd\">\n"
                    + "<LogEvent logger=\"Export.One\" timestamp=\"2024-03-01T10:00:00.000Z\" level=\"INFO\" thread=\"1\" version=\"2.0\"><message>first</message></LogEvent>\n"
                    + "<LogEvent logger=\"Export.Two\" timestamp=\"2024-03-01T10:00:02.500Z\" level=\"INFO\" thread=\"1\" version=\"2.1\"><message>second</message></LogEvent>\n</Log4NetEventsDataSet>");

                var mainForm = Start(lines);
                var first = LogOf(mainForm);
                // A single log opens maximised. Its title is the folder and file name followed by
                // the versions found in the file, in brackets.
                Assert.Equal(FormWindowState.Maximized, first.WindowState);
                Assert.Equal(Path.Combine(Path.GetFileName(folder), "lines.xml") + " (1.2.0)", first.Text);
                Assert.Equal(Enumerable.Range(0, 9).ToList(), RowNumbers(first));
                Assert.Equal("send acq complete", Cells(first, "messageDataGridViewTextBoxColumn")[5]);

                // The answer is queued before the click because the Open dialog is modal and would
                // otherwise block it.
                Ui.AnswerNextDialog("Open", document);
                Field<ToolStripButton>(mainForm, "openToolStripButton").PerformClick();
                Ui.Pump();
                var second = LogOf(mainForm, 1);
                // Dropping the export a second time opens it as a third log, which is closed again
                // before the layout checks.
                var dropped = new DataObject(DataFormats.FileDrop, new[] { document, lines + ".txt" });
                Call(mainForm, "HandleMainFormDragDrop", mainForm, new DragEventArgs(dropped, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
                Assert.Equal(document, LogOf(mainForm, 2).FileName);
                LogOf(mainForm, 2).Close();
                Ui.Pump();
                Assert.Equal(Path.Combine(Path.GetFileName(folder), "export.xml") + " (2.0, 2.1)", second.Text);
                Assert.Equal(new[] { "Export.One", "Export.Two" }, Cells(second, "loggerDataGridViewTextBoxColumn"));
                // Time differences start at the first row, so the event 2.5 seconds later shows
                // 2500.00.
                Assert.Equal(new[] { "0.00", "2500.00" }, Cells(second, "TimeDiff"));
                // With more than one log open, every child is back in Normal state and the logs
                // sit side by side, hence the different Left values.
                Assert.All(mainForm.MdiChildren, x => Assert.Equal(FormWindowState.Normal, x.WindowState));
                Assert.NotEqual(first.Left, second.Left);
                Close(mainForm);
            });
        }

        [Fact]
        public void TimeDiffStartsAtTheFirstRowOrTheChosenRow()
        {
            Ui.Run(() =>
            {
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", StandardRows));
                var logForm = LogOf(mainForm);
                // With no base row chosen, TimeDiff is measured from row 0, so row 3 shows three
                // seconds.
                Assert.Equal("3000.00", Cells(logForm, "TimeDiff")[3]);

                // With row 2 as the base, the rows before it turn negative.
                Select(logForm, 2);
                Field<ToolStripButton>(mainForm, "setSelectedTimeToolStripButton").PerformClick();
                Assert.Equal(new[] { "-2000.00", "-1000.00", "0.00" }, Cells(logForm, "TimeDiff").Take(3));
                Close(mainForm);
            });
        }

        [Fact]
        public void FiltersByLoggerRulesThreadAndLevel()
        {
            Ui.Run(() =>
            {
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", StandardRows));
                var logForm = LogOf(mainForm);
                var loggerBox = Field<ToolStripComboBox>(mainForm, "loggerToolStripComboBox");
                var filterButton = Field<ToolStripButton>(mainForm, "filterToolStripButton");
                void FilterLogger(string text)
                {
                    loggerBox.Text = text;
                    filterButton.PerformClick();
                }

                // A comma list without signs keeps the rows whose logger or message contains any
                // term, ignoring case. "correction" matches row 2's message, and "Loader" matches
                // rows 7 and 8.
                FilterLogger("Loader,correction");
                Assert.Equal(new[] { 2, 7, 8 }, RowNumbers(logForm));
                // The applied filter text is kept in the drop-down list.
                Assert.Contains("Loader,correction", loggerBox.Items.Cast<string>());

                // A "+" term must match. Only rows matching "Viewer" that also contain "Study"
                // remain, so row 5 ("send acq complete") drops out and row 6 ("SaveStudy") stays.
                FilterLogger("+Viewer,Study");
                Assert.Equal(new[] { 6, 7, 8 }, RowNumbers(logForm));
                // A "-" term excludes its matches, so the Draw row 6 goes as well.
                FilterLogger("+Viewer,-Draw,Study");
                Assert.Equal(new[] { 7, 8 }, RowNumbers(logForm));

                // Viewer with Draw excluded leaves only the two Loader rows.
                FilterLogger("Viewer,-Draw");
                Assert.Equal(new[] { 7, 8 }, RowNumbers(logForm));

                // The current row lies past the end of each shorter result, and is kept or the
                // nearest higher row is chosen.
                FilterLogger("ALL");
                // Row 4 is current before the thread filter, and the filter keeps rows 1 to 4, the
                // rows on thread 7.
                Select(logForm, 4);
                Field<ToolStripComboBox>(mainForm, "threadsToolStripComboBox").Text = "7";
                Field<ToolStripButton>(mainForm, "filterThreadToolStripButton").PerformClick();
                Assert.Equal(new[] { 1, 2, 3, 4 }, RowNumbers(logForm));
                Assert.Equal(4, CurrentRowNumber(logForm));

                Select(logForm, 1);
                // Ticking the box filters at once, with no button. Only row 3 is at Error level.
                Field<IList<CheckBox>>(mainForm, "_levelCheckBoxes").Single(x => x.Text == "Error").Checked = true;
                Assert.Equal(new[] { 3 }, RowNumbers(logForm));
                Assert.Equal(3, CurrentRowNumber(logForm));
                Close(mainForm);

                // Before any log has filled the logger list, typed text still goes into it.
                Core.Utilities.Log4NetFileComparer.Properties.Settings.Default.LastOpenFiles = string.Empty;
                // With LastOpenFiles cleared on the line above, this start opens no log, so the
                // logger list begins empty.
                mainForm = Start();
                loggerBox = Field<ToolStripComboBox>(mainForm, "loggerToolStripComboBox");
                filterButton = Field<ToolStripButton>(mainForm, "filterToolStripButton");
                FilterLogger("Loader");
                Assert.Equal(new[] { "Loader" }, loggerBox.Items.Cast<string>());
                Close(mainForm);
            });
        }

        [Fact]
        public void SearchesAndGoesToErrorsTopAndBottom()
        {
            Ui.Run(() =>
            {
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", StandardRows));
                var logForm = LogOf(mainForm);
                Select(logForm, 0);
                var searchBox = Field<ToolStripComboBox>(mainForm, "searchToolStripComboBox");
                // Search ignores case. Going down from row 0, "loadstudy" first finds row 7, and
                // the term is put at the top of the search list.
                searchBox.Text = "loadstudy";
                Field<ToolStripButton>(mainForm, "searchToolStripButton").PerformClick();
                Assert.Equal(7, CurrentRowNumber(logForm));
                Assert.Equal("loadstudy", searchBox.Items[0]);

                // The previous-exception button goes up to the nearest Error row, row 3.
                Field<ToolStripButton>(mainForm, "prevExceptionToolStripButton").PerformClick();
                Assert.Equal(3, CurrentRowNumber(logForm));

                Field<ToolStripButton>(mainForm, "goToBottomToolStripButton").PerformClick();
                Assert.Equal(8, CurrentRowNumber(logForm));
                // Search up reuses the term still in the box, going from the bottom row 8 to row
                // 7.
                Field<ToolStripButton>(mainForm, "searchUpToolStripButton").PerformClick();
                Assert.Equal(7, CurrentRowNumber(logForm));
                Field<ToolStripButton>(mainForm, "goToTopToolStripButton").PerformClick();
                Assert.Equal(0, CurrentRowNumber(logForm));
                // The next-exception button, going down from the top, lands on row 3 again.
                Field<ToolStripButton>(mainForm, "nextExceptionToolStripButton").PerformClick();
                Assert.Equal(3, CurrentRowNumber(logForm));

                // Only F searches, Shift+F downwards; Shift+V, which holds F's key bits, does not.
                logForm.HandleKeyUp(logForm, new KeyEventArgs(Keys.Shift | Keys.V));
                Assert.Equal(3, CurrentRowNumber(logForm));
                // Shift+F searches downward from row 3 to the next LoadStudy row, row 7.
                logForm.HandleKeyUp(logForm, new KeyEventArgs(Keys.Shift | Keys.F));
                Assert.Equal(7, CurrentRowNumber(logForm));

                // Bottom is the last row shown while a filter is on.
                Field<ToolStripComboBox>(mainForm, "loggerToolStripComboBox").Text = "Viewer";
                // The Viewer filter leaves rows 5 to 8, so bottom means row number 8, not the last
                // grid index of the unfiltered log.
                Field<ToolStripButton>(mainForm, "filterToolStripButton").PerformClick();
                Field<ToolStripButton>(mainForm, "goToBottomToolStripButton").PerformClick();
                Assert.Equal(8, CurrentRowNumber(logForm));
                Close(mainForm);
            });
        }

        [Fact]
        public void CalculatesCaptureTimesAndMenuRangesThatLeadBackToTheLog()
        {
            Ui.Run(() =>
            {
                // An extra "Saving study and showing real image" row goes in at position 6. This
                // pushes the later standard rows down by one, so the loader rows become 8 and 9.
                var rows = StandardRows.Take(6).Concat(new[] { "Viewer.Draw|INFO|UI|Saving study and showing real image for: 1" }).Concat(StandardRows.Skip(6));
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", rows.ToArray()));
                var logForm = LogOf(mainForm);
                Field<ToolStripButton>(mainForm, "calculateCaptureTimeToolStripButton").PerformClick();
                Ui.Pump();
                // Capture-time results open in their own AcquisitionCalculatedTimesResultsForm,
                // with one row for the single acquisition in the log.
                var acquisitionForm = mainForm.MdiChildren.OfType<AcquisitionCalculatedTimesResultsForm>().Single();
                var acquisitionRows = Field<ListView>(acquisitionForm, "resultsListView").Items;
                Assert.Single(acquisitionRows);
                // The fourth column holds the result's ToString summary, where an empty field
                // follows a name with no value. The window is placed to the right of the log.
                Assert.Equal("Total: 6000, Download: 1000.00, Correction: 1000.00, FinishAcq: 1000.00, 1st Image: 1000.00, 2nd Image: , ShowPreview: , ShowFull: 1000.00", acquisitionRows[0].SubItems[3].Text);
                Assert.True(acquisitionForm.Left >= logForm.Width);

                // The log is made active again before the second calculation, because the
                // acquisition results window is now the active child.
                logForm.Activate();
                Field<ToolStripMenuItem>(mainForm, "calculateImageLoadTimeToolStripMenuItem").PerformClick();
                Ui.Pump();
                // OfType also returns subclasses, so the plain results form is told apart by
                // excluding the acquisition one.
                var resultsForm = mainForm.MdiChildren.OfType<CalculateTimesResultsForm>().Single(x => !(x is AcquisitionCalculatedTimesResultsForm));
                var results = Field<ListView>(resultsForm, "resultsListView");
                Assert.Equal(new[] { "1", "1000.00" }, new[] { results.Items[0].SubItems[0].Text, results.Items[0].SubItems[3].Text });

                // The range starts at LoadStudy Start, row 8, so selecting it moves the log there
                // and that row's TimeDiff becomes 0.00.
                results.Items[0].Selected = true;
                Assert.Equal(8, CurrentRowNumber(logForm));
                Assert.Equal("0.00", Cells(logForm, "TimeDiff")[8]);
                Close(mainForm);
            });
        }

        [Fact]
        public void ChecksReusedMemoryForBuffersHandedOutTwice()
        {
            Ui.Run(() =>
            {
                // Only rows from this logger are replayed; the "Other" row, with an address never
                // added, must not add a second line.
                const string logger = "Meldemex.Core.AppCommon.MemoryHelper";
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml",
                    logger + "|DEBUG|1|Adding to memory pool byte array of size 100, pointer addr: 7f01, info: a",
                    logger + "|DEBUG|1|Using memory pool for byte array of size: 100, pointer addr: 7f01, info: b",
                    logger + "|DEBUG|1|Using memory pool for byte array of size: 100, pointer addr: 7f01, info: c",
                    "Other|DEBUG|1|Using memory pool for byte array of size: 5, pointer addr: 9, info: d"));
                var result = new ReusableMemoryChecker().CheckMemoryFor(LogOf(mainForm).TheLogEvents);
                // 7f01 is added once and then handed out twice. The second hand-out, at row 2,
                // finds it already gone from the pool and is the only line reported.
                Assert.Equal("Row 2: byte array of size 100, pointer addr: 7f01 was handed out from the memory pool without being in it", result.Trim());
                Close(mainForm);
            });
        }

        [Fact]
        public void RemembersLinesSavesThemAndLoadsThemWithTheLog()
        {
            Ui.Run(() =>
            {
                var log = Ui.WriteLog(Ui.NewFolder(), "log.xml", StandardRows.Concat(new[] { "Meldemex.Core.UserEntered|INFO|UI|checked by me" }).ToArray());
                var mainForm = Start(log);
                var logForm = LogOf(mainForm);
                Select(logForm, 3, 5);
                // The private AddRememberedLines builds each comment from the last part of the
                // logger name and the message, as the expected "Acquisition: FinishAcquisition
                // start" shows.
                Call(logForm, "AddRememberedLines", logForm.TheLogEvents.Where(x => x.RowNumber == 3 || x.RowNumber == 5));
                Field<ToolStripMenuItem>(mainForm, "showRememberedLinesToolStripMenuItem").PerformClick();
                var rememberedLinesForm = mainForm.MdiChildren.OfType<RememberedLinesForm>().Single();
                // A line added straight to RememberedLines shows up in the open window, because
                // the window follows the collection.
                logForm.RememberedLines.Add(new RememberedLine(8, "by hand"));
                var listed = Field<ListView>(rememberedLinesForm, "rememberedLinesListView").Items;
                Assert.Equal(new[] { "3 Acquisition: FinishAcquisition start", "5 Draw: send acq complete", "8 by hand" },
                             listed.Cast<ListViewItem>().Select(x => x.SubItems[0].Text + " " + x.SubItems[1].Text));

                // The comment file is written next to the log as "log-comment.xml".
                Ui.AnswerNextDialog("Save");
                logForm.SaveRememberedLines();
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(log), "log-comment.xml")));
                Close(mainForm);

                // On restart the saved file is loaded with the log, and the remembered-lines
                // window opens by itself.
                mainForm = Start(log);
                rememberedLinesForm = mainForm.MdiChildren.OfType<RememberedLinesForm>().Single();
                listed = Field<ListView>(rememberedLinesForm, "rememberedLinesListView").Items;
                Assert.Equal(3, listed.Count);
                listed[1].Selected = true;
                Assert.Equal(5, CurrentRowNumber(rememberedLinesForm.LogForm));

                // Converting takes the UserEntered row 9 and lists it fourth, its comment built
                // the same way from the last part of the logger name.
                Field<ToolStripMenuItem>(mainForm, "convertUserEnteredToRememberedLinesToolStripMenuItem").PerformClick();
                Assert.Equal("UserEntered: checked by me", listed[3].SubItems[1].Text);

                // A re-read of the log keeps the remembered lines, and the unsaved one stays unsaved.
                Field<ToolStripButton>(mainForm, "refreshToolStripButton").PerformClick();
                Assert.Equal(new[] { 3, 5, 8, 9 }, rememberedLinesForm.LogForm.RememberedLines.Select(x => x.LineNumber));
                File.Delete(Path.Combine(Path.GetDirectoryName(log), "log-comment.xml"));
                // With the comment file deleted and a line unsaved, closing asks to save. Yes,
                // then the Save dialog, writes all four lines back.
                Ui.AnswerNextDialog("Yes");
                Ui.AnswerNextDialog("Save");
                Close(mainForm);
                var saved = new Core.Common.XmlSerialization.SimpleXmlSerializer<RememberedLine>().DeserializeList(Path.Combine(Path.GetDirectoryName(log), "log-comment.xml"));
                Assert.Equal(new[] { 3, 5, 8, 9 }, saved.Select(x => x.LineNumber));
            });
        }

        [Fact]
        public void SearchesTheFolderAndGoesToTheFileInsideAZip()
        {
            Ui.Run(() =>
            {
                var folder = Ui.NewFolder();
                var log = Ui.WriteLog(folder, "a.xml", "One|INFO|1|needle in a", "One|INFO|1|hay");
                var zipped = Ui.WriteLog(Path.Combine(folder, "zipped"), "c.xml", "Two|INFO|1|hay", "Two|INFO|1|second needle");
                // CreateFromDirectory stores the folder's contents without the folder itself, so
                // the entry is just c.xml.
                System.IO.Compression.ZipFile.CreateFromDirectory(Path.GetDirectoryName(zipped), Path.Combine(folder, "b.zip"));
                var mainForm = Start(log);
                // Folder search takes its term from the text in the logger box.
                Field<ToolStripComboBox>(mainForm, "loggerToolStripComboBox").Text = "needle";
                Field<ToolStripButton>(mainForm, "searchFolderToolStripButton").PerformClick();
                Ui.Pump();
                var found = LogOf(mainForm, 1);
                // The search results window has no file of its own. Each found row carries its
                // file path, and a row from a zip entry shows the zip path followed by " ->" and
                // the entry name.
                Assert.Null(found.FileName);
                Assert.Equal(new[] { log, Path.Combine(folder, "b.zip") + " ->c.xml" }, found.TheLogEvents.Select(x => x.FilePath));

                // ShowFile with the zip form opens the entry's log in a new window and selects the
                // given row, the needle at row 1.
                mainForm.ShowFile(found.TheLogEvents[1].FilePath, found.TheLogEvents[1].RowNumber);
                Ui.Pump();
                var opened = LogOf(mainForm, 2);
                Assert.Equal(new[] { "hay", "second needle" }, opened.TheLogEvents.Select(x => x.Message));
                Assert.Equal(1, CurrentRowNumber(opened));

                // Go To File on a file that is open brings its window up at the row.
                Select(opened, 0);
                LogOf(mainForm).Activate();
                // A second ShowFile for the same path activates the open window and moves it back
                // from row 0 to row 1, with no fourth window.
                mainForm.ShowFile(found.TheLogEvents[1].FilePath, found.TheLogEvents[1].RowNumber);
                Assert.Equal(3, mainForm.MdiChildren.Length);
                Assert.Same(opened, mainForm.ActiveMdiChild);
                Assert.Equal(1, CurrentRowNumber(opened));
                Close(mainForm);
            });
        }

        [Fact]
        public void CopiesAndExportsTheSelectedRows()
        {
            Ui.Run(() =>
            {
                var folder = Ui.NewFolder();
                var mainForm = Start(Ui.WriteLog(folder, "log.xml", StandardRows));
                var logForm = LogOf(mainForm);
                Select(logForm, 3, 5);
                // The copied text holds both selected rows with labelled fields, and row 3
                // includes its exception.
                Field<ToolStripButton>(mainForm, "clipboardToolStripButton").PerformClick();
                var copied = Clipboard.GetText();
                Assert.Contains("Logger: App.Acquisition", copied);
                Assert.Contains("Exception: System.Exception: boom", copied);
                Assert.Contains("Message: send acq complete", copied);

                var exported = Path.Combine(folder, "exported.xml");
                // The Save dialog is answered with the export path. Only the two selected rows are
                // written, and the same serializer can read them back.
                Ui.AnswerNextDialog("Save", exported);
                Call(logForm, "ExportSelectedRows");
                var rows = new Core.Common.Logging.Log4Net.Log4NetFileSerializer().GetLogEventsFromFile(exported);
                Assert.Equal(new[] { "FinishAcquisition start", "send acq complete" }, rows.Select(x => x.Message));
                Close(mainForm);
            });
        }

        [Fact]
        public void TogglesToTheLoggedTimeZoneAndToAChosenOne()
        {
            Ui.Run(() =>
            {
                var tokyo = System.TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo");
                // The message names the zone the log was written in. Timestamps are shown in that
                // zone, nine hours ahead of UTC for Tokyo, and the last toolbar item names it.
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", "App|INFO|UI|Current Time Zone: " + tokyo.DisplayName));
                var logForm = LogOf(mainForm);
                Assert.Equal("03/01/2024 19:00:00.000", Cells(logForm, "timestamp")[0]);
                Assert.EndsWith(tokyo.DisplayName, mainForm.Controls.OfType<ToolStrip>().First().Items.Cast<ToolStripItem>().Last().Text);

                // Toggling switches to the machine's local time, which the assertion builds the
                // same way so that it holds in any zone.
                Field<ToolStripMenuItem>(mainForm, "toggleTimeZoneToolStripMenuItem").PerformClick();
                Assert.Equal(new System.DateTime(2024, 3, 1, 10, 0, 0, System.DateTimeKind.Utc).ToLocalTime().ToString(LogForm.DateFormat), Cells(logForm, "timestamp")[0]);

                var kathmandu = System.TimeZoneInfo.FindSystemTimeZoneById("Asia/Kathmandu");
                // Choosing Kathmandu, five hours 45 minutes ahead of UTC, shows the 10:00 UTC row
                // as 15:45.
                Ui.AnswerNextDialog("OK", kathmandu.DisplayName);
                Field<ToolStripMenuItem>(mainForm, "customTimeZoneToolStripMenuItem").PerformClick();
                Assert.Equal("03/01/2024 15:45:00.000", Cells(logForm, "timestamp")[0]);
                Close(mainForm);
            });
        }

        [Fact]
        public void ChangesFontSizeAndSortsByAClickedHeader()
        {
            Ui.Run(() =>
            {
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", StandardRows));
                var logForm = LogOf(mainForm);
                // One step bigger and one step smaller return the font to 12 points, with 18 in
                // between, each compared to within a point.
                Field<ToolStripButton>(mainForm, "fontSizeBiggerToolStripButton").PerformClick();
                Assert.Equal(18f, Grid(logForm).DefaultCellStyle.Font.Size, 1);
                Field<ToolStripButton>(mainForm, "fontSizeSmallerToolStripButton").PerformClick();
                Assert.Equal(12f, Grid(logForm).DefaultCellStyle.Font.Size, 1);

                var messageColumn = Grid(logForm).Columns["messageDataGridViewTextBoxColumn"].Index;
                // Header clicks go through the private handler with row index -1, the header row.
                // The first click sorts ascending and the second descending.
                void ClickHeader() => Call(logForm, "HandleDataGridView1ColumnHeaderMouseClick", null, new DataGridViewCellMouseEventArgs(messageColumn, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                ClickHeader();
                Assert.Equal(StandardRows.Select(x => x.Split('|')[3]).OrderBy(x => x), Cells(logForm, "messageDataGridViewTextBoxColumn"));
                ClickHeader();
                Assert.Equal(StandardRows.Select(x => x.Split('|')[3]).OrderByDescending(x => x), Cells(logForm, "messageDataGridViewTextBoxColumn"));
                // The logger cells stay filled after sorting, because whole rows move, not just
                // the message column.
                Assert.All(Cells(logForm, "loggerDataGridViewTextBoxColumn"), Assert.NotEmpty);
                Close(mainForm);
            });
        }

        [Fact]
        public void RefreshesDeletesAndRestoresFilesFilterAndSearchListAtTheNextStart()
        {
            Ui.Run(() =>
            {
                var folder = Ui.NewFolder();
                var kept = Ui.WriteLog(folder, "kept.xml", StandardRows);
                var deleted = Ui.WriteLog(folder, "deleted.xml", StandardRows);
                var mainForm = Start(kept, deleted);
                // kept.xml is rewritten with a tenth row while it is open, and Refresh on the
                // active log rereads it.
                Ui.WriteLog(folder, "kept.xml", StandardRows.Concat(new[] { "App|INFO|1|appended" }).ToArray());
                LogOf(mainForm).Activate();
                Field<ToolStripButton>(mainForm, "refreshToolStripButton").PerformClick();
                Assert.Equal(10, RowNumbers(LogOf(mainForm)).Count);

                LogOf(mainForm, 1).Activate();
                // Delete asks for confirmation, and Yes removes the file from disk and closes its
                // window.
                Ui.AnswerNextDialog("Yes");
                Field<ToolStripButton>(mainForm, "deleteToolStripButton").PerformClick();
                Ui.Pump();
                Assert.False(File.Exists(deleted));
                Assert.Single(mainForm.MdiChildren);

                Field<ToolStripComboBox>(mainForm, "loggerToolStripComboBox").Text = "Viewer";
                Field<ToolStripComboBox>(mainForm, "searchToolStripComboBox").Items.Insert(0, "my search");
                // Exiting through the menu keeps the open files, the logger text and the search
                // list, and the next start restores them.
                Field<ToolStripMenuItem>(mainForm, "exitToolStripMenuItem").PerformClick();
                mainForm.Dispose();

                mainForm = Start();
                Assert.Equal(kept, LogOf(mainForm).FileName);
                Assert.Equal("Viewer", Field<ToolStripComboBox>(mainForm, "loggerToolStripComboBox").Text);
                Assert.Equal("my search", Field<ToolStripComboBox>(mainForm, "searchToolStripComboBox").Items[0]);
                // Reset removes the stored search entries.
                Field<ToolStripMenuItem>(mainForm, "resetSearchListToolStripMenuItem").PerformClick();
                Assert.DoesNotContain("my search", Field<ToolStripComboBox>(mainForm, "searchToolStripComboBox").Items.Cast<string>());
                Close(mainForm);
            });
        }

        [Fact]
        public void ParsesTheActiveLogBetweenRegularExpressions()
        {
            Ui.Run(() =>
            {
                var mainForm = Start(Ui.WriteLog(Ui.NewFolder(), "log.xml", StandardRows));
                Field<ToolStripMenuItem>(mainForm, "openLogFileComparerToolStripMenuItem").PerformClick();
                var parser = Application.OpenForms.OfType<Core.Utilities.Log4NetFileComparer.LogFileParser.LogFileParserForm>().Single();
                var parseButton = Field<Button>(parser, "parseButton");
                // Opening the parser from the menu fills in the path but not the patterns, so the
                // first Parse is rejected.
                parseButton.PerformClick();
                Assert.StartsWith("Enter a file path", Field<Label>(parser, "messageLabel").Text);

                // The start pattern matches rows 2 and 7 and the end pattern rows 3 and 8. This
                // gives two ranges of one second each.
                Field<TextBox>(parser, "startPatternTextBox").Text = "^(Starting|LoadStudy) (correction|Start)";
                Field<TextBox>(parser, "endPatternTextBox").Text = "^(FinishAcquisition|LoadStudy) (start|End)";
                parseButton.PerformClick();
                var ranges = Field<ListView>(parser, "resultsListView").Items.Cast<ListViewItem>();
                Assert.Equal(new[] { "1000.00", "1000.00" }, ranges.Select(x => x.SubItems[3].Text));

                // A relative path to no existing file makes the reader throw, and the error ends
                // up in the label.
                Field<TextBox>(parser, "filePathTextBox").Text = "missing.xml";
                parseButton.PerformClick();
                Assert.StartsWith("Cannot parse the file", Field<Label>(parser, "messageLabel").Text);
                // A user close only hides the parser, so it stays undisposed and is disposed by
                // hand at the end.
                parser.Close();
                Assert.False(parser.IsDisposed);
                Close(mainForm);
                parser.Dispose();
            });
        }
    }
}
