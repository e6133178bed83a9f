/*
 * Reads the "mailing" configuration section and copies it into a MailingConfiguration.
 */
using System.Collections.Generic;
using System.Configuration;
using ELMETOR.Commands.Commands;

namespace ELMETOR.Commands.Configuration
{
    public class MailingConfigurationLoader
    {
        public MailingConfiguration Load()
        {
            // If the section isn't registered, GetSection returns null and the first property
            // access below throws. A section registered under another type makes the cast throw.
            var section = (MailingConfigurationSection) ConfigurationManager.GetSection("mailing");

            // One subject template for each exit status: Success, Warning and Error.
            var templates = new Dictionary<CommandExitStatus, string>()
            {
                { CommandExitStatus.Success, section.SuccessSubjectTemplate },
                { CommandExitStatus.Warning, section.WarningSubjectTemplate },
                { CommandExitStatus.Error, section.ErrorSubjectTemplate }
            };

            var recipients = new List<string>();
            // Only each recipient's e-mail address is kept, in configuration order.
            for(int i = 0; i < section.Recipients.Count; i++)
            {
                var recipient = section.Recipients[i];
                recipients.Add(recipient.Email);
            }

            var smtpConfiguration = new SmtpConfiguration(
                section.SenderAccount,
                section.SenderPassword,
                section.SmtpServer,
                section.SmtpPort,
                section.SmtpTimeout);

            return new MailingConfiguration(
                section.NotificationsEnabled,
                templates, recipients, smtpConfiguration);
        }
    }
}
