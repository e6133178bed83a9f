namespace ELMETOR.Commands.Commands
{
    /// <summary>
    /// Defines the status of a command exit.
    /// </summary>
    public enum CommandExitStatus
    {
        /// <summary>
        /// Indicates a successful execution.
        /// </summary>
        Success, 
        /// <summary>
        /// Indicates an execution with some warnings.
        /// </summary>
        Warning,
        /// <summary>
        /// Indicates an unsuccessful execution.
        /// </summary>
        Error
    }
}
