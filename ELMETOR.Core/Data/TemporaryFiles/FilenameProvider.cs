/*
 * Builds temporary file paths inside the configured folder from TempFilename names; it only builds
 * paths and creates no files.
 */
using System.IO;

namespace ELMETOR.Core.Data.TemporaryFiles
{
    public class FilenameProvider
    {
        private readonly string tempFolder;

        public FilenameProvider(string tempFolder)
        {
            this.tempFolder = tempFolder;
        }

        public string New(string prefix)
        {
            return Path.Combine(tempFolder, TempFilename.New(prefix).Value);
        }
    }
}
