/*
 * Watches an input folder and, for each file created there, waits until the file can be opened
 * exclusively, hands its path to the command executor, and then moves it into a "success" or
 * "failed" subfolder with a timestamp added to its name. Intialize must run before any file is
 * handled, because it creates both subfolders and then starts the watcher. Each event is handled
 * on its own in NewFileCreatedHandler, and any exception is logged there rather than thrown.
 */
using System;
using System.IO;
using System.Threading;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Service.Logic
{
    public class InputFilesHandler : IDisposable
    {
        private readonly CommandExecutor fileProcessor;
        private readonly DirectoryInfo inputDirectory;
        private readonly Logger logger;
        /// <summary>
        /// Limits how long WaitUntilFileFullyCopied keeps retrying before it gives up.
        /// </summary>
        private readonly TimeSpan maxFileCopyTime;
        /// <summary>
        /// Null until Intialize runs; MoveToAppropriateOutputFolder relies on these two fields
        /// being set.
        /// </summary>
        private DirectoryInfo failedDirectory;
        private DirectoryInfo successDirectory;
        private FileSystemWatcher systemWatcher;

        public InputFilesHandler(DirectoryInfo inputDirectory, CommandExecutor fileProcessor, Logger logger, TimeSpan maxFileCopyTime)
        {
            this.inputDirectory = inputDirectory;
            this.fileProcessor = fileProcessor;
            this.logger = logger;   
            this.maxFileCopyTime = maxFileCopyTime;
        }

        public void Intialize()
        {
            // The subfolders are created before watching starts, so their creation inside the
            // input folder raises no Created event.
            IntializeSpecialFolders();
            IntializeInputFolderWatcher();
        }

        /// <summary>
        /// Stops watching the input folder.
        /// </summary>
        public void Dispose()
        {
            systemWatcher?.Dispose();
        }

        private void IntializeInputFolderWatcher()
        {
            systemWatcher = new FileSystemWatcher(inputDirectory.FullName);
            systemWatcher.Created += NewFileCreatedHandler;
            systemWatcher.EnableRaisingEvents = true;
        }

        private void IntializeSpecialFolders()
        {
            string successDirectoryFullName = Path.Combine(inputDirectory.FullName, "success");
            string failedDirectoryFullName = Path.Combine(inputDirectory.FullName, "failed");

            successDirectory = new DirectoryInfo(successDirectoryFullName);
            failedDirectory = new DirectoryInfo(failedDirectoryFullName);

            if (!successDirectory.Exists)
                successDirectory.Create();

            if (!failedDirectory.Exists)
                failedDirectory.Create();
        }

        private void NewFileCreatedHandler(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Only existing files pass this check, so a directory created in the input folder
                // is skipped.
                if (IsNewFileCreated(e))
                {
                    logger.Log("New file detected: " + e.Name);

                    WaitUntilFileFullyCopied(e.FullPath);
                    ProcessingResult result = fileProcessor.Process(e.FullPath);
                    MoveToAppropriateOutputFolder(e, result);
                }
            }
            catch (Exception ex)
            {
                logger.Log("Error processing " + ex.Message);
            }
        }

        private void WaitUntilFileFullyCopied(string filePath)
        {
            DateTime startTime = DateTime.Now;
            bool isFileReady = false;

            // The deadline is checked before each attempt: with a 30 second limit, opens are tried
            // at about 0, 10 and 20 seconds, and then the loop stops.
            while (!isFileReady && DateTime.Now - startTime < maxFileCopyTime)
            {
                try
                {
                    // If the exclusive open succeeds, no other process holds the file, so the copy
                    // is taken to be finished.
                    using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        isFileReady = true;
                    }
                }
                catch
                {
                    logger.Log("Waiting for copy to finish: " + filePath);
                    Thread.Sleep(TimeSpan.FromSeconds(10));
                }
            }

            if (!isFileReady)
                throw new Exception("Could not access file in configured time period: " + maxFileCopyTime);
        }

        private void MoveToAppropriateOutputFolder(FileSystemEventArgs e, ProcessingResult result)
        {
            var inputFile = new FileInfo(e.FullPath);
            string outputFolderName = result == ProcessingResult.Success
                                          ? successDirectory.Name
                                          : failedDirectory.Name;
            // This path equals the full path of the chosen subfolder, since both subfolders were
            // created directly inside the input folder.
            string appropriateOutputDirectory = Path.Combine(inputDirectory.FullName, outputFolderName);
            string destinationPath = Path.Combine(appropriateOutputDirectory, AppendDateTo(inputFile.Name));

            inputFile.MoveTo(destinationPath);
        }

        private static bool IsNewFileCreated(FileSystemEventArgs e)
        {
            return File.Exists(e.FullPath)
                   && e.ChangeType == WatcherChangeTypes.Created;
        }

        private static string AppendDateTo(string filename)
        {
            // With the current local time, "report.csv" becomes "report_yyyy-MM-dd-HH-mm-ss.csv",
            // so the extension stays last.
            return Path.GetFileNameWithoutExtension(filename)
                   + DateTime.Now.ToString("_yyyy-MM-dd-HH-mm-ss")
                   + Path.GetExtension(filename);
        }
    }
}
