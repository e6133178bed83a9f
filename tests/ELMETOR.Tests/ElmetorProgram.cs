/*
 * Gives each test its own copy of a built exe project in a fresh temp folder with bin and work
 * subfolders, and runs it under mono from the work folder, returning what it printed. Tests patch
 * the copied config by text replacement before running. Dispose deletes the whole temp folder,
 * including siblings of work such as ../mail.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ELMETOR.Tests
{
    /// <summary>
    /// A copy of the built ELMETOR.exe with its own config, run under mono from a working folder
    /// of its own, as a user runs it.
    /// </summary>
    public class ElmetorProgram : IDisposable
    {
        public string BinFolder { get; }
        public string WorkFolder { get; }

        /// <summary>
        /// Trimming the trailing separator lets each Parent step below climb exactly one real
        /// folder.
        /// </summary>
        private static readonly DirectoryInfo TestBin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));

        /// <summary>
        /// Climbs five folders from the test output folder, which reaches the repository root when
        /// that folder is tests/ELMETOR.Tests/bin/&lt;configuration&gt;/&lt;framework&gt;.
        /// </summary>
        public static string Root => TestBin.Parent.Parent.Parent.Parent.Parent.FullName;

        public ElmetorProgram(string exeProject = "ELMETOR.Console")
        {
            // Picks the exe project's build for the same configuration folder the tests were built
            // into.
            var built = Path.Combine(Root, exeProject, "bin", TestBin.Parent.Name, "net48");
            var top = Path.Combine(Path.GetTempPath(), "elmetor-" + Guid.NewGuid().ToString("N"));
            BinFolder = Path.Combine(top, "bin");
            WorkFolder = Path.Combine(top, "work");
            Directory.CreateDirectory(BinFolder);
            Directory.CreateDirectory(WorkFolder);
            foreach (var file in Directory.GetFiles(built))
            {
                File.Copy(file, Path.Combine(BinFolder, Path.GetFileName(file)));
            }
        }

        public string ConfigFile => Directory.GetFiles(BinFolder, "*.exe.config").First();

        public void EditConfig(string oldText, string newText)
        {
            // Replaces every occurrence; text that is not found leaves the config unchanged
            // without any error.
            File.WriteAllText(ConfigFile, File.ReadAllText(ConfigFile).Replace(oldText, newText));
        }

        public string InWork(string name) => System.IO.Path.Combine(WorkFolder, name);

        public void Write(string name, string content) => File.WriteAllText(InWork(name), content);

        public string Read(string name) => File.ReadAllText(InWork(name));

        public string Run(params string[] args)
        {
            var exe = Directory.GetFiles(BinFolder, "*.exe").First();
            // Quoting each argument keeps one that contains a space as a single argument.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = WorkFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                // Standard error is drained asynchronously while standard output is read, so a
                // full pipe cannot stall the child; all error text comes after all output.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }

        public void Dispose()
        {
            Directory.Delete(Directory.GetParent(BinFolder).FullName, true);
        }
    }
}
