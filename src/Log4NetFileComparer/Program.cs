/*
 * Starts a Windows Forms application under the invariant culture, stores the command-line
 * arguments in a static field, and reports any exception that escapes startup on the console and
 * in a message box. RangeTest reads a fixed log file, pairs acquisition start and end entries into
 * numbered ranges, and splits each range into timed phases.
 */
using System;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Meldemex.Core.Common.Logging.Log4Net;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
   internal static class Program
   {
      internal static string[] CommandLineArgs;

      /// <summary>
      /// HandleProcessCorruptedStateExceptions lets the catch below also receive corrupted-state
      /// exceptions such as access violations, which .NET Framework would otherwise not deliver to
      /// managed handlers.
      /// </summary>
      [STAThread]
      [HandleProcessCorruptedStateExceptions]
      private static void Main(string[] args)
      {
         try
         {
            // Both cultures are set to invariant so that parsed and displayed timestamps and
            // numbers do not depend on the machine's regional settings.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // This is assigned before MainForm is constructed, so the arguments are already in
            // place while the form is being built.
            CommandLineArgs = args;
            // These two calls must come before any window is created;
            // SetCompatibleTextRenderingDefault throws if a window already exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
         }

         catch (Exception ex)
         {
            // The full exception text goes to both the console and a dialog, and then Main
            // returns, ending the process.
            Console.WriteLine(ex);
            MessageBox.Show(ex.ToString());
         }
      }

      /// <summary>
      /// Runs the whole pipeline on one file: serialize events, pair start/end entries from
      /// Constants, then break each pair into phases; the phase results are discarded.
      /// </summary>
      private static void RangeTest()
      {
         const string filePath = @"C:\Work\Cuattro\BugsInfo\06312\GeneralLog_SpeedTest_3.2.089\20121108_083810_16_308_GeneralLog.xml";

         var serializer = new Log4NetFileSerializer();
         var rows = serializer.GetLogEventsFromFile(filePath);

         var results = TimeDifferenceCalculator.GetRanges(rows, Constants.AcquisitionStartLogEntries,
                                                          Constants.AcquisitionEndLogEntries);

         TimeDifferenceCalculator.GetAcquisitionRangeResults(rows, results);
      }
   }
}
