/*
 * Hosts log viewer windows in an MDI shell and turns toolbar and menu commands into calls on the
 * log that has focus. Logs arrive through the open dialog, drag-drop, the command line or last
 * session at load, ShowFile (which can pull an entry out of a zip archive) and folder search. Each
 * of these paths creates its window through OpenLogForm, which then lays out one or two children.
 * Commands find their target through ActiveLogForm, which also resolves a remembered-lines window
 * to its log, or through GetActiveLogForm, which adds the log behind a results window. On close,
 * the open paths, the logger text and the search list go to Settings, and load reads them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Meldemex.Core.Common;
using Meldemex.Core.Common.Logging.Log4Net;
using Meldemex.Core.Common.LinqKit;
using Meldemex.Core.Utilities.Log4NetFileComparer.Forms;
using Meldemex.Core.Utilities.Log4NetFileComparer.LogFileParser;
using Meldemex.Core.Utilities.Log4NetFileComparer.Properties;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
  /// <summary>
  /// MDI container whose children include log windows, their remembered-lines windows and
  /// capture-time results windows. Most handlers below do nothing when the matching active child is
  /// missing, because they use null-conditional calls or null checks.
  /// </summary>
  public class MainForm : Form
  {
    /// <summary>
    /// Separates file paths in the LastOpenFiles setting. "*" cannot appear in a Windows path, so
    /// splitting never cuts a name.
    /// </summary>
    private const string FileNamesDelimiter = "*";
    /// <summary>
    /// Inserted last, just before "ALL", so it sits directly under "ALL" in the logger list and at
    /// the top of the search list.
    /// </summary>
    private const string LastAdditionalLoggersAfterAll = "HHXC: newState:";
    /// <summary>
    /// Filled once during load. The Text values of the checked boxes, in list order, make up the
    /// level list sent to the active log.
    /// </summary>
    private readonly IList<CheckBox> _levelCheckBoxes = new List<CheckBox>();

    /// <summary>
    /// One checker instance serves every memory check. Its result string is shown as is, and a null
    /// or empty result reads "No errors".
    /// </summary>
    private readonly ReusableMemoryChecker _reusableMemoryChecker = new ();

    /// <summary>
    /// Maps a "zip + entry" path, as passed to ShowFile, to the temp .xml file it was extracted to.
    /// Open LogForms carry the temp path as FileName, so lookups must go through this map.
    /// </summary>
    private readonly IDictionary<string, string> _unzippedFilesToTempFilePathDict =
      new Dictionary<string, string>();

    /// <summary>
    /// Null until InitIncludeRememberedLinesInFilterCheckBox creates it. It starts checked, but
    /// that initial state is not pushed to any log form; only a later toggle calls the form's
    /// setter.
    /// </summary>
    private CheckBox? _includeRememberedLinesInFilterCheckBox;

    /// <summary>
    /// Null until the first UpdateChangeTimeZoneMenuItem call, which creates it and appends it to
    /// the tool strip.
    /// </summary>
    private ToolStripLabel? _currentTimeZoneToolStripLabel;

    /// <summary>
    /// Set while a batch of files opens at load time, so each OpenLogForm call skips the
    /// maximize/tile step. The layout is then applied once after the batch. The finally block in
    /// HandleMainFormLoad resets it even when loading fails.
    /// </summary>
    private bool _doNotCheckHowManyLogFormsOpen;

    /// <summary>
    /// Kept after its first creation so later menu clicks show and raise the same window instead of
    /// building a new one.
    /// </summary>
    private LogFileParserForm? _logFileParserForm;

    private IContainer? components;
    /// <summary>
    /// Designer-created controls, built and wired to the Handle... methods in InitializeComponent.
    /// The level check boxes, the remembered-lines box and the time-zone label are added to
    /// toolStrip1 at runtime.
    /// </summary>
    private ToolStrip toolStrip1;
    private ToolStripSeparator toolStripSeparator;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton saveToolStripButton;
    private ToolStripButton openToolStripButton;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton searchToolStripButton;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripButton clipboardToolStripButton;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripButton nextExceptionToolStripButton;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripButton deleteToolStripButton;
    private ToolStripSeparator toolStripSeparator7;
    private ToolStripSeparator toolStripSeparator8;
    /// <summary>
    /// Its Text is the logger filter. It is also the pattern used by folder search and is persisted
    /// as LastFilterValue. Selecting an item refilters the active log.
    /// </summary>
    private ToolStripComboBox loggerToolStripComboBox;
    private ToolStripButton filterToolStripButton;
    private MenuStrip menuStrip1;
    private ToolStripMenuItem windowToolStripMenuItem;
    private ToolStripMenuItem cascadeToolStripMenuItem;
    private ToolStripMenuItem tileHorizontalToolStripMenuItem;
    private ToolStripMenuItem tileVerticalToolStripMenuItem;
    private ToolStripMenuItem arrangeIconsToolStripMenuItem;
    private ToolStripMenuItem fileToolStripMenuItem;
    private ToolStripMenuItem openToolStripMenuItem;
    private ToolStripMenuItem exitToolStripMenuItem;
    /// <summary>
    /// Search history list. Its items are saved on close, joined by "|", and reloaded by
    /// AddSearchItems together with the fixed defaults.
    /// </summary>
    private ToolStripComboBox searchToolStripComboBox;
    private ToolStripButton searchUpToolStripButton;
    private ToolStripMenuItem utilitiesToolStripMenuItem;
    private ToolStripMenuItem checkReusedMemoryToolStripMenuItem;
    private ToolStripMenuItem openLogFileComparerToolStripMenuItem;
    private ToolStripMenuItem refreshToolStripMenuItem;
    private ToolStripButton refreshToolStripButton;
    private ToolStripButton goToTopToolStripButton;
    private ToolStripButton calculate2ToolStripButton;
    private ToolStripButton setSelectedTimeToolStripButton;
    private ToolStripButton calculateCaptureTimeToolStripButton;
    private ToolStripButton goToBottomToolStripButton;
    private ToolStripSeparator toolStripSeparator9;
    private ToolStripSeparator toolStripSeparator10;
    /// <summary>
    /// Thread filter list. It has no selection handler, so a thread filter only applies when the
    /// Filter Thread button is clicked.
    /// </summary>
    private ToolStripComboBox threadsToolStripComboBox;
    private ToolStripButton filterThreadToolStripButton;
    private ToolStripMenuItem calculateImageDisplayTimeToolStripMenuItem;
    private ToolStripMenuItem resetSearchValuesToolStripMenuItem;
    private ToolStripButton prevExceptionToolStripButton;
    private ToolStripMenuItem calculateImageLoadTimeToolStripMenuItem;
    private ToolStripButton fontSizeBiggerToolStripButton;
    private ToolStripButton fontSizeSmallerToolStripButton;
    private ToolStripSeparator toolStripSeparator11;
    private ToolStripButton nextCommentToolStripButton1;
    private ToolStripSeparator toolStripSeparator12;
    private ToolStripButton prevCommentToolStripButton1;
    private ToolStripMenuItem resetSearchListToolStripMenuItem;
    private ToolStripMenuItem calculateAcqToImageDisplayTimeToolStripMenuItem;
    private ToolStripMenuItem dataflowStartedAndCompletedToolStripMenuItem;
    private ToolStripMenuItem fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem;
    private ToolStripMenuItem fullImageDataFlowStartedToCompletedToolStripMenuItem;
    private ToolStripMenuItem xGridSuppressionTimesToolStripMenuItem;
    private ToolStripMenuItem xDetectGridLinespartOfGridSuppressionToolStripMenuItem;
    private ToolStripMenuItem xDetectGridLinespartOfGridSuppressionToolStripMenuItem1;
    private ToolStripButton searchFolderToolStripButton;
    private ToolStripMenuItem convertUserEnteredToRememberedLinesToolStripMenuItem;
    private ToolStripMenuItem showRememberedLinesToolStripMenuItem;
    private ToolStripMenuItem calculationsToolStripMenuItem;
    private ToolStripMenuItem toggleTimeZoneToolStripMenuItem;
    private ToolStripMenuItem customTimeZoneToolStripMenuItem;

    public MainForm()
    {
      // Must run before the loop below, because it adds the strips and, through IsMdiContainer,
      // the MdiClient to Controls.
      this.InitializeComponent();

      // Only top-level controls are wired: the tool strip, the menu strip and the MdiClient that
      // IsMdiContainer adds. The MdiClient covers the client area, so without it drops onto the
      // empty workspace would be refused.
      foreach (var control in this.Controls)
      {
        this.AllowDragDropForControl((Control)control);
      }
    }

    /// <summary>
    /// A RememberedLinesForm resolves to the LogForm it belongs to, so toolbar commands still act
    /// on that log while the remembered-lines window has focus. A results form resolves to null
    /// here; GetActiveLogForm adds that fallback.
    /// </summary>
    private LogForm? ActiveLogForm =>
      this.ActiveMdiChild switch
      {
        RememberedLinesForm x => x.LogForm,
        LogForm x => x,
        _ => null
      };

    /// <summary>
    /// Null unless the focused child is a capture-time results window.
    /// </summary>
    private AcquisitionCalculatedTimesResultsForm? ActiveAcqResultsForm =>
      this.ActiveMdiChild as AcquisitionCalculatedTimesResultsForm;

    /// <summary>
    /// Creates and shows one log window. It routes the window's filter events back to the toolbar
    /// combos and returns the window so callers such as ShowFile can move it to a row. Pass
    /// initialLogEvents for a window with no file behind it, or a file path otherwise.
    /// </summary>
    internal LogForm OpenLogForm(
      string? fileName,
      IList<LogEvent>? initialLogEvents = null)
    {
      LogForm logForm;
      // Supplied events take precedence, and fileName is then ignored (the folder search passes
      // null). Without events, fileName must be non-null.
      if (initialLogEvents != null)
      {
        logForm = new LogForm(initialLogEvents);
      }
      else
      {
        logForm = new LogForm(fileName!);
      }

      logForm.MdiParent = this;

      logForm.FilteredByThread += (sender, s) => { this.threadsToolStripComboBox.SelectedItem = s; };

      // When the reported logger is found in the list and the selection changes, the logger
      // combo's SelectedIndexChanged handler runs and filters the active log again through
      // HandleFilterLoggerToolStripButtonClick.
      logForm.FilteredByLogger += (sender, s) => { this.loggerToolStripComboBox.SelectedItem = s; };

      logForm.Show();
      // Skipped during the load-time batch, so the windows are not maximized and retiled once per
      // file; the batch applies the layout once at its end.
      if (!this._doNotCheckHowManyLogFormsOpen)
      {
        CheckForOneOrTwoLogForms();
      }

      return logForm;
    }

    /// <summary>
    /// The left form is the first child other than formOnRight. It fills whatever width is left
    /// after the right form and the window border. Example: Width 1200, ClientSize.Width 1184 and a
    /// right form 400 wide give a left width of 1200 - 400 - 16 = 784, and the right form starts at
    /// x = 784. With no right form, the left form takes the full inner width.
    /// </summary>
    public void LayoutChildren(Form? formOnRight)
    {
      // With a right form, the left form is the first child that is not it, so the left and right
      // forms are never the same window.
      var formOnLeft = formOnRight == null
                         ? this.MdiChildren.FirstOrDefault()
                         : MdiChildren.FirstOrDefault(x => x != formOnRight);
      if (formOnLeft != null)
      {
        formOnLeft.Location = new Point(0, 0);
        formOnLeft.Width = this.Width - (formOnRight?.Width ?? 0) - (this.Width - this.ClientSize.Width);
        if (formOnRight != null)
        {
          formOnRight.Location = new Point(formOnLeft.Width, 0);
        }
      }
    }

    public void SetSearchToolStripComboBoxFocused()
    {
      this.searchToolStripComboBox.Focus();
    }

    /// <summary>
    /// Rebuilds both filter lists from one log's events, replacing what another log put there. A
    /// null list leaves both combos unchanged.
    /// </summary>
    public void UpdateFilterComboBoxes(IList<LogEvent>? logEvents)
    {
      if (logEvents == null)
      {
        return;
      }

      // Loggers are sorted first. The fixed entries are then each inserted at index 0, so they end
      // up in reverse order of insertion above the sorted list: "ALL",
      // LastAdditionalLoggersAfterAll, "SAS: GetNextState", and so on. A fixed entry that is also
      // a real logger appears twice.
      var allLoggersList = logEvents.Distinct(x => x.Logger).Select(x => x.Logger)
                                    .OrderBy(x => x).ToList();
      allLoggersList.Insert(0, "ShowInitialView showing screen for modality:");
      allLoggersList.Insert(0, "Setting receptor state to:");
      allLoggersList.Insert(0, "HandleXrayControllerImageReady");
      allLoggersList.Insert(0, "SAS: GetNextState");
      allLoggersList.Insert(0, LastAdditionalLoggersAfterAll);
      allLoggersList.Insert(0, "ALL");
      this.loggerToolStripComboBox.Items.Clear();
      allLoggersList.ForEach(x => this.loggerToolStripComboBox.Items.Add(x));

      // Example: threads "7", "UI" and "12" sort to "12", "7", "UI". After the UI move and the
      // "ALL" insert, the list reads "ALL", "UI", "12", "7".
      var allThreadsList = logEvents.Distinct(x => x.Thread).Select(x => x.Thread)
                                    .OrderBy(x => x).ToList();
      this.threadsToolStripComboBox.Items.Clear();
      // Keeps the UI thread directly under "ALL".
      if (allThreadsList.ContainsIgnoreCaseTrim("UI"))
      {
        allThreadsList.Remove("UI");
        allThreadsList.Insert(0, "UI");
      }

      allThreadsList.Insert(0, "ALL");
      allThreadsList.ForEach(x => this.threadsToolStripComboBox.Items.Add(x));
      // Selects "ALL". The threads combo has no selection handler, so this does not filter
      // anything by itself.
      this.threadsToolStripComboBox.SelectedIndex = 0;
    }

    /// <summary>
    /// Called with the zone a log is shown in. The label text uses TimeZoneInfo.ToString, which is
    /// the zone's display name.
    /// </summary>
    public void UpdateChangeTimeZoneMenuItem(TimeZoneInfo timeZoneInfo)
    {
      if (this._currentTimeZoneToolStripLabel == null)
      {
        // Created once, on the first call, and appended at the end of the tool strip; later calls
        // only update its text.
        this._currentTimeZoneToolStripLabel = new ToolStripLabel { Text = "   Time Zone:" };

        this.toolStrip1.Items.Add(this._currentTimeZoneToolStripLabel);
      }

      this._currentTimeZoneToolStripLabel.Text = $"   Time Zone: {timeZoneInfo}";
    }

    private void HandleMainFormLoad(object? sender, EventArgs e)
    {
      try
      {
        // Appends the assembly version to the designer title. If the version is null, the title
        // ends in "()".
        Text = $@"{Text} ({Assembly.GetExecutingAssembly().GetName().Version?.ToString()})";

        string[]? filesForLastLoad = null;
        // Command-line files take precedence over the files remembered from the last session.
        // Empty entries in either list are skipped below.
        if (Program.CommandLineArgs != null && Program.CommandLineArgs.Length > 0)
        {
          filesForLastLoad = Program.CommandLineArgs;
        }
        else if (!string.IsNullOrEmpty(Settings.Default.LastOpenFiles))
        {
          // Example: "C:\a.xml*C:\b.xml" splits into two paths, which are opened in that order.
          filesForLastLoad = Settings.Default.LastOpenFiles.Split(FileNamesDelimiter.ToCharArray());
        }

        // The saved search history and the defaults are loaded whether or not any files are
        // restored.
        this.AddSearchItems();

        // Their Text values are passed to FilterLogLevel as level names, so they must match the
        // levels used in the log. All boxes start unchecked.
        this._levelCheckBoxes.Add(new CheckBox { Text = "Debug" });
        this._levelCheckBoxes.Add(new CheckBox { Text = "Error" });
        this._levelCheckBoxes.Add(new CheckBox { Text = "Fatal" });
        this._levelCheckBoxes.Add(new CheckBox { Text = "Info" });
        this._levelCheckBoxes.Add(new CheckBox { Text = "Warn" });
        foreach (var levelCheckBox in this._levelCheckBoxes)
        {
          levelCheckBox.CheckedChanged += this.HandleLogLevelCheckBoxCheckChanged;
          // Inserting at Count appends, so the level boxes follow every designer-created item.
          this.toolStrip1.Items.Insert(this.toolStrip1.Items.Count, new ToolStripControlHost(levelCheckBox));
        }

        // Called after the level boxes are inserted, so this box sits after them at the end of the
        // tool strip.
        this.InitIncludeRememberedLinesInFilterCheckBox();

        if (filesForLastLoad != null && filesForLastLoad.Length > 0)
        {
          this._doNotCheckHowManyLogFormsOpen = true;

          foreach (var fileName in filesForLastLoad)
          {
            if (!string.IsNullOrEmpty(fileName))
            {
              OpenLogForm(fileName);
            }
          }

          // One layout pass for the whole batch: maximize for a single child, tile vertically for
          // two.
          CheckForOneOrTwoLogForms();

          // Opens the remembered-lines window for whichever log ended up active, when it has any.
          if (ActiveLogForm!.RememberedLines.Any())
          {
            HandleShowRememberedLinesWindowToolStripMenuItemClick(null, null);
          }
        }

        if (!string.IsNullOrEmpty(Settings.Default.LastFilterValue))
        {
          this.loggerToolStripComboBox.Text = Settings.Default.LastFilterValue;
        }
      }
      catch (Exception exception)
      {
        // Any failure while restoring files is reported, and the form still finishes loading.
        MessageBox.Show("Error initializing command line or last log files." +
                        Environment.NewLine + Environment.NewLine + exception);
      }
      finally
      {
        this._doNotCheckHowManyLogFormsOpen = false;
      }
    }

    /// <summary>
    /// The null guard makes repeated calls add no second box to the tool strip.
    /// </summary>
    private void InitIncludeRememberedLinesInFilterCheckBox()
    {
      if (this._includeRememberedLinesInFilterCheckBox == null)
      {
        this._includeRememberedLinesInFilterCheckBox =
          new CheckBox { Text = "Include Remembered Lines in Filter", Checked = true };

        this._includeRememberedLinesInFilterCheckBox.CheckedChanged +=
          (o, args) =>
          {
            if (this.ActiveLogForm != null)
            {
              // Applies only to the active log form; other open logs keep their own setting.
              this.ActiveLogForm.IncludeRememberedLinesInFilterCheckBox = (o as CheckBox)?.Checked ?? false;
            }
          };
        this.toolStrip1.Items.Insert(this.toolStrip1.Items.Count,
                                     new ToolStripControlHost(this._includeRememberedLinesInFilterCheckBox));
      }
    }

    private void HandleLogLevelCheckBoxCheckChanged(object? sender, EventArgs e)
    {
      // Example: with Debug and Warn checked, ["Debug", "Warn"] is sent. With no box checked, an
      // empty list is sent.
      var includedLevels = this._levelCheckBoxes.Where(x => x.Checked).Select(x => x.Text).ToList();

      // Goes through GetActiveLogForm so the level filter also reaches the log behind an active
      // results form.
      this.GetActiveLogForm()?.FilterLogLevel(includedLevels);
    }

    /// <summary>
    /// The presence check ignores case and surrounding spaces, so " loadimagefromfile" already
    /// counts as "LoadImageFromFile" and nothing is inserted.
    /// </summary>
    private void InsertInFrontSearchFilterIfNotExisting(IList<string> searchValues, string value)
    {
      if (!searchValues.ContainsIgnoreCaseTrim(value))
      {
        searchValues.Insert(0, value);
      }
    }

    /// <summary>
    /// One child is maximized and two are tiled side by side; with three or more the layout is left
    /// as it is.
    /// </summary>
    private void CheckForOneOrTwoLogForms()
    {
      // MdiChildren counts every child, so a log with its remembered-lines window open counts as
      // two and gets tiled.
      if (this.MdiChildren.Length == 1)
      {
        this.MdiChildren[0].WindowState = FormWindowState.Maximized;
      }

      if (this.MdiChildren.Length == 2)
      {
        // Reuses the Tile Vertical menu handler. Its arguments are unused, so nulls are passed.
        this.HandleTileVerticalToolStripMenuItemClick(null, null);
      }
    }

    /// <summary>
    /// Public entry for the open dialog, also used by the Ctrl+O handler below.
    /// </summary>
    public void ShowOpenFileDialog()
    {
      this.HandleOpenToolStripButtonClick(null, new EventArgs());
    }

    private void HandleOpenToolStripButtonClick(object? sender, EventArgs e)
    {
      // FileNames is empty when the dialog is cancelled, so nothing opens.
      var openFileDialog1 = new OpenFileDialog { Multiselect = true };
      openFileDialog1.ShowDialog();

      if (openFileDialog1.FileNames.Length > 0)
      {
        foreach (var fileName in openFileDialog1.FileNames)
        {
          this.OpenLogForm(fileName);
        }
      }
    }

    private void HandleSetStartTimeRowToolStripLabelClick(object? sender, EventArgs e)
    {
      // Goes through ActiveLogForm, so it also reaches the log behind a focused remembered-lines
      // window.
      this.ActiveLogForm?.SetSelectedAsStartTime();
    }

    /// <summary>
    /// Acts only when a LogForm itself is active, not when it is reached through a remembered-lines
    /// window.
    /// </summary>
    private void HandleSaveToolStripButtonClick(object? sender, EventArgs e)
    {
      (this.ActiveMdiChild as LogForm)?.SaveChanges();
    }

    /// <summary>
    /// Persists the open log paths joined by FileNamesDelimiter, the logger filter text and the
    /// search list joined by "|". It first offers to save remembered lines that changed after their
    /// last save. Forms without a FileName, such as folder-search results, are not reopened next
    /// time. Answering No leaves those changes unsaved.
    /// </summary>
    private void HandleMainFormFormClosing(object? sender, FormClosingEventArgs e)
    {
      // openFiles collects the paths for the next session, and logsToSave collects logs whose
      // remembered lines changed after their last save.
      var openFiles = new StringBuilder();
      var logsToSave = new List<LogForm>();
      foreach (Form form in this.MdiChildren)
      {
        if (form is LogForm logForm)
        {
          if (!string.IsNullOrEmpty(logForm.FileName))
          {
            if (openFiles.Length > 0)
            {
              openFiles.Append(FileNamesDelimiter);
            }

            openFiles.Append(logForm.FileName);
          }

          // A log counts as unsaved when its last change time is later than its last save time;
          // equal times count as saved.
          if (logForm.RememberedLinesLastChangedOn > logForm.RememberedLinesLastSavedOn)
          {
            logsToSave.Add(logForm);
          }
        }
      }

      // The question is asked once for all changed logs, and only when there is at least one.
      if (logsToSave.Any() &&
          MessageBox.Show("There are remembered lines changes, do you want to save changes?", "Unsaved Changes",
                          MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                          MessageBoxDefaultButton.Button1) == DialogResult.Yes)
      {
        logsToSave.ForEach(x => x.SaveRememberedLines());
      }

      // Settings are written whatever the answer was. Closing is never cancelled here, because
      // e.Cancel is not set.
      Settings.Default.LastOpenFiles = openFiles.ToString();
      Settings.Default.LastFilterValue = this.loggerToolStripComboBox.Text;

      var searchValues = new StringBuilder();
      foreach (var item in this.searchToolStripComboBox.Items)
      {
        searchValues.AppendIfNotEmpty("|");
        searchValues.Append(item);
      }

      Settings.Default.LastSearchValue = searchValues.ToString();

      Settings.Default.Save();
    }

    /// <summary>
    /// Closes every other MDI child, including earlier results windows and other logs. It then
    /// finds ranges between the acquisition start and end entries and shows the results docked on
    /// the right, with the log filling the rest of the width.
    /// </summary>
    private void CalculateCaptureTimes(LogForm activeLogForm)
    {
      // MdiChildren returns an array, so closing forms inside this loop does not disturb the
      // iteration.
      foreach (Form form in this.MdiChildren)
      {
        if (form != activeLogForm)
        {
          form.Close();
        }
      }

      // Copied into a list so that the range search and the result building work on the same
      // snapshot of events.
      var theLogEvents = this.ActiveLogForm!.TheLogEvents.ToList();
      var ranges = TimeDifferenceCalculator.GetRanges(theLogEvents, Constants.AcquisitionStartLogEntries,
                                                      Constants.AcquisitionEndLogEntries);
      var resultEvents = TimeDifferenceCalculator.GetAcquisitionRangeResults(theLogEvents, ranges);

      var captureTimesResultsForm = new AcquisitionCalculatedTimesResultsForm();
      // Read before the form joins the MDI layout, because tiling resizes it. The original width
      // is restored after ShowResults.
      var width = captureTimesResultsForm.Width;
      captureTimesResultsForm.MdiParent = this;

      this.LayoutMdi(MdiLayout.TileVertical);

      // Taken after tiling, so the log and the results form end up with the same height.
      var oldHeight = activeLogForm.Height;
      captureTimesResultsForm.ShowResults(activeLogForm, "Acquisition Results", resultEvents);

      captureTimesResultsForm.Width = width;
      captureTimesResultsForm.Height = oldHeight;
      captureTimesResultsForm.Top = 0;
      // Keeps a 20 px margin on the right. Example: Width 1200 and a 300 px results form give Left
      // 880, and the log form then gets width 880.
      captureTimesResultsForm.Left = Width - width - 20;

      // The log's width equals the results form's Left, so the two windows meet with no gap and no
      // overlap.
      activeLogForm.Width = captureTimesResultsForm.Left;
      activeLogForm.Height = oldHeight;
      activeLogForm.Top = 0;
      activeLogForm.Left = 0;
    }

    private void HandleCalculateCaptureTimeToolStripButtonClick(object? sender, EventArgs e)
    {
      if (this.ActiveLogForm != null)
      {
        this.CalculateCaptureTimes(this.ActiveLogForm);
      }
    }

    private void HandleClipboardToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CopySelectedRowsToClipboard();
    }

    private void HandleSearchToolStripButtonClick(object? sender, EventArgs e)
    {
      this.Search(false);
    }

    public void Search(bool up)
    {
      // Nothing happens without a focused log or with an empty search box, and the text is not
      // added to the history in that case either.
      if (this.ActiveLogForm != null && !string.IsNullOrEmpty(this.searchToolStripComboBox.Text))
      {
        this.ActiveLogForm.Search(this.searchToolStripComboBox.Text, up);

        // New search text goes to the top of the list and is selected. The list is persisted on
        // close.
        if (!this.searchToolStripComboBox.Items.Contains(this.searchToolStripComboBox.Text))
        {
          this.searchToolStripComboBox.Items.Insert(0, this.searchToolStripComboBox.Text);
          this.searchToolStripComboBox.SelectedIndex = 0;
        }
      }
    }

    private void HandleNextExceptionToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.GoToNextError();
    }

    /// <summary>
    ///   Allow Drag-Drop of specified file type to control
    /// </summary>
    private void AllowDragDropForControl(Control control)
    {
      // Attaches the same enter and drop handlers the form itself gets in InitializeComponent, so
      // a drop anywhere on the shell behaves alike.
      control.AllowDrop = true;
      control.DragEnter += this.HandleMainFormDragEnter;
      control.DragDrop += this.HandleMainFormDragDrop;
    }

    private void HandleMainFormDragEnter(object? sender, DragEventArgs e)
    {
      // Any file drop is accepted here; the filter to .xml happens in the drop handler.
      e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop)
                   ? DragDropEffects.All
                   : DragDropEffects.None;
    }

    private void HandleMainFormDragDrop(object? sender, DragEventArgs e)
    {
      var atLeastOneXmlFileDropped = false;
      // The cast gives null when the dropped data is not a string array, and the loop is then
      // skipped.
      var fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
      if (fileNames != null)
      {
        foreach (var fileName in fileNames)
        {
          // Only accept xml files
          if (string.Compare(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase) == 0)
          {
            this.OpenLogForm(fileName);
            atLeastOneXmlFileDropped = true;
          }
        }
      }

      // Shown both when nothing usable was dropped and when every dropped file had another
      // extension; any xml files that were dropped have already opened.
      if (!atLeastOneXmlFileDropped)
      {
        MessageBox.Show("No XML File dropped");
      }
    }

    /// <summary>
    /// When a results form is active, its log is reloaded and the capture times are recalculated.
    /// That closes the other windows and builds a new results form.
    /// </summary>
    private void HandleRefreshToolStripButtonClick(object? sender, EventArgs e)
    {
      if (this.ActiveAcqResultsForm != null)
      {
        var logForm = this.ActiveAcqResultsForm.CurrentLogForm;
        logForm.RefreshFile();
        this.CalculateCaptureTimes(logForm);
      }

      // A focused log window, or the log behind a focused remembered-lines window, reloads its
      // file.
      this.ActiveLogForm?.RefreshFile();
    }

    private void HandleDeleteToolStripButtonClick(object? sender, EventArgs e)
    {
      // Windows without a file name, such as folder-search results, offer no delete.
      if (!string.IsNullOrEmpty(this.ActiveLogForm?.FileName))
      {
        try
        {
          // Read before Close, because once the window is closed ActiveLogForm no longer returns
          // it.
          var fileName = this.ActiveLogForm.FileName;
          if (MessageBox.Show("Are you sure you want to delete this file: " + fileName + "?",
                              "Confirm File Delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
          {
            // The log form is closed before the file is deleted. An exception from the delete is
            // reported, but the form stays closed.
            this.ActiveLogForm.Close();
            File.Delete(fileName);
          }
        }
        catch (Exception exception)
        {
          MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "Exception deleting file: {0} ({1})",
                                        exception.Message, exception.GetType().Name));
        }
      }
    }

    /// <summary>
    /// Typed logger text that is not in the list goes in at index 1, keeping "ALL" first; before
    /// any log has filled the list it goes in first.
    /// </summary>
    private void HandleFilterLoggerToolStripButtonClick(object? sender, EventArgs e)
    {
      // Example: list ["ALL", "X"] and typed "Y" gives ["ALL", "Y", "X"]; an empty list gives
      // ["Y"]. The presence check is exact and case-sensitive.
      if (!this.loggerToolStripComboBox.Items.Contains(this.loggerToolStripComboBox.Text))
      {
        this.loggerToolStripComboBox.Items.Insert(Math.Min(1, this.loggerToolStripComboBox.Items.Count), this.loggerToolStripComboBox.Text);
      }

      // The filter runs with the typed text even when it was just added to the list.
      this.ActiveLogForm?.FilterLogger(this.loggerToolStripComboBox.Text);
    }

    private void HandleCascadeToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.LayoutMdi(MdiLayout.Cascade);
    }

    private void HandleTileHorizontalToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.LayoutMdi(MdiLayout.TileHorizontal);
    }

    private void HandleTileVerticalToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.LayoutMdi(MdiLayout.TileVertical);
    }

    private void HandleArrangeIconsToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.LayoutMdi(MdiLayout.ArrangeIcons);
    }

    private void HandleOpenToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.HandleOpenToolStripButtonClick(sender, e);
    }

    private void HandleExitToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.Close();
    }

    private void HandleSearchToolStripComboBoxKeyUp(object? sender, KeyEventArgs e)
    {
      // KeyData equals Keys.Return only with no modifier held, so Shift+Enter or Ctrl+Enter does
      // not search.
      if (e.KeyData == Keys.Return)
      {
        // The button handler ignores its EventArgs, so null is passed.
        this.HandleSearchToolStripButtonClick(sender, null);
        e.Handled = true;
      }
    }

    private void HandleLoggerToolStripComboBoxKeyUp(object? sender, KeyEventArgs e)
    {
      if (e.KeyData == Keys.Return)
      {
        this.HandleFilterLoggerToolStripButtonClick(sender, null);
        e.Handled = true;
      }
    }

    private void HandleSearchUpToolStripButtonClick(object? sender, EventArgs e)
    {
      this.Search(true);
    }

    private void HandleCheckReusedMemoryToolStripMenuItemClick(object? sender, EventArgs e)
    {
      if (this.ActiveLogForm != null)
      {
        this.CheckMemory(this.ActiveLogForm);
      }
    }

    /// <summary>
    /// The check runs over the given log's events and its result is shown in a message box, not in
    /// a window.
    /// </summary>
    private void CheckMemory(LogForm logForm)
    {
      var result = this._reusableMemoryChecker.CheckMemoryFor(logForm.TheLogEvents);
      // A null or empty result is shown as "No errors".
      MessageBox.Show(!string.IsNullOrEmpty(result) ? result : "No errors", @"Memory Check Results");
    }

    private void HandleOpenLogFileComparerToolStripMenuItemClick(object? sender, EventArgs e)
    {
      // Null when no log has focus; the parser form then gets a null path on first creation.
      var filePath = this.ActiveLogForm?.FileName;

      // The parser form is created once, and the file path is only set on that first creation.
      // Later opens keep the original path.
      if (this._logFileParserForm == null)
      {
        this._logFileParserForm = new LogFileParserForm();
        this._logFileParserForm.SetFilePath(filePath);
      }

      this._logFileParserForm.Show();
      this._logFileParserForm.BringToFront();
    }

    private void HandleGoToTopToolStripLabelClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.GoToTop();
    }

    private void HandleCalculate2ToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateWaitForAcqCompleteLockTimes();
    }

    private void HandleGoToBottomToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.GoToBottom();
    }

    private void HandleFilterThreadToolStripButtonClick(object? sender, EventArgs e)
    {
      // Uses whatever text is in the thread box, selected or typed. Through GetActiveLogForm it
      // also reaches the log behind a results window.
      this.GetActiveLogForm()?.FilterThread(this.threadsToolStripComboBox.Text);
    }

    /// <summary>
    /// Falls back to the log behind an active results form, which ActiveLogForm maps to null.
    /// </summary>
    private LogForm? GetActiveLogForm()
    {
      // Null only when neither a log, a remembered-lines window nor a results window has focus.
      var retVal = this.ActiveLogForm;
      if (retVal == null)
      {
        retVal = this.ActiveAcqResultsForm?.CurrentLogForm;
      }

      return retVal;
    }

    private void HandleCalculateImageDisplayTimeToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateImageDisplayTimes();
    }

    private void HandleCalculateAcqToImageDisplayTimeToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateAcquisitionTimes();
    }

    private void HandleDataflowStartedAndCompletedToolStripMenuItemClick(object? sender, EventArgs e)
    {
      // Parameters are the start markers, the end markers and the title for the results.
      this.ActiveLogForm?.CalculateTimes(new List<string> { "DF Progress FullImageDataflow: , Started" },
                                         new List<string> { "DF Progress FullImageDataflow: , Completed" },
                                         "DF Progress FullImageDataFlow: , Started -> DF Progress FullImageDataFlow: , Completed");
    }

    private void HandleFullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItemClick(
      object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateTimes(
                                         new List<string>
                                           { "DF Progress FullImageDataflow: PerformImagingHangingProtocolBlock, Started" },
                                         new List<string>
                                           { "DF Progress FullImageDataflow: PerformImagingHangingProtocolBlock, Completed" },
                                         "FullImageDataflow: PerformImagingHangingProtocolBlock, Started -> Completed");
    }

    private void HandleFullImageDataFlowStartedToCompletedToolStripMenuItemClick(object? sender, EventArgs e)
    {
      // Uses the GridSuppressionBlock start and end markers, as the menu text says.
      this.ActiveLogForm?.CalculateTimes(new List<string> { "DF Progress FullImageDataflow: GridSuppressionBlock, Started" },
                                         new List<string> { "DF Progress FullImageDataflow: GridSuppressionBlock, Completed" },
                                         "FullImageDataflow: GridSuppressionBlock, Started -> Completed");
    }

    private void ResetSearchValuesToolStripMenuItemClick(object? sender, EventArgs e)
    {
      // Cleared and saved at once, so only the defaults return on the next start unless new
      // searches are added before closing, which saves the list again.
      Settings.Default.LastSearchValue = "";
      Settings.Default.Save();
      this.searchToolStripComboBox.Items.Clear();
      this.AddSearchItems();
    }

    [ExcludeFromCodeCoverage]
    private void AddSearchItems()
    {
      // The defaults are each inserted at the front only when missing (case-insensitive, trimmed),
      // so the last one inserted ends up first. Saved entries follow in their saved order.
      var searchValues = Settings.Default.LastSearchValue.Split("|".ToCharArray()).ToList();
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "LoadImageFromFile");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "Time to SaveStudy:");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "Setting receptor state to: Acquiring");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "OnImageReload();");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "dicomViewer.Refresh();");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "Dicom Viewer Refresh time:");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "ShowInitialView showing screen for modality:");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "Setting receptor state to:");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "HandleXrayControllerImageReady");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, "SAS: GetNextState");
      this.InsertInFrontSearchFilterIfNotExisting(searchValues, LastAdditionalLoggersAfterAll);
      // Appends after any existing items. The reset path clears the combo first, so entries are
      // not doubled.
      this.searchToolStripComboBox.Items.AddRange(searchValues.ToArray());
    }

    private void HandleKeyUp(object? sender, KeyEventArgs e)
    {
      // Ctrl+O opens files. Any other Ctrl key combination is forwarded to the active log form.
      if (e.Control && e.KeyCode == Keys.O)
      {
        this.ShowOpenFileDialog();
      }
      else if (this.ActiveLogForm != null)
      {
        if (e.Control)
        {
          this.ActiveLogForm.HandleKeyUp(sender, e);
        }
      }
    }

    private void HandlePrevExceptionToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.GoToPrevError();
    }

    private void HandleCalculateImageLoadTimeToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateImageLoadTimes();
    }

    private void HandleFontSizeBiggerToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.ChangeFontSize(true);
    }

    private void HandleFontSizeSmallerToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.ChangeFontSize(false);
    }

    private void HandleNextCommentToolStripButtonClick(object? sender, EventArgs e)
    {
      // Comments are found by searching for the Constants.UserEnteredLogComments text; the flag
      // selects the search direction.
      this.ActiveLogForm?.Search(Constants.UserEnteredLogComments, false);
    }

    private void HandlePreviousCommentToolStripButtonClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.Search(Constants.UserEnteredLogComments, true);
    }

    private void HandleResetSearchListToolStripMenuItemClick(object? sender, EventArgs e)
    {
      // The File menu's Reset Search list and the Utilities menu's Reset Search Values do the same
      // thing.
      this.ResetSearchValuesToolStripMenuItemClick(null, null);
    }

    private void HandleLoggerToolStripComboBoxSelectedIndexChanged(object? sender, EventArgs e)
    {
      // Picking a logger from the list filters at once, with no button click, also when the pick
      // comes from a log window's FilteredByLogger event.
      this.HandleFilterLoggerToolStripButtonClick(sender, null);
    }

    private void HandleCalculate3XGridSuppressionTimesToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateTimes(new List<string> { "Begin Grid Suppression" },
                                         new List<string> { "Finished Grid Suppression" },
                                         "3.x Grid Suppression Time");
    }

    /// <summary>
    /// Shares its start marker with the grid-suppression calculation but stops at the grid-line
    /// detection entry. The 4.x variant below differs only in that end marker.
    /// </summary>
    private void Calculate3xDetectGridLinespartOfGridSuppressionToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateTimes(new List<string> { "Begin Grid Suppression" },
                                         new List<string> { "Vertical Grid Lines:" },
                                         "3.x Detect Grid Lines");
    }

    private void Calculate4xDetectGridLinespartOfGridSuppressionToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.CalculateTimes(new List<string> { "Begin Grid Suppression" },
                                         new List<string> { "Grid Lines Direction:" },
                                         "4.x Detect Grid Lines");
    }

    /// <summary>
    /// Searches the folder of the active log for entries matching the logger box text. The matches
    /// open as a new LogForm built from those events, with no file behind it.
    /// </summary>
    private void HandleSearchFolderToolStripButton_Click(object? sender, EventArgs e)
    {
      // Through ActiveLogForm, a focused remembered-lines window searches the folder of its own
      // log.
      var file = this.ActiveLogForm?.FileName;
      if (file.IsNullOrWhiteSpaceTrimmed())
      {
        MessageBox.Show(@"No Current Log file shown - first open a log file in folder you want to search on");
        return;
      }

      // For a log opened from a zip entry, FileName is the temp .xml path, so the search runs in
      // that temp folder.
      var folderToSearch = Path.GetDirectoryName(file);
      if (!Directory.Exists(folderToSearch))
      {
        MessageBox.Show(@"Directory does not exist, can't search in folder: " + folderToSearch);
        return;
      }

      if (this.loggerToolStripComboBox.Text.IsNullOrWhiteSpaceTrimmed())
      {
        MessageBox.Show(@"No filter specified, cannot search folder: " + folderToSearch);
        return;
      }

      try
      {
        Cursor.Current = Cursors.WaitCursor;
        // The logger box text is the search pattern, and the matches are copied into a list that
        // the new window owns.
        var search = LogForm.SearchFolder(folderToSearch, this.loggerToolStripComboBox.Text);
        var logEvents = new List<LogEvent>();
        search.ForEach(x => logEvents.Add(x));
        // Null file name: the window is built from the events alone and gets the usual one-or-two
        // layout step.
        this.OpenLogForm(null, logEvents);
      }
      catch (Exception exception)
      {
        Cursor.Current = null;
        MessageBox.Show(exception.ToString());
      }

      // The cursor is reset on both the success and the failure path.
      Cursor.Current = null;
    }

    /// <summary>
    /// Lets other forms read or set the logger box text; the getter and setter do not call
    /// FilterLogger themselves.
    /// </summary>
    public string? LoggerToolStripComboBoxText
    {
      get => this.loggerToolStripComboBox.Text;
      set => this.loggerToolStripComboBox.Text = value;
    }

    /// <summary>
    /// Brings up the log at rowNumber, reusing an open LogForm when one already shows that path. A
    /// path holding LogForm.ZipFileNameAndZippedFileDelimiter names a zip archive before the
    /// delimiter and an entry inside it after. The entry is extracted to a temp .xml file and
    /// opened from there.
    /// </summary>
    public void ShowFile(string filePath, int rowNumber)
    {
      // Stays the given path for plain files; for a zipped entry it becomes the temp .xml path
      // once extraction succeeds.
      var filePathToOpen = filePath;
      foreach (Form form in this.MdiChildren)
      {
        if (form is LogForm logForm)
        {
          // A zipped entry is open under its temp file name, so the zip-style path is first mapped
          // through the dictionary before being compared to FileName.
          var filePathToCompare = this._unzippedFilesToTempFilePathDict.ContainsKey(filePath)
                                    ? this._unzippedFilesToTempFilePathDict[filePath]
                                    : filePath;
          if (logForm.FileName.EqualsIgnoreCaseTrim(filePathToCompare))
          {
            // Brings the existing window forward instead of opening a second copy of the same log.
            logForm.Activate();
            logForm.GoToRowNumber(rowNumber, false);

            return;
          }
        }
      }

      if (filePath.ContainsIgnoreCase(LogForm.ZipFileNameAndZippedFileDelimiter))
      {
        // splits[0] is the archive path and splits[1] the entry name. Example: the archive, the
        // delimiter and "app.xml" give a temp folder path joined with "app.xml".
        var splits = filePath.SplitAndTrim(LogForm.ZipFileNameAndZippedFileDelimiter);
        var tempFolder = IOHelper.GetTempFolderPath(true, null);
        var zipFile = new Meldemex.Core.Common.Zip.ZipFile(splits[0]);
        // The whole archive is extracted, not just the requested entry; the rest is removed with
        // the folder below.
        zipFile.ExtractAll(tempFolder);

        var tempFilePath = Path.Combine(tempFolder, splits[1]);
        if (File.Exists(tempFilePath))
        {
          // A fresh temp .xml name, so the entry lives outside the folder that is deleted next.
          filePathToOpen = IOHelper.GetTempFileName(".xml");
          // The entry is moved out of the extraction folder before that folder is deleted, so the
          // copy survives the cleanup.
          File.Move(tempFilePath, filePathToOpen);
          IOHelper.DeleteDirectoryWithNoExceptionsThrown(tempFolder);
          // Recorded so a later request for the same zipped entry matches the LogForm already
          // opened from this temp file instead of extracting again.
          this._unzippedFilesToTempFilePathDict[filePath] = filePathToOpen;
        }
        else
        {
          IOHelper.DeleteDirectoryWithNoExceptionsThrown(tempFolder);
          MessageBox.Show(@"Can't find file in zip file: " + filePath);
          return;
        }
      }

      // Reached only when no open window matched; a successful lookup returns earlier.
      this.OpenLogForm(filePathToOpen).GoToRowNumber(rowNumber, false);
    }

    private void HandleLoggerToolStripComboBoxClick(object? sender, EventArgs e)
    {
    }

    private void HandleShowRememberedLinesWindowToolStripMenuItemClick(object? sender, EventArgs e)
    {
      if (this.ActiveLogForm != null)
      {
        // A new window is created on each call, so repeated clicks can open several
        // remembered-lines windows for one log.
        var rememberedLinesForm = new RememberedLinesForm();
        rememberedLinesForm.ShowRememberedLines(this.ActiveLogForm, this);
      }
    }

    private void HandleConvertUserEnteredToRememberedLinesToolStripMenuItemClick(object? sender, EventArgs e)
    {
      if (this.ActiveLogForm != null)
      {
        this.ActiveLogForm.HandleConvertUserEnteredToRememberedLines();
        // Opens the remembered-lines window only when none is already shown for this log form.
        if (!this.MdiChildren.ToList().Any(x => x is RememberedLinesForm rf && rf.LogForm == this.ActiveLogForm))
        {
          this.HandleShowRememberedLinesWindowToolStripMenuItemClick(null, null);
        }
      }
    }

    private void HandleToggleTimeZoneToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.ToggleTimeZone();
    }

    private void HandleCustomTimeZoneToolStripMenuItemClick(object? sender, EventArgs e)
    {
      this.ActiveLogForm?.ChangeTimeZone();
    }

    protected override void Dispose(bool disposing)
    {
      // components is disposed only when disposing and only when it was created; the base class
      // then releases the form itself.
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the toolbar and menus and wires their handlers, then attaches the form's load,
    /// closing, drag and key handlers. IsMdiContainer = true here creates the MdiClient that the
    /// constructor wires for drag-drop, and the runtime additions to toolStrip1 come after every
    /// item added here.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(MainForm));
      this.toolStrip1 = new ToolStrip();
      this.openToolStripButton = new ToolStripButton();
      this.toolStripSeparator = new ToolStripSeparator();
      this.saveToolStripButton = new ToolStripButton();
      this.toolStripSeparator1 = new ToolStripSeparator();
      this.clipboardToolStripButton = new ToolStripButton();
      this.toolStripSeparator4 = new ToolStripSeparator();
      this.fontSizeBiggerToolStripButton = new ToolStripButton();
      this.fontSizeSmallerToolStripButton = new ToolStripButton();
      this.toolStripSeparator11 = new ToolStripSeparator();
      this.setSelectedTimeToolStripButton = new ToolStripButton();
      this.toolStripSeparator9 = new ToolStripSeparator();
      this.refreshToolStripButton = new ToolStripButton();
      this.toolStripSeparator2 = new ToolStripSeparator();
      this.calculateCaptureTimeToolStripButton = new ToolStripButton();
      this.calculate2ToolStripButton = new ToolStripButton();
      this.toolStripSeparator3 = new ToolStripSeparator();
      this.searchToolStripComboBox = new ToolStripComboBox();
      this.searchToolStripButton = new ToolStripButton();
      this.searchUpToolStripButton = new ToolStripButton();
      this.toolStripSeparator5 = new ToolStripSeparator();
      this.prevExceptionToolStripButton = new ToolStripButton();
      this.nextExceptionToolStripButton = new ToolStripButton();
      this.toolStripSeparator6 = new ToolStripSeparator();
      this.goToTopToolStripButton = new ToolStripButton();
      this.goToBottomToolStripButton = new ToolStripButton();
      this.toolStripSeparator7 = new ToolStripSeparator();
      this.deleteToolStripButton = new ToolStripButton();
      this.toolStripSeparator8 = new ToolStripSeparator();
      this.loggerToolStripComboBox = new ToolStripComboBox();
      this.filterToolStripButton = new ToolStripButton();
      this.searchFolderToolStripButton = new ToolStripButton();
      this.toolStripSeparator10 = new ToolStripSeparator();
      this.threadsToolStripComboBox = new ToolStripComboBox();
      this.filterThreadToolStripButton = new ToolStripButton();
      this.toolStripSeparator12 = new ToolStripSeparator();
      this.nextCommentToolStripButton1 = new ToolStripButton();
      this.prevCommentToolStripButton1 = new ToolStripButton();
      this.menuStrip1 = new MenuStrip();
      this.fileToolStripMenuItem = new ToolStripMenuItem();
      this.openToolStripMenuItem = new ToolStripMenuItem();
      this.refreshToolStripMenuItem = new ToolStripMenuItem();
      this.resetSearchListToolStripMenuItem = new ToolStripMenuItem();
      this.openLogFileComparerToolStripMenuItem = new ToolStripMenuItem();
      this.exitToolStripMenuItem = new ToolStripMenuItem();
      this.windowToolStripMenuItem = new ToolStripMenuItem();
      this.cascadeToolStripMenuItem = new ToolStripMenuItem();
      this.tileVerticalToolStripMenuItem = new ToolStripMenuItem();
      this.tileHorizontalToolStripMenuItem = new ToolStripMenuItem();
      this.arrangeIconsToolStripMenuItem = new ToolStripMenuItem();
      this.showRememberedLinesToolStripMenuItem = new ToolStripMenuItem();
      this.utilitiesToolStripMenuItem = new ToolStripMenuItem();
      this.convertUserEnteredToRememberedLinesToolStripMenuItem = new ToolStripMenuItem();
      this.resetSearchValuesToolStripMenuItem = new ToolStripMenuItem();
      this.toggleTimeZoneToolStripMenuItem = new ToolStripMenuItem();
      this.customTimeZoneToolStripMenuItem = new ToolStripMenuItem();
      this.calculationsToolStripMenuItem = new ToolStripMenuItem();
      this.checkReusedMemoryToolStripMenuItem = new ToolStripMenuItem();
      this.calculateImageDisplayTimeToolStripMenuItem = new ToolStripMenuItem();
      this.calculateImageLoadTimeToolStripMenuItem = new ToolStripMenuItem();
      this.calculateAcqToImageDisplayTimeToolStripMenuItem = new ToolStripMenuItem();
      this.dataflowStartedAndCompletedToolStripMenuItem = new ToolStripMenuItem();
      this.fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem = new ToolStripMenuItem();
      this.fullImageDataFlowStartedToCompletedToolStripMenuItem = new ToolStripMenuItem();
      this.xGridSuppressionTimesToolStripMenuItem = new ToolStripMenuItem();
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem = new ToolStripMenuItem();
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem1 = new ToolStripMenuItem();
      this.toolStrip1.SuspendLayout();
      this.menuStrip1.SuspendLayout();
      this.SuspendLayout();

      // toolStrip1
      this.toolStrip1.Items.AddRange(new ToolStripItem[]
      {
        this.openToolStripButton,
        this.toolStripSeparator,
        this.saveToolStripButton,
        this.toolStripSeparator1,
        this.clipboardToolStripButton,
        this.toolStripSeparator4,
        this.fontSizeBiggerToolStripButton,
        this.fontSizeSmallerToolStripButton,
        this.toolStripSeparator11,
        this.setSelectedTimeToolStripButton,
        this.toolStripSeparator9,
        this.refreshToolStripButton,
        this.toolStripSeparator2,
        this.calculateCaptureTimeToolStripButton,
        this.calculate2ToolStripButton,
        this.toolStripSeparator3,
        this.searchToolStripComboBox,
        this.searchToolStripButton,
        this.searchUpToolStripButton,
        this.toolStripSeparator5,
        this.prevExceptionToolStripButton,
        this.nextExceptionToolStripButton,
        this.toolStripSeparator6,
        this.goToTopToolStripButton,
        this.goToBottomToolStripButton,
        this.toolStripSeparator7,
        this.deleteToolStripButton,
        this.toolStripSeparator8,
        this.loggerToolStripComboBox,
        this.filterToolStripButton,
        this.searchFolderToolStripButton,
        this.toolStripSeparator10,
        this.threadsToolStripComboBox,
        this.filterThreadToolStripButton,
        this.toolStripSeparator12,
        this.nextCommentToolStripButton1,
        this.prevCommentToolStripButton1
      });
      this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
      this.toolStrip1.Location = new Point(0, 24);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new Size(1148, 46);
      this.toolStrip1.TabIndex = 3;
      this.toolStrip1.Text = "toolStrip1";

      // openToolStripButton
      this.openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.openToolStripButton.Image = (Image)resources.GetObject("openToolStripButton.Image");
      this.openToolStripButton.ImageTransparentColor = Color.Magenta;
      this.openToolStripButton.Name = "openToolStripButton";
      this.openToolStripButton.Size = new Size(23, 20);
      this.openToolStripButton.Text = "&Open";
      this.openToolStripButton.Click += this.HandleOpenToolStripButtonClick;

      // toolStripSeparator
      this.toolStripSeparator.Name = "toolStripSeparator";
      this.toolStripSeparator.Size = new Size(6, 23);

      // saveToolStripButton
      this.saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.saveToolStripButton.Image = (Image)resources.GetObject("saveToolStripButton.Image");
      this.saveToolStripButton.ImageTransparentColor = Color.Magenta;
      this.saveToolStripButton.Name = "saveToolStripButton";
      this.saveToolStripButton.Size = new Size(23, 20);
      this.saveToolStripButton.Text = "&Save";
      this.saveToolStripButton.Click += this.HandleSaveToolStripButtonClick;

      // toolStripSeparator1
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new Size(6, 23);

      // clipboardToolStripButton
      this.clipboardToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.clipboardToolStripButton.Image = (Image)resources.GetObject("clipboardToolStripButton.Image");
      this.clipboardToolStripButton.ImageTransparentColor = Color.Magenta;
      this.clipboardToolStripButton.Name = "clipboardToolStripButton";
      this.clipboardToolStripButton.Size = new Size(39, 19);
      this.clipboardToolStripButton.Text = "Copy";
      this.clipboardToolStripButton.Click += this.HandleClipboardToolStripButtonClick;

      // toolStripSeparator4
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new Size(6, 23);

      // fontSizeBiggerToolStripButton
      this.fontSizeBiggerToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.fontSizeBiggerToolStripButton.Image = (Image)resources.GetObject("fontSizeBiggerToolStripButton.Image");
      this.fontSizeBiggerToolStripButton.ImageTransparentColor = Color.Magenta;
      this.fontSizeBiggerToolStripButton.Name = "fontSizeBiggerToolStripButton";
      this.fontSizeBiggerToolStripButton.Size = new Size(23, 20);
      this.fontSizeBiggerToolStripButton.Text = "fontSizeBiggerToolStripButton";
      this.fontSizeBiggerToolStripButton.Click += this.HandleFontSizeBiggerToolStripButtonClick;

      // fontSizeSmallerToolStripButton
      this.fontSizeSmallerToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.fontSizeSmallerToolStripButton.Image = (Image)resources.GetObject("fontSizeSmallerToolStripButton.Image");
      this.fontSizeSmallerToolStripButton.ImageTransparentColor = Color.Magenta;
      this.fontSizeSmallerToolStripButton.Name = "fontSizeSmallerToolStripButton";
      this.fontSizeSmallerToolStripButton.Size = new Size(23, 20);
      this.fontSizeSmallerToolStripButton.Text = "toolStripButton1";
      this.fontSizeSmallerToolStripButton.Click += this.HandleFontSizeSmallerToolStripButtonClick;

      // toolStripSeparator11
      this.toolStripSeparator11.Name = "toolStripSeparator11";
      this.toolStripSeparator11.Size = new Size(6, 23);

      // setSelectedTimeToolStripButton
      this.setSelectedTimeToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.setSelectedTimeToolStripButton.Image = (Image)resources.GetObject("setSelectedTimeToolStripButton.Image");
      this.setSelectedTimeToolStripButton.ImageTransparentColor = Color.Magenta;
      this.setSelectedTimeToolStripButton.Name = "setSelectedTimeToolStripButton";
      this.setSelectedTimeToolStripButton.Size = new Size(109, 19);
      this.setSelectedTimeToolStripButton.Text = "Set Row Start Time";
      this.setSelectedTimeToolStripButton.ToolTipText = "Set Start Time";
      this.setSelectedTimeToolStripButton.Click += this.HandleSetStartTimeRowToolStripLabelClick;

      // toolStripSeparator9
      this.toolStripSeparator9.Name = "toolStripSeparator9";
      this.toolStripSeparator9.Size = new Size(6, 23);

      // refreshToolStripButton
      this.refreshToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.refreshToolStripButton.Image = (Image)resources.GetObject("refreshToolStripButton.Image");
      this.refreshToolStripButton.ImageTransparentColor = Color.Magenta;
      this.refreshToolStripButton.Name = "refreshToolStripButton";
      this.refreshToolStripButton.Size = new Size(50, 19);
      this.refreshToolStripButton.Text = "Refresh";
      this.refreshToolStripButton.Click += this.HandleRefreshToolStripButtonClick;

      // toolStripSeparator2
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new Size(6, 23);

      // calculateCaptureTimeToolStripButton
      this.calculateCaptureTimeToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.calculateCaptureTimeToolStripButton.Image = (Image)resources.GetObject("calculateCaptureTimeToolStripButton.Image");
      this.calculateCaptureTimeToolStripButton.ImageTransparentColor = Color.Magenta;
      this.calculateCaptureTimeToolStripButton.Name = "calculateCaptureTimeToolStripButton";
      this.calculateCaptureTimeToolStripButton.Size = new Size(87, 19);
      this.calculateCaptureTimeToolStripButton.Text = "Calc Cap Time";
      this.calculateCaptureTimeToolStripButton.Click += this.HandleCalculateCaptureTimeToolStripButtonClick;

      // calculate2ToolStripButton
      this.calculate2ToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.calculate2ToolStripButton.Image = (Image)resources.GetObject("calculate2ToolStripButton.Image");
      this.calculate2ToolStripButton.ImageTransparentColor = Color.Magenta;
      this.calculate2ToolStripButton.Name = "calculate2ToolStripButton";
      this.calculate2ToolStripButton.Size = new Size(43, 19);
      this.calculate2ToolStripButton.Text = "Calc 2";
      this.calculate2ToolStripButton.Click += this.HandleCalculate2ToolStripButtonClick;

      // toolStripSeparator3
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new Size(6, 23);

      // searchToolStripComboBox
      this.searchToolStripComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this.searchToolStripComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
      this.searchToolStripComboBox.Name = "searchToolStripComboBox";
      this.searchToolStripComboBox.Size = new Size(150, 23);
      this.searchToolStripComboBox.KeyUp += this.HandleSearchToolStripComboBoxKeyUp;

      // searchToolStripButton
      this.searchToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.searchToolStripButton.Image = (Image)resources.GetObject("searchToolStripButton.Image");
      this.searchToolStripButton.ImageTransparentColor = Color.Magenta;
      this.searchToolStripButton.Name = "searchToolStripButton";
      this.searchToolStripButton.Size = new Size(23, 20);
      this.searchToolStripButton.Text = "Search";
      this.searchToolStripButton.Click += this.HandleSearchToolStripButtonClick;

      // searchUpToolStripButton
      this.searchUpToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.searchUpToolStripButton.Image = (Image)resources.GetObject("searchUpToolStripButton.Image");
      this.searchUpToolStripButton.ImageTransparentColor = Color.Magenta;
      this.searchUpToolStripButton.Name = "searchUpToolStripButton";
      this.searchUpToolStripButton.Size = new Size(23, 20);
      this.searchUpToolStripButton.Text = "Search Up";
      this.searchUpToolStripButton.Click += this.HandleSearchUpToolStripButtonClick;

      // toolStripSeparator5
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new Size(6, 23);

      // prevExceptionToolStripButton
      this.prevExceptionToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.prevExceptionToolStripButton.Image = (Image)resources.GetObject("prevExceptionToolStripButton.Image");
      this.prevExceptionToolStripButton.ImageTransparentColor = Color.Magenta;
      this.prevExceptionToolStripButton.Name = "prevExceptionToolStripButton";
      this.prevExceptionToolStripButton.Size = new Size(62, 19);
      this.prevExceptionToolStripButton.Text = "Prev Error";
      this.prevExceptionToolStripButton.Click += this.HandlePrevExceptionToolStripButtonClick;

      // nextExceptionToolStripButton
      this.nextExceptionToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.nextExceptionToolStripButton.Image = (Image)resources.GetObject("nextExceptionToolStripButton.Image");
      this.nextExceptionToolStripButton.ImageTransparentColor = Color.Magenta;
      this.nextExceptionToolStripButton.Name = "nextExceptionToolStripButton";
      this.nextExceptionToolStripButton.Size = new Size(64, 19);
      this.nextExceptionToolStripButton.Text = "Next Error";
      this.nextExceptionToolStripButton.Click += this.HandleNextExceptionToolStripButtonClick;

      // toolStripSeparator6
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new Size(6, 23);

      // goToTopToolStripButton
      this.goToTopToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.goToTopToolStripButton.Image = (Image)resources.GetObject("goToTopToolStripButton.Image");
      this.goToTopToolStripButton.ImageTransparentColor = Color.Magenta;
      this.goToTopToolStripButton.Name = "goToTopToolStripButton";
      this.goToTopToolStripButton.Size = new Size(30, 19);
      this.goToTopToolStripButton.Text = "Top";
      this.goToTopToolStripButton.Click += this.HandleGoToTopToolStripLabelClick;

      // goToBottomToolStripButton
      this.goToBottomToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.goToBottomToolStripButton.Image = (Image)resources.GetObject("goToBottomToolStripButton.Image");
      this.goToBottomToolStripButton.ImageTransparentColor = Color.Magenta;
      this.goToBottomToolStripButton.Name = "goToBottomToolStripButton";
      this.goToBottomToolStripButton.Size = new Size(51, 19);
      this.goToBottomToolStripButton.Text = "Bottom";
      this.goToBottomToolStripButton.Click += this.HandleGoToBottomToolStripButtonClick;

      // toolStripSeparator7
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      this.toolStripSeparator7.Size = new Size(6, 23);

      // deleteToolStripButton
      this.deleteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.deleteToolStripButton.Image = (Image)resources.GetObject("deleteToolStripButton.Image");
      this.deleteToolStripButton.ImageTransparentColor = Color.Magenta;
      this.deleteToolStripButton.Name = "deleteToolStripButton";
      this.deleteToolStripButton.Size = new Size(44, 19);
      this.deleteToolStripButton.Text = "Delete";
      this.deleteToolStripButton.Click += this.HandleDeleteToolStripButtonClick;

      // toolStripSeparator8
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      this.toolStripSeparator8.Size = new Size(6, 23);

      // loggerToolStripComboBox
      this.loggerToolStripComboBox.Name = "loggerToolStripComboBox";
      this.loggerToolStripComboBox.Size = new Size(400, 23);
      this.loggerToolStripComboBox.SelectedIndexChanged += this.HandleLoggerToolStripComboBoxSelectedIndexChanged;
      this.loggerToolStripComboBox.KeyUp += this.HandleLoggerToolStripComboBoxKeyUp;
      this.loggerToolStripComboBox.Click += this.HandleLoggerToolStripComboBoxClick;

      // filterToolStripButton
      this.filterToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.filterToolStripButton.Image = (Image)resources.GetObject("filterToolStripButton.Image");
      this.filterToolStripButton.ImageTransparentColor = Color.Magenta;
      this.filterToolStripButton.Name = "filterToolStripButton";
      this.filterToolStripButton.Size = new Size(77, 19);
      this.filterToolStripButton.Text = "Filter Logger";
      this.filterToolStripButton.Click += this.HandleFilterLoggerToolStripButtonClick;

      // searchFolderToolStripButton
      this.searchFolderToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.searchFolderToolStripButton.Image = (Image)resources.GetObject("searchFolderToolStripButton.Image");
      this.searchFolderToolStripButton.ImageTransparentColor = Color.Magenta;
      this.searchFolderToolStripButton.Name = "searchFolderToolStripButton";
      this.searchFolderToolStripButton.Size = new Size(82, 19);
      this.searchFolderToolStripButton.Text = "Search Folder";
      this.searchFolderToolStripButton.Click += this.HandleSearchFolderToolStripButton_Click;

      // toolStripSeparator10
      this.toolStripSeparator10.Name = "toolStripSeparator10";
      this.toolStripSeparator10.Size = new Size(6, 23);

      // threadsToolStripComboBox
      this.threadsToolStripComboBox.Name = "threadsToolStripComboBox";
      this.threadsToolStripComboBox.Size = new Size(75, 23);

      // filterThreadToolStripButton
      this.filterThreadToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.filterThreadToolStripButton.Image = (Image)resources.GetObject("filterThreadToolStripButton.Image");
      this.filterThreadToolStripButton.ImageTransparentColor = Color.Magenta;
      this.filterThreadToolStripButton.Name = "filterThreadToolStripButton";
      this.filterThreadToolStripButton.Size = new Size(76, 19);
      this.filterThreadToolStripButton.Text = "Filter Thread";
      this.filterThreadToolStripButton.Click += this.HandleFilterThreadToolStripButtonClick;

      // toolStripSeparator12
      this.toolStripSeparator12.Name = "toolStripSeparator12";
      this.toolStripSeparator12.Size = new Size(6, 23);

      // nextCommentToolStripButton1
      this.nextCommentToolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.nextCommentToolStripButton1.Image = (Image)resources.GetObject("nextCommentToolStripButton1.Image");
      this.nextCommentToolStripButton1.ImageTransparentColor = Color.Magenta;
      this.nextCommentToolStripButton1.Name = "nextCommentToolStripButton1";
      this.nextCommentToolStripButton1.Size = new Size(93, 19);
      this.nextCommentToolStripButton1.Text = "Next Comment";
      this.nextCommentToolStripButton1.Click += this.HandleNextCommentToolStripButtonClick;

      // prevCommentToolStripButton1
      this.prevCommentToolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
      this.prevCommentToolStripButton1.Image = (Image)resources.GetObject("prevCommentToolStripButton1.Image");
      this.prevCommentToolStripButton1.ImageTransparentColor = Color.Magenta;
      this.prevCommentToolStripButton1.Name = "prevCommentToolStripButton1";
      this.prevCommentToolStripButton1.Size = new Size(91, 19);
      this.prevCommentToolStripButton1.Text = "Prev Comment";
      this.prevCommentToolStripButton1.Click += this.HandlePreviousCommentToolStripButtonClick;

      // menuStrip1
      this.menuStrip1.Items.AddRange(new ToolStripItem[]
      {
        this.fileToolStripMenuItem,
        this.windowToolStripMenuItem,
        this.utilitiesToolStripMenuItem,
        this.calculationsToolStripMenuItem
      });
      this.menuStrip1.Location = new Point(0, 0);
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Size = new Size(1148, 24);
      this.menuStrip1.TabIndex = 5;
      this.menuStrip1.Text = "menuStrip1";

      // fileToolStripMenuItem
      this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
      {
        this.openToolStripMenuItem,
        this.refreshToolStripMenuItem,
        this.resetSearchListToolStripMenuItem,
        this.openLogFileComparerToolStripMenuItem,
        this.exitToolStripMenuItem
      });
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      this.fileToolStripMenuItem.Size = new Size(37, 20);
      this.fileToolStripMenuItem.Text = "&File";

      // openToolStripMenuItem
      this.openToolStripMenuItem.Name = "openToolStripMenuItem";
      this.openToolStripMenuItem.Size = new Size(182, 22);
      this.openToolStripMenuItem.Text = "&Open";
      this.openToolStripMenuItem.Click += this.HandleOpenToolStripMenuItemClick;

      // refreshToolStripMenuItem
      this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
      this.refreshToolStripMenuItem.Size = new Size(182, 22);
      this.refreshToolStripMenuItem.Text = "&Refresh";
      this.refreshToolStripMenuItem.Click += this.HandleRefreshToolStripButtonClick;

      // resetSearchListToolStripMenuItem
      this.resetSearchListToolStripMenuItem.Name = "resetSearchListToolStripMenuItem";
      this.resetSearchListToolStripMenuItem.Size = new Size(182, 22);
      this.resetSearchListToolStripMenuItem.Text = "Reset Search list";
      this.resetSearchListToolStripMenuItem.Click += this.HandleResetSearchListToolStripMenuItemClick;

      // openLogFileComparerToolStripMenuItem
      this.openLogFileComparerToolStripMenuItem.Name = "openLogFileComparerToolStripMenuItem";
      this.openLogFileComparerToolStripMenuItem.Size = new Size(182, 22);
      this.openLogFileComparerToolStripMenuItem.Text = "Open Log File Parser";
      this.openLogFileComparerToolStripMenuItem.Click += this.HandleOpenLogFileComparerToolStripMenuItemClick;

      // exitToolStripMenuItem
      this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
      this.exitToolStripMenuItem.Size = new Size(182, 22);
      this.exitToolStripMenuItem.Text = "E&xit";
      this.exitToolStripMenuItem.Click += this.HandleExitToolStripMenuItemClick;

      // windowToolStripMenuItem
      this.windowToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
      {
        this.cascadeToolStripMenuItem,
        this.tileVerticalToolStripMenuItem,
        this.tileHorizontalToolStripMenuItem,
        this.arrangeIconsToolStripMenuItem,
        this.showRememberedLinesToolStripMenuItem
      });
      this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
      this.windowToolStripMenuItem.Size = new Size(63, 20);
      this.windowToolStripMenuItem.Text = "&Window";

      // cascadeToolStripMenuItem
      this.cascadeToolStripMenuItem.Name = "cascadeToolStripMenuItem";
      this.cascadeToolStripMenuItem.Size = new Size(207, 22);
      this.cascadeToolStripMenuItem.Text = "&Cascade";
      this.cascadeToolStripMenuItem.Click += this.HandleCascadeToolStripMenuItemClick;

      // tileVerticalToolStripMenuItem
      this.tileVerticalToolStripMenuItem.Name = "tileVerticalToolStripMenuItem";
      this.tileVerticalToolStripMenuItem.Size = new Size(207, 22);
      this.tileVerticalToolStripMenuItem.Text = "Tile &Vertical";
      this.tileVerticalToolStripMenuItem.Click += this.HandleTileVerticalToolStripMenuItemClick;

      // tileHorizontalToolStripMenuItem
      this.tileHorizontalToolStripMenuItem.Name = "tileHorizontalToolStripMenuItem";
      this.tileHorizontalToolStripMenuItem.Size = new Size(207, 22);
      this.tileHorizontalToolStripMenuItem.Text = "Tile &Horizontal";
      this.tileHorizontalToolStripMenuItem.Click += this.HandleTileHorizontalToolStripMenuItemClick;

      // arrangeIconsToolStripMenuItem
      this.arrangeIconsToolStripMenuItem.Name = "arrangeIconsToolStripMenuItem";
      this.arrangeIconsToolStripMenuItem.Size = new Size(207, 22);
      this.arrangeIconsToolStripMenuItem.Text = "&Arrange Icons";
      this.arrangeIconsToolStripMenuItem.Click += this.HandleArrangeIconsToolStripMenuItemClick;

      // showRememberedLinesToolStripMenuItem
      this.showRememberedLinesToolStripMenuItem.Name = "showRememberedLinesToolStripMenuItem";
      this.showRememberedLinesToolStripMenuItem.Size = new Size(207, 22);
      this.showRememberedLinesToolStripMenuItem.Text = "&Show Remembered Lines";
      this.showRememberedLinesToolStripMenuItem.Click += this.HandleShowRememberedLinesWindowToolStripMenuItemClick;

      // utilitiesToolStripMenuItem
      this.utilitiesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
      {
        this.convertUserEnteredToRememberedLinesToolStripMenuItem,
        this.resetSearchValuesToolStripMenuItem,
        this.toggleTimeZoneToolStripMenuItem,
        this.customTimeZoneToolStripMenuItem
      });
      this.utilitiesToolStripMenuItem.Name = "utilitiesToolStripMenuItem";
      this.utilitiesToolStripMenuItem.Size = new Size(55, 20);
      this.utilitiesToolStripMenuItem.Text = "&Utilties";

      // convertUserEnteredToRememberedLinesToolStripMenuItem
      this.convertUserEnteredToRememberedLinesToolStripMenuItem.Name = "convertUserEnteredToRememberedLinesToolStripMenuItem";
      this.convertUserEnteredToRememberedLinesToolStripMenuItem.Size = new Size(304, 22);
      this.convertUserEnteredToRememberedLinesToolStripMenuItem.Text = "Convert &User Entered To Remembered Lines";
      this.convertUserEnteredToRememberedLinesToolStripMenuItem.Click += this.HandleConvertUserEnteredToRememberedLinesToolStripMenuItemClick;

      // resetSearchValuesToolStripMenuItem
      this.resetSearchValuesToolStripMenuItem.Name = "resetSearchValuesToolStripMenuItem";
      this.resetSearchValuesToolStripMenuItem.Size = new Size(304, 22);
      this.resetSearchValuesToolStripMenuItem.Text = "Reset Search Values";
      this.resetSearchValuesToolStripMenuItem.Click += this.ResetSearchValuesToolStripMenuItemClick;

      // toggleTimeZoneToolStripMenuItem
      this.toggleTimeZoneToolStripMenuItem.Name = "toggleTimeZoneToolStripMenuItem";
      this.toggleTimeZoneToolStripMenuItem.Size = new Size(304, 22);
      this.toggleTimeZoneToolStripMenuItem.Tag = "Toggle Time Zone";
      this.toggleTimeZoneToolStripMenuItem.Text = "Toggle Time Zone";
      this.toggleTimeZoneToolStripMenuItem.Click += this.HandleToggleTimeZoneToolStripMenuItemClick;

      // customTimeZoneToolStripMenuItem
      this.customTimeZoneToolStripMenuItem.Name = "customTimeZoneToolStripMenuItem";
      this.customTimeZoneToolStripMenuItem.Size = new Size(304, 22);
      this.customTimeZoneToolStripMenuItem.Text = "Custom Time Zone";
      this.customTimeZoneToolStripMenuItem.Click += this.HandleCustomTimeZoneToolStripMenuItemClick;

      // calculationsToolStripMenuItem
      this.calculationsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
      {
        this.checkReusedMemoryToolStripMenuItem,
        this.calculateImageDisplayTimeToolStripMenuItem,
        this.calculateImageLoadTimeToolStripMenuItem,
        this.calculateAcqToImageDisplayTimeToolStripMenuItem,
        this.dataflowStartedAndCompletedToolStripMenuItem,
        this.fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem,
        this.fullImageDataFlowStartedToCompletedToolStripMenuItem,
        this.xGridSuppressionTimesToolStripMenuItem,
        this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem,
        this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem1
      });
      this.calculationsToolStripMenuItem.Name = "calculationsToolStripMenuItem";
      this.calculationsToolStripMenuItem.Size = new Size(84, 20);
      this.calculationsToolStripMenuItem.Text = "Calculations";

      // checkReusedMemoryToolStripMenuItem
      this.checkReusedMemoryToolStripMenuItem.Name = "checkReusedMemoryToolStripMenuItem";
      this.checkReusedMemoryToolStripMenuItem.Size = new Size(502, 22);
      this.checkReusedMemoryToolStripMenuItem.Text = "&Check Reused Memory";
      this.checkReusedMemoryToolStripMenuItem.Click += this.HandleCheckReusedMemoryToolStripMenuItemClick;

      // calculateImageDisplayTimeToolStripMenuItem
      this.calculateImageDisplayTimeToolStripMenuItem.Name = "calculateImageDisplayTimeToolStripMenuItem";
      this.calculateImageDisplayTimeToolStripMenuItem.Size = new Size(502, 22);
      this.calculateImageDisplayTimeToolStripMenuItem.Text = "Calculate Image Display Time";
      this.calculateImageDisplayTimeToolStripMenuItem.Click += this.HandleCalculateImageDisplayTimeToolStripMenuItemClick;

      // calculateImageLoadTimeToolStripMenuItem
      this.calculateImageLoadTimeToolStripMenuItem.Name = "calculateImageLoadTimeToolStripMenuItem";
      this.calculateImageLoadTimeToolStripMenuItem.Size = new Size(502, 22);
      this.calculateImageLoadTimeToolStripMenuItem.Text = "Calculate Image Load Time";
      this.calculateImageLoadTimeToolStripMenuItem.Click += this.HandleCalculateImageLoadTimeToolStripMenuItemClick;

      // calculateAcqToImageDisplayTimeToolStripMenuItem
      this.calculateAcqToImageDisplayTimeToolStripMenuItem.Name = "calculateAcqToImageDisplayTimeToolStripMenuItem";
      this.calculateAcqToImageDisplayTimeToolStripMenuItem.Size = new Size(502, 22);
      this.calculateAcqToImageDisplayTimeToolStripMenuItem.Text = "Calculate Acq To Image Display Time";
      this.calculateAcqToImageDisplayTimeToolStripMenuItem.Click += this.HandleCalculateAcqToImageDisplayTimeToolStripMenuItemClick;

      // dataflowStartedAndCompletedToolStripMenuItem
      this.dataflowStartedAndCompletedToolStripMenuItem.Name = "dataflowStartedAndCompletedToolStripMenuItem";
      this.dataflowStartedAndCompletedToolStripMenuItem.Size = new Size(502, 22);
      this.dataflowStartedAndCompletedToolStripMenuItem.Text = "FullImageDataflow Started to Completed";
      this.dataflowStartedAndCompletedToolStripMenuItem.Click += this.HandleDataflowStartedAndCompletedToolStripMenuItemClick;

      // fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem
      this.fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem.Name =
        "fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem";
      this.fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem.Size = new Size(502, 22);
      this.fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem.Text =
        "FullImageDataFlow PerformImagingHangingProtocolBlock Started To Completed";
      this.fullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItem.Click +=
        this.HandleFullImageDataFlowPerformImagingHangingProtocolBlockStartedToCompletedToolStripMenuItemClick;

      // fullImageDataFlowStartedToCompletedToolStripMenuItem
      this.fullImageDataFlowStartedToCompletedToolStripMenuItem.Name = "fullImageDataFlowStartedToCompletedToolStripMenuItem";
      this.fullImageDataFlowStartedToCompletedToolStripMenuItem.Size = new Size(502, 22);
      this.fullImageDataFlowStartedToCompletedToolStripMenuItem.Text = "FullImageDataFlow GridSuppressionBlock Started To Completed";
      this.fullImageDataFlowStartedToCompletedToolStripMenuItem.Click += this.HandleFullImageDataFlowStartedToCompletedToolStripMenuItemClick;

      // xGridSuppressionTimesToolStripMenuItem
      this.xGridSuppressionTimesToolStripMenuItem.Name = "xGridSuppressionTimesToolStripMenuItem";
      this.xGridSuppressionTimesToolStripMenuItem.Size = new Size(502, 22);
      this.xGridSuppressionTimesToolStripMenuItem.Text = "3.x Grid Suppression Times";
      this.xGridSuppressionTimesToolStripMenuItem.Click +=
        this.HandleCalculate3XGridSuppressionTimesToolStripMenuItemClick;

      // xDetectGridLinespartOfGridSuppressionToolStripMenuItem
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem.Name = "xDetectGridLinespartOfGridSuppressionToolStripMenuItem";
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem.Size = new Size(502, 22);
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem.Text = "3.x Detect GridLines (part of Grid Suppression)";
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem.Click += this.Calculate3xDetectGridLinespartOfGridSuppressionToolStripMenuItemClick;

      // xDetectGridLinespartOfGridSuppressionToolStripMenuItem1
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem1.Name = "xDetectGridLinespartOfGridSuppressionToolStripMenuItem1";
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem1.Size = new Size(502, 22);
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem1.Text = "4.x Detect GridLines (part of Grid Suppression)";
      this.xDetectGridLinespartOfGridSuppressionToolStripMenuItem1.Click += this.Calculate4xDetectGridLinespartOfGridSuppressionToolStripMenuItemClick;

      // MainForm
      this.AllowDrop = true;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(1148, 502);
      this.Controls.Add(this.toolStrip1);
      this.Controls.Add(this.menuStrip1);
      this.IsMdiContainer = true;
      this.MainMenuStrip = this.menuStrip1;
      this.Name = "MainForm";
      this.Text = "Log4Net File Comparer";
      this.WindowState = FormWindowState.Maximized;
      this.FormClosing += this.HandleMainFormFormClosing;
      this.Load += this.HandleMainFormLoad;
      this.DragDrop += this.HandleMainFormDragDrop;
      this.DragEnter += this.HandleMainFormDragEnter;
      this.KeyUp += this.HandleKeyUp;
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
