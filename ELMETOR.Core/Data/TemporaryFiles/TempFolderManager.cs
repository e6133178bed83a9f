/*
 * Owns a temporary folder: Intialize creates it if absent, CleanUpFiles empties it between uses,
 * and Dispose deletes the whole folder when removal on exit was requested.
 */
using System;
using System.IO;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Core.Data.TemporaryFiles
{
    public class TempFolderManager : IDisposable
    {
        private bool initialized;
        private readonly Logger logger;
        private readonly string tempFolderName;
        private readonly bool removeTempFolderOnExit;

        public TempFolderManager(Logger logger, string tempFolderName, bool removeTempFolderOnExit)
        {
            this.logger = logger;
            this.tempFolderName = tempFolderName;
            this.removeTempFolderOnExit = removeTempFolderOnExit;
        }

        public void Intialize()
        {
            if (!Directory.Exists(tempFolderName))
            {
                Directory.CreateDirectory(tempFolderName);
            }
            // Dispose deletes the folder only once this is set, so a manager that was never
            // initialized leaves an existing folder alone.
            initialized = true;
        }

        public void CleanUpFiles()
        {
            if (Directory.Exists(tempFolderName))
            {
                // Only files directly inside the folder are deleted; subfolders and their contents
                // stay. This works whether or not Intialize ran.
                string[] files = Directory.GetFiles(tempFolderName);
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }
        }

        public void Dispose()
        {
            if (removeTempFolderOnExit && initialized)
            {
                try
                {
                    // Recursive delete; a failure is logged instead of thrown, so Dispose does not
                    // throw from here.
                    Directory.Delete(tempFolderName, true);
                }
                catch (Exception e)
                {
                    logger.Log("Cannot delete temp folder. Error: " + e.Message);
                }
            }
        }
    }
}
