/*
 * Holds the mail notification settings: an enable flag that can still be changed after
 * construction, the recipients' addresses, one subject template per command exit status, and the
 * SMTP settings. MailingConfigurationLoader builds it from the application configuration.
 */
using System.Collections.Generic;
using ELMETOR.Commands.Commands;

namespace ELMETOR.Commands.Configuration
{
    public class MailingConfiguration
    {
        public bool NotificationsEnabled
        {
            get;
            set;
        }

        public List<string> Recipients
        {
            get;
            private set;
        }

        public Dictionary<CommandExitStatus, string> MailSubjectTemplates
        {
            get;
            private set;
        }

        public SmtpConfiguration SmtpConfiguration
        {
            get;
            private set;
        }

        public MailingConfiguration(
            bool notificationsEnabled,
            Dictionary<CommandExitStatus, string> mailSubjectTemplates,
            List<string> recipients,
            SmtpConfiguration smtpConfiguration)
        {
            this.NotificationsEnabled = notificationsEnabled;
            this.MailSubjectTemplates = mailSubjectTemplates;
            this.Recipients = recipients;
            this.SmtpConfiguration = smtpConfiguration;
        }
    }
}
