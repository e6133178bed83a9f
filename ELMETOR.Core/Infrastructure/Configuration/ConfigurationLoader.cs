/*
 * Copies the key filename, temp folder, delete-on-exit flag and service URL from the config
 * section into an ElmetorConfiguration.
 */
using System.Configuration;

namespace ELMETOR.Core.Infrastructure.Configuration
{
    /// <summary>
    /// Reads the "elmetor" section from the application config.
    /// </summary>
    public class ConfigurationLoader
    {
        public ElmetorConfiguration Load()
        {
            var section = ConfigurationManager.GetSection("elmetor") as ElmetorConfigurationSection;
            // The as cast yields null both when the section is absent and when it has another
            // type, and both cases raise the same error.
            if (section == null)
            {
                throw new ConfigurationErrorsException("No configuration found");
            }

            return new ElmetorConfiguration(section.KeyFilename, section.TempFolder, section.DeleteTempFilesOnExit, section.ServiceUrl);
        }
    }
}
