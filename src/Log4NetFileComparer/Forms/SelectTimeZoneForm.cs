/*
 * A modal picker over every time zone the system reports. The OK button's click copies the
 * selected list item into TimeZoneInfo before the dialog closes with DialogResult.OK, while Cancel
 * leaves the property unset.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Meldemex.Core.Utilities.Log4NetFileComparer.Forms
{
    /// <summary>
    /// A dialog listing the system's time zones. OK sets TimeZoneInfo to the chosen zone; Cancel
    /// leaves it null.
    /// </summary>
    public class SelectTimeZoneForm : Form
    {
        private readonly ListBox timeZonesListBox = new ListBox { Dock = DockStyle.Fill };

        public SelectTimeZoneForm()
        {
            this.Text = "Select Time Zone";
            this.Size = new System.Drawing.Size(450, 500);
            this.StartPosition = FormStartPosition.CenterParent;
            this.timeZonesListBox.Items.AddRange(TimeZoneInfo.GetSystemTimeZones().Cast<object>().ToArray());

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            // With no item selected, the as-cast yields null, so an OK result can still come with
            // a null TimeZoneInfo.
            okButton.Click += (sender, e) => this.TimeZoneInfo = this.timeZonesListBox.SelectedItem as TimeZoneInfo;
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(cancelButton);

            this.Controls.Add(this.timeZonesListBox);
            this.Controls.Add(buttonPanel);
            // Enter presses OK and Escape presses Cancel.
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }

        public TimeZoneInfo TimeZoneInfo { get; private set; }
    }
}
