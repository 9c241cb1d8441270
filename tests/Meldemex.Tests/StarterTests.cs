/*
 * Launches each starter executable under mono with every argument quoted, then returns its exit
 * code, its standard output and the newest log file it wrote since launch. The tests check that a
 * child shell's exit code passes through the starter, and that a missing program is reported as -1
 * and logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Meldemex.Tests
{
    /// <summary>
    /// Runs both built starters under Mono as their users run them.
    /// </summary>
    public class StarterTests
    {
        private static (int ExitCode, string Output, string Log) RunStarter(string exeName, params string[] args)
        {
            var startInfo = new ProcessStartInfo("mono")
            {
                Arguments = string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName + ".exe") }.Concat(args).Select(x => "\"" + x + "\"")),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            // One second earlier, so a log written in the same second as the launch still passes
            // the LastWriteTime filter.
            var started = DateTime.Now.AddSeconds(-1);
            using (var process = Process.Start(startInfo))
            {
                // Reading all output before WaitForExit keeps a full output pipe from stalling the
                // child.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                var logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Prisaza", "AppUpdater");
                // Last throws if the starter wrote no matching log after the launch.
                var log = new DirectoryInfo(logFolder).GetFiles(exeName + "_*.txt").Where(x => x.LastWriteTime >= started)
                                                       .OrderBy(x => x.LastWriteTime).Last();
                return (process.ExitCode, output, File.ReadAllText(log.FullName));
            }
        }

        [Theory]
        [InlineData("ElevatedAppStarterX64")]
        [InlineData("ElevatedAppStarter")]
        public void StartsTheProgramWithItsArgumentsAndReturnsItsExitCode(string exeName)
        {
            var result = RunStarter(exeName, "/bin/sh", "/Arguments:-c 'exit 3'", "/ProcessWindowStyle:Hidden");
            Assert.Equal(3, result.ExitCode);
            Assert.Contains("Result: 3", result.Output);
            Assert.Contains("arguments: -c 'exit 3', result: True", result.Log);
            Assert.Contains("Is current user admin: True", result.Log);
            Assert.Contains("ExitCode= 3", result.Log);
        }

        [Theory]
        [InlineData("ElevatedAppStarterX64")]
        [InlineData("ElevatedAppStarter")]
        public void ReturnsMinusOneAndLogsWhenTheProgramIsMissing(string exeName)
        {
            var result = RunStarter(exeName, "/no/such/program");
            // A process exit code of -1 is seen as 255 on Unix, because the exit status keeps only
            // its low byte.
            Assert.Equal(255, result.ExitCode);
            Assert.Contains("Result: -1", result.Output);
            Assert.Contains("System.IO.FileNotFoundException: File not found /no/such/program", result.Log);
        }
    }
}
