namespace ELMETOR.Commands.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Represents configuration of a notification message recipient.
    /// </summary>
    public class MailingConfigurationRecipientElement : ConfigurationElement
    {
        /// <summary>
        /// Gets the email of the recipient.
        /// </summary>
        [ConfigurationProperty("email", IsRequired = true)]
        public string Email 
        { 
            // IsRequired makes configuration loading fail when email is absent, so this getter
            // reads a present value.
            get { return (string)this["email"]; }
        }
    }
}
