namespace ELMETOR.Commands.Commands
{
    /// <summary>
    /// Represents a command.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Gets the description of the command.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context">Context of the command execution.</param>
        /// <returns>Result of the command execution.</returns>
        CommandResult Execute(ExecutionContext context);
    }
}
