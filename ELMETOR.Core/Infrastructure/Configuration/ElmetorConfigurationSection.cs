/*
 * Exposes the settings of a configuration section as typed properties. keyFilename, tempFolder and
 * deleteTempFilesOnExit must be present or loading the section fails, and serviceUrl may be left
 * out. Values are converted when the section loads, so a deleteTempFilesOnExit that is not a
 * boolean fails there.
 */
using System.Configuration;

namespace ELMETOR.Core.Infrastructure.Configuration
{
    /// <summary>
    /// The "elmetor" section of the application config.
    /// </summary>
    public class ElmetorConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("keyFilename", IsRequired = true)]
        public string KeyFilename
        {
            get { return (string)this["keyFilename"]; }
        }

        [ConfigurationProperty("tempFolder", IsRequired = true)]
        public string TempFolder
        {
            get { return (string)this["tempFolder"]; }
        }

        [ConfigurationProperty("deleteTempFilesOnExit", IsRequired = true)]
        public bool DeleteTempFilesOnExit
        {
            get { return (bool)this["deleteTempFilesOnExit"]; }
        }

        [ConfigurationProperty("serviceUrl", IsRequired = false)]
        public string ServiceUrl
        {
            get { return (string)this["serviceUrl"]; }
        }
    }
}
