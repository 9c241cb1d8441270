using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace Meldemex.Core.Utilities.Log4NetFileComparer.Forms
{
    /// <summary>
    /// Lists the ranges of a calculation beside the log they come from. Choosing a range goes to
    /// its start row in the log and restarts TimeDiff there.
    /// </summary>
    public class CalculateTimesResultsForm : Form
    {
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly ListView resultsListView = CreateResultsListView();

        public CalculateTimesResultsForm()
        {
            this.Size = new System.Drawing.Size(500, 400);
            this.Controls.Add(this.resultsListView);
            this.Controls.Add(this.titleLabel);
            this.resultsListView.SelectedIndexChanged += this.HandleResultsListViewSelectedIndexChanged;
        }

        /// <summary>
        /// The log the results were calculated from.
        /// </summary>
        public LogForm CurrentLogForm { get; private set; }

        /// <summary>
        /// Shows the results as an MDI child of the log's parent, unless a parent is already set,
        /// to the right of the log.
        /// </summary>
        public void ShowResults(LogForm logForm, string title, IEnumerable<RangeResult> results)
        {
            this.CurrentLogForm = logForm;
            this.Text = title;
            this.titleLabel.Text = title;
            ShowRanges(this.resultsListView, results);
            if (this.MdiParent == null)
            {
                this.MdiParent = logForm.MdiParent;
            }

            logForm.WindowState = FormWindowState.Normal;
            this.Show();
            this.Height = logForm.Height;
            (this.MdiParent as MainForm)?.LayoutChildren(this);
        }

        internal static ListView CreateResultsListView()
        {
            var listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            listView.Columns.Add("#", 40);
            listView.Columns.Add("Start", 180);
            listView.Columns.Add("End", 180);
            listView.Columns.Add("Difference (ms)", 600);
            return listView;
        }

        /// <summary>
        /// One row per range: its index, start and end timestamps, and the difference as the
        /// result formats it.
        /// </summary>
        internal static void ShowRanges(ListView listView, IEnumerable<RangeResult> results)
        {
            listView.Items.Clear();
            foreach (var result in results)
            {
                var cells = new[]
                {
                    result.Index.ToString(CultureInfo.InvariantCulture),
                    result.StartRow?.Timestamp.ToString(LogForm.DateFormat),
                    result.EndRow.Timestamp.ToString(LogForm.DateFormat),
                    result.ToString()
                };
                listView.Items.Add(new ListViewItem(cells) { Tag = result });
            }
        }

        private void HandleResultsListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.resultsListView.SelectedItems.Count > 0)
            {
                this.CurrentLogForm.GoToRow(((RangeResult)this.resultsListView.SelectedItems[0].Tag).StartRow, true);
            }
        }
    }
}
