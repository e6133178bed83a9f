namespace ELMETOR.Commands.Commands
{
    #region

    using System;

    #endregion

    /// <summary>
    /// Wrapper for command execution results.
    /// </summary>
    public class CommandResult
    {
        /// <summary>
        /// Private so results come only from the factory methods, which pair each status with its
        /// messages.
        /// </summary>
        private CommandResult(
            CommandExitStatus exitStatus, string shortMessage, string detailedMessage)
        {
            this.ExitStatus = exitStatus;
            this.ShortMessage = shortMessage;
            this.DetailedMessage = detailedMessage;
        }

        /// <summary>
        /// Gets or sets the exit status.
        /// </summary>
        public CommandExitStatus ExitStatus { get; private set; }

        /// <summary>
        /// Gets or sets the short message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets or sets the detailed message.
        /// </summary>
        public string DetailedMessage { get; private set; }

        /// <summary>
        /// Success with no message.
        /// </summary>
        /// <returns>
        /// The command result.
        /// </returns>
        public static CommandResult Success()
        {
            // Both messages are empty strings rather than null, so consumers can format them
            // without null checks.
            return new CommandResult(
                CommandExitStatus.Success, string.Empty, string.Empty);
        }

        /// <summary>
        /// Error command result.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <returns>
        /// The <see cref="CommandResult"/>.
        /// </returns>
        public static CommandResult Error(Exception exception)
        {
            // The short message is the exception message and the detailed one is the full ToString
            // text, stack trace included.
            return new CommandResult(
                CommandExitStatus.Error, exception.Message, exception.ToString());
        }

        /// <summary>
        /// Error command result.
        /// </summary>
        /// <param name="shortMessage">
        /// The short message.
        /// </param>
        /// <param name="detailedMessage">
        /// The detailed message.
        /// </param>
        /// <returns>
        /// The <see cref="CommandResult"/>.
        /// </returns>
        public static CommandResult Error(string shortMessage, string detailedMessage)
        {
            return new CommandResult(
                CommandExitStatus.Error, shortMessage, detailedMessage);
        }

        /// <summary>
        /// Warning command result.
        /// </summary>
        /// <param name="warningMessage">
        /// The warning message.
        /// </param>
        /// <returns>
        /// The <see cref="CommandResult"/>.
        /// </returns>
        public static CommandResult Warning(string warningMessage)
        {
            // No detail is given, so the detailed message is an empty string.
            return new CommandResult(
                CommandExitStatus.Warning, warningMessage, string.Empty);
        }

        /// <summary>
        /// Warning command result.
        /// </summary>
        /// <param name="warningMessage">
        /// The warning message.
        /// </param>
        /// <param name="detailedMessage">
        /// The detailed message.
        /// </param>
        /// <returns>
        /// The <see cref="CommandResult"/>.
        /// </returns>
        public static CommandResult Warning(
            string warningMessage, string detailedMessage)
        {
            // Used when a run partly succeeds, for example when geocoding fails for some entities
            // and their keys go in the detailed message.
            return new CommandResult(
                CommandExitStatus.Warning, warningMessage, detailedMessage);
        }
    }
}
