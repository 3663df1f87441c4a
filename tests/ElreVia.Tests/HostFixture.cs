using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The tests share one component manager, as the program does: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElreVia.Tests
{
    /// <summary>Does the host's start once: component manager, plug-in cache, profile, system instances.</summary>
    public class HostFixture
    {
        public HostFixture()
        {
            HostRunner.Program.Start();
            // 052's message service posts through an operation it starts on the context current when it is first made
            // (the program's UI thread) and never ends: made in a test, xUnit's context would wait for it after the test.
            FenveZa.OfflineCyclicData.CyclicSysInstances.MessageService.GetType();
            // The tests' profile: 052 adds no link network to each new project (its option, on when never set); the
            // offline cyclic data tests that want one turn it on and back off.
            FenveZa.OfflineCyclicData.Options.OptionManager.SetCreateNetworkOnNewProject(false);
        }

        /// <summary>Runs the program's host runner (bin/HostRunner.exe, beside the parts, not the tests' copy) under Mono
        /// with the arguments, on this display, credentials in a file of its own; its output, or null when it has not
        /// ended within a minute (then it is ended).</summary>
        public static string RunProgram(string arguments, out int exitCode)
        {
            string runner = Path.Combine(Path.GetDirectoryName(typeof(HostFixture).Assembly.Location), "..", "..", "..", "bin", "HostRunner.exe");
            var start = new ProcessStartInfo("mono", "\"" + runner + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.EnvironmentVariables["WINDOWS_CREDENTIAL_STORE"] = Path.Combine(Path.GetTempPath(), "runner-tests-credentials.txt");
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    exitCode = -1;
                    return null;
                }
                exitCode = process.ExitCode;
                return output.Result + error.Result;
            }
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
