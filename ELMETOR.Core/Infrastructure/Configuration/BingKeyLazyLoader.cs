/*
 * Reads a key from the first line of a file located relative to the application base directory.
 * The read happens on first access to Value, and the trimmed text is cached.
 */
using System;
using System.Configuration;
using System.IO;

namespace ELMETOR.Core.Infrastructure.Configuration
{
    public class BingKeyLazyLoader
    {
        private readonly string bingKeyFilename;
        private string bingKey;

        public string Value
        {
            get
            {
                // The check is on an empty value rather than a loaded flag, so a file whose first
                // line is blank is read again on every access.
                if (string.IsNullOrEmpty(bingKey))
                {
                    LoadBingKeyFromFile();
                }
                return bingKey;
            }
        }

        public BingKeyLazyLoader(string bingKeyFilename)
        {
            this.bingKeyFilename = bingKeyFilename;
        }

        private void LoadBingKeyFromFile()
        {
            var filenameWithAbsolutePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, bingKeyFilename);

            using (var reader = new StreamReader(filenameWithAbsolutePath))
            {
                var temp = reader.ReadLine();
                if (temp == null)
                {
                    // A file with no lines throws here, while a missing file throws from the
                    // StreamReader constructor.
                    throw new ConfigurationErrorsException("No data found in bing key file.");
                }
                bingKey = temp.Trim();
            }
        }

        /// <summary>
        /// Formatting the object triggers the file read, so ToString can throw.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
