/*
 * A reusable tool window that reads a log file, cuts it into timed ranges between messages
 * matching a start and an end regular expression, and lists them with the same columns and cell
 * format as the results form. A caller may prefill the path through SetFilePath. Parse checks the
 * three inputs, reads the file, computes the ranges, and reports either their count or the error
 * message in the label beside the button. A close by the user hides the window instead of
 * disposing it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Meldemex.Core.Common;
using Meldemex.Core.Common.Logging.Log4Net;
using Meldemex.Core.Utilities.Log4NetFileComparer.Forms;

namespace Meldemex.Core.Utilities.Log4NetFileComparer.LogFileParser
{
    /// <summary>
    /// A tool window that times the ranges of a log file between rows whose messages match a
    /// start and an end regular expression.
    /// </summary>
    public class LogFileParserForm : Form
    {
        private readonly TextBox filePathTextBox = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox startPatternTextBox = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox endPatternTextBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Button parseButton = new Button { Text = "Parse" };
        private readonly Label messageLabel = new Label { Dock = DockStyle.Fill };
        private readonly ListView resultsListView = CalculateTimesResultsForm.CreateResultsListView();

        public LogFileParserForm()
        {
            this.Text = "Log File Parser";
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Size = new System.Drawing.Size(700, 500);

            // The panel has two columns: labels in a fixed 100-pixel column on the left, and
            // inputs taking the rest. The fourth row puts the Parse button under the labels and
            // the message label beside it.
            var fieldsPanel = new TableLayoutPanel { Dock = DockStyle.Top, Height = 125, ColumnCount = 2 };
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            fieldsPanel.Controls.Add(new Label { Text = "File" }, 0, 0);
            fieldsPanel.Controls.Add(this.filePathTextBox, 1, 0);
            fieldsPanel.Controls.Add(new Label { Text = "Start pattern" }, 0, 1);
            fieldsPanel.Controls.Add(this.startPatternTextBox, 1, 1);
            fieldsPanel.Controls.Add(new Label { Text = "End pattern" }, 0, 2);
            fieldsPanel.Controls.Add(this.endPatternTextBox, 1, 2);
            fieldsPanel.Controls.Add(this.parseButton, 0, 3);
            fieldsPanel.Controls.Add(this.messageLabel, 1, 3);

            // The fill-docked list is added before the top-docked panel, so the panel docks first
            // and the list takes the space left below it.
            this.Controls.Add(this.resultsListView);
            this.Controls.Add(fieldsPanel);
            this.AcceptButton = this.parseButton;
            this.parseButton.Click += this.HandleParseButtonClick;

            // MainForm creates this window once and shows it again, so closing only hides it.
            this.FormClosing += (sender, e) =>
            {
                // Only a user close becomes a hide; closes for other reasons, such as the
                // application exiting, still go through and dispose the form.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Hide();
                }
            };
        }

        public void SetFilePath(string filePath)
        {
            this.filePathTextBox.Text = filePath;
        }

        private void HandleParseButtonClick(object sender, EventArgs e)
        {
            // The list is cleared up front, so a rejected or failed parse never leaves the
            // previous results on show.
            this.resultsListView.Items.Clear();
            // The path is checked for whitespace-only text, but the patterns only for empty text,
            // so a pattern of spaces is accepted and matched as written.
            if (this.filePathTextBox.Text.IsNullOrWhiteSpaceTrimmed() || string.IsNullOrEmpty(this.startPatternTextBox.Text) || string.IsNullOrEmpty(this.endPatternTextBox.Text))
            {
                this.messageLabel.Text = "Enter a file path, a start pattern and an end pattern.";
                return;
            }

            try
            {
                var rows = new Log4NetFileSerializer().GetLogEventsFromFile(this.filePathTextBox.Text.Trim());
                // ToList runs the calculation once, so the list and the count come from the same
                // materialised ranges.
                var ranges = TimeDifferenceCalculator.GetRanges(rows, new Regex(this.startPatternTextBox.Text), new Regex(this.endPatternTextBox.Text)).ToList();
                CalculateTimesResultsForm.ShowRanges(this.resultsListView, ranges);
                this.messageLabel.Text = ranges.Count + " ranges found";
            }
            catch (Exception exception)
            {
                // A missing file, an invalid regular expression and a reading error all end here
                // and only set the message label.
                this.messageLabel.Text = "Cannot parse the file: " + exception.Message;
            }
        }
    }
}
