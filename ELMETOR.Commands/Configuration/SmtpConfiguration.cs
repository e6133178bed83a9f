namespace ELMETOR.Commands.Configuration
{
    using System;

    /// <summary>
    /// Represents configuration of the smtp server.
    /// </summary>
    public class SmtpConfiguration
    {
        /// <summary>
        /// Gets the name of the sender.
        /// </summary>
        public string SenderAccount { get; private set; }

        /// <summary>
        /// Gets the password of the sender.
        /// </summary>
        public string SenderPassword { get; private set; }

        /// <summary>
        /// Gets the smtp server.
        /// </summary>
        public string SmtpServer { get; private set; }

        /// <summary>
        /// Gets the port of the smtp server.
        /// </summary>
        public int SmtpPort { get; private set; }

        /// <summary>
        /// Gets the timeout for connecting with the server.
        /// </summary>
        public TimeSpan SmtpTimeout { get; private set; }


        /// <summary>
        /// Creates a new smtp configuration.
        /// </summary>
        /// <param name="senderAccount">The name of the sender.</param>
        /// <param name="senderPassword">The password of the sender.</param>
        /// <param name="smtpServer">The smtp server.</param>
        /// <param name="smtpPort">The port of the smtp server.</param>
        /// <param name="smtpTimeout">The timeout for connecting with the server.</param>
        public SmtpConfiguration(string senderAccount, string senderPassword, string smtpServer, int smtpPort, TimeSpan smtpTimeout)
        {
            // Values are stored as given; nothing is checked for null, port range or timeout
            // length.
            this.SenderAccount = senderAccount;
            this.SenderPassword = senderPassword;
            this.SmtpServer = smtpServer;
            this.SmtpPort = smtpPort;
            this.SmtpTimeout = smtpTimeout;
        }
    }
}
