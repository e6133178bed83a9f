/*
 * Sends one plain-text mail to all configured recipients over SMTP with SSL, signing in with the
 * sender account. The sender account is also used as the From address.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using ELMETOR.Commands.Configuration;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Commands.Mailing
{
    public class MailSender
    {
        private readonly SmtpConfiguration configuration;
        private readonly Logger logger;
        private readonly List<string> recipients;
 
        public MailSender(
            List<string> recipients, SmtpConfiguration configuration, Logger logger)
        {
            this.recipients = recipients;
            this.configuration = configuration;
            this.logger = logger;
        }

        public void Send(string subject, string body)
        {
            logger.Log("Sending mail notificatication.");
            var message = CreateMessage(subject, body);

            // A new client is created for each message and disposed after sending; a send failure
            // propagates to the caller.
            using(var client = new SmtpClient(configuration.SmtpServer, configuration.SmtpPort))
            {
                client.Credentials = new NetworkCredential(configuration.SenderAccount, configuration.SenderPassword);
                client.EnableSsl = true;
                // Converts the timeout to milliseconds; for example, thirty seconds gives 30000,
                // and any fraction is cut off by the cast.
                client.Timeout = (int)configuration.SmtpTimeout.TotalMilliseconds;
                client.Send(message);
            }
        }

        private MailMessage CreateMessage(string subject, string body)
        {
            var message = new MailMessage()
            {
                From = new MailAddress(configuration.SenderAccount),
                Subject = subject,
                Body = body
            };

            // MailAddressCollection.Add parses each address string and throws on a malformed
            // address.
            this.recipients.ForEach(r => message.To.Add(r));

            return message;
        }
    }
}
