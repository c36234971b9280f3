/*
 * Runs the licence helper as a separate dotnet process and checks the exit code and printed
 * message for status, activate and deactivate, against a licence backend that activates nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Fork.Tests
{
    public class LicenseHelperTests
    {
        /// <summary>
        /// Only standard output is redirected, and it is read to the end before waiting, so the
        /// helper cannot stall on a full pipe.
        /// </summary>
        static (int ExitCode, string Output) RunHelper(params string[] args)
        {
            var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Fork.License.dll"));
            foreach (var arg in args)
                startInfo.ArgumentList.Add(arg);

            using var process = Process.Start(startInfo);
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }

        [Fact]
        public void StatusActivateAndDeactivateAnswerAsTheRefusingLicenceServerLets()
        {
            // Running with no arguments must behave exactly like "status".
            foreach (var status in new[] { RunHelper(), RunHelper("status") })
            {
                Assert.Equal(3, status.ExitCode);
                Assert.Contains("License is not activated", status.Output);
            }

            var activate = RunHelper("activate", "someone@example.com", "ABCD-1234");
            Assert.Equal(7, activate.ExitCode);
            Assert.Contains("License activation failed: Unverified", activate.Output);

            var deactivate = RunHelper("deactivate");
            Assert.Equal(0, deactivate.ExitCode);
            Assert.Contains("License deactivation succeeded", deactivate.Output);
        }
    }
}
