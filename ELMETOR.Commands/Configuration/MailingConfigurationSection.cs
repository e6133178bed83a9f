/*
 * Maps the attributes and the recipients child collection of the "mailing" configuration section
 * to typed properties. Every property is marked required, so the configuration system rejects a
 * section that lacks any of them. The configuration system converts values to bool, int or
 * TimeSpan before the casts in the getters.
 */
using System;
using System.Configuration;

namespace ELMETOR.Commands.Configuration
{
    public class MailingConfigurationSection : System.Configuration.ConfigurationSection
    {
        [ConfigurationProperty("notificationsEnabled", IsRequired = true)]
        public bool NotificationsEnabled
        {
            get { return (bool)this["notificationsEnabled"]; }
        }

        [ConfigurationProperty("successSubjectTemplate", IsRequired = true)]
        public string SuccessSubjectTemplate
        {
            get { return (string)this["successSubjectTemplate"]; }
        }

        [ConfigurationProperty("warningSubjectTemplate", IsRequired = true)]
        public string WarningSubjectTemplate
        {
            get { return (string)this["warningSubjectTemplate"]; }
        }

        [ConfigurationProperty("errorSubjectTemplate", IsRequired = true)]
        public string ErrorSubjectTemplate
        {
            get { return (string)this["errorSubjectTemplate"]; }
        }

        [ConfigurationProperty("smtpServer", IsRequired = true)]
        public string SmtpServer
        {
            get { return (string)this["smtpServer"]; }
        }

        [ConfigurationProperty("smtpPort", IsRequired = true)]
        public int SmtpPort
        {
            get { return (int)this["smtpPort"]; }
        }

        /// <summary>
        /// Parsed as a TimeSpan, for example "00:00:30" for thirty seconds; MailSender turns it
        /// into milliseconds.
        /// </summary>
        [ConfigurationProperty("smtpTimeout", IsRequired = true)]
        public TimeSpan SmtpTimeout
        {
            get { return (TimeSpan)this["smtpTimeout"]; }
        }

        [ConfigurationProperty("senderAccount", IsRequired = true)]
        public string SenderAccount
        {
            get { return (string)this["senderAccount"]; }
        }

        [ConfigurationProperty("senderPassword", IsRequired = true)]
        public string SenderPassword
        {
            get { return (string)this["senderPassword"]; }
        }

        /// <summary>
        /// A child collection element whose entries are turned into the recipient address list by
        /// MailingConfigurationLoader.
        /// </summary>
        [ConfigurationProperty("recipients", IsRequired = true)]
        public MailingConfigurationReciptientsCollection Recipients
        {
            get { return (MailingConfigurationReciptientsCollection)this["recipients"]; }
        }
    }
}
