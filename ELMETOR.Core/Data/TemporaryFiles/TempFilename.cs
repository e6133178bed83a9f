/*
 * Builds names of the form prefix_yyyy-MM-dd-HH-mm-ss.tmp from local time, so two calls with the
 * same prefix within one second give equal names.
 */
using System;

namespace ELMETOR.Core.Data.TemporaryFiles
{
    public class TempFilename
    {
        public string Value { get; private set; }

        private TempFilename(string value)
        {
            Value = value;
        }

        public static TempFilename New(string prefix)
        {
            return new TempFilename(prefix + "_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".tmp");
        }
    }
}
