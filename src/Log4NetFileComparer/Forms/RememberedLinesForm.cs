/*
 * Shows a log's remembered lines in a list sorted by line number, and keeps that list in step with
 * the log's RememberedLines collection. ShowRememberedLines must run first. It sets LogForm, fills
 * the list, subscribes to CollectionChanged and places the window as an MDI child of the main
 * form, to the right of the log. Each change to the collection rebuilds the whole list, and
 * selecting an item moves the log to that item's line number. Closing the form unsubscribes it, so
 * a closed window stops following the log.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Meldemex.Core.Utilities.Log4NetFileComparer.Forms
{
    /// <summary>
    /// Lists a log's remembered lines and follows them as they change. Choosing a line goes to it
    /// in the log.
    /// </summary>
    public class RememberedLinesForm : Form
    {
        private readonly ListView rememberedLinesListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public RememberedLinesForm()
        {
            this.Size = new System.Drawing.Size(400, 400);
            this.rememberedLinesListView.Columns.Add("Line", 70);
            this.rememberedLinesListView.Columns.Add("Comment", 600);
            this.Controls.Add(this.rememberedLinesListView);
            this.rememberedLinesListView.SelectedIndexChanged += this.HandleRememberedLinesListViewSelectedIndexChanged;
            // The handler reads LogForm, so this relies on ShowRememberedLines having set it
            // before the form is closed.
            this.FormClosed += (sender, e) => this.LogForm.RememberedLines.CollectionChanged -= this.HandleRememberedLinesChanged;
        }

        public LogForm LogForm { get; private set; }

        /// <summary>
        /// Shows the lines as an MDI child of mainForm, to the right of the log.
        /// </summary>
        public void ShowRememberedLines(LogForm logForm, MainForm mainForm)
        {
            this.LogForm = logForm;
            this.Text = "Remembered Lines: " + logForm.Text;
            this.ShowLines();
            // The subscription comes after the first fill, so only later adds and removes rebuild
            // the list through HandleRememberedLinesChanged.
            logForm.RememberedLines.CollectionChanged += this.HandleRememberedLinesChanged;
            this.MdiParent = mainForm;
            logForm.WindowState = FormWindowState.Normal;
            this.Show();
            mainForm.LayoutChildren(this);
        }

        private void HandleRememberedLinesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowLines();
        }

        private void ShowLines()
        {
            this.rememberedLinesListView.Items.Clear();
            foreach (var rememberedLine in this.LogForm.RememberedLines.OrderBy(x => x.LineNumber))
            {
                var cells = new[] { rememberedLine.LineNumber.ToString(CultureInfo.InvariantCulture), rememberedLine.Comment };
                this.rememberedLinesListView.Items.Add(new ListViewItem(cells) { Tag = rememberedLine });
            }
        }

        private void HandleRememberedLinesListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.rememberedLinesListView.SelectedItems.Count > 0)
            {
                // Each item's Tag holds its RememberedLine, so the jump uses the stored line
                // number, not the item's position in the sorted list.
                this.LogForm.GoToRowNumber(((RememberedLine)this.rememberedLinesListView.SelectedItems[0].Tag).LineNumber, false);
            }
        }
    }
}
