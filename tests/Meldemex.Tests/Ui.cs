using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Meldemex.Tests
{
    /// <summary>
    /// Runs every window test on one STA thread, as the program runs its forms, and answers the
    /// modal dialogs that a test reaches.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Ui()
        {
            // Mono's file dialogs open in the folder they showed last, or on the desktop when that
            // folder is gone; a fresh machine has no desktop folder.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            var thread = new Thread(() =>
            {
                foreach (var action in Work.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);

            // As Program.Main does, so the grid's dates read the same on every machine.
            thread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            thread.Start();
        }

        public static void Run(Action action)
        {
            ExceptionDispatchInfo failure = null;
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    failure = ExceptionDispatchInfo.Capture(exception);
                }
                finally
                {
                    done.Set();
                }
            });
            if (!done.Wait(TimeSpan.FromSeconds(30)))
            {
                // Names the modal windows that block the test, then closes them so the next test
                // gets the UI thread back.
                var modalWindows = Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList();
                var names = modalWindows.Select(x => x.GetType().Name + " '" + x.Text + "' " + x.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(x)).ToList();
                modalWindows.ForEach(x => x.BeginInvoke(new Action(x.Close)));
                throw new TimeoutException("The window test hung at: " + string.Join(", ", names));
            }

            failure?.Throw();
        }

        public static void Pump()
        {
            for (var i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// When the next modal window opens, types text into its text box (or file name box) and
        /// clicks the button with the given text.
        /// </summary>
        public static void AnswerNextDialog(string buttonText, string text = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList())
                {
                    var controls = form.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(x.Controls.Cast<Control>())).ToList();
                    var button = controls.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == buttonText);
                    if (button != null)
                    {
                        timer.Stop();
                        var textBox = controls.FirstOrDefault(x => x is TextBox || (x is ComboBox comboBox && comboBox.DropDownStyle == ComboBoxStyle.DropDown && x.GetType() == typeof(ComboBox)));
                        var listBox = controls.OfType<ListBox>().FirstOrDefault();
                        if (text != null && listBox != null)
                        {
                            listBox.SelectedItem = listBox.Items.Cast<object>().First(x => x.ToString() == text);
                        }
                        else if (text != null)
                        {
                            textBox.Text = text;
                        }

                        button.PerformClick();
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Writes a log of bare LogEvent lines, one per (logger, message) pair, a second apart
        /// from 10:00:00 UTC.
        /// </summary>
        public static string WriteLog(string folder, string fileName, params string[] loggerLevelThreadMessages)
        {
            Directory.CreateDirectory(folder);
            var lines = new StringBuilder();
            for (var i = 0; i < loggerLevelThreadMessages.Length; i++)
            {
                var parts = loggerLevelThreadMessages[i].Split(new[] { '|' }, 4);
                lines.AppendLine($"<LogEvent logger=\"{parts[0]}\" timestamp=\"2024-03-01T10:00:{i:00}.000Z\" level=\"{parts[1]}\" thread=\"{parts[2]}\" version=\"1.2.0\"><message>{parts[3]}</message>"
                                 + (parts[1] == "ERROR" ? "<exception>System.Exception: boom</exception>" : "") + "</LogEvent>");
            }

            var path = Path.Combine(folder, fileName);
            File.WriteAllText(path, lines.ToString());
            return path;
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Meldemex.Tests", Guid.NewGuid().ToString("N"))).FullName;
        }
    }
}
