namespace ELMETOR.Commands.Commands
{
    using System;

    /// <summary>
    /// An event args for <see cref="Commands.CommandDispatcher.Dispatching"/> and <see cref="Commands.CommandDispatcher.Dispatched"/> event.
    /// </summary>
    public class CommandDispatchEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the dispatched command.
        /// </summary>
        public ICommand Command { get; private set; }

        /// <summary>
        /// Gets the result of execution of the dispatched command.
        /// </summary>
        public CommandResult Result { get; private set; }

        /// <summary>
        /// Gets the execution context of the dispatched command.
        /// </summary>
        public ExecutionContext Context { get; private set; }

        /// <summary>
        /// Creates a new instance of this event args.
        /// </summary>
        /// <param name="command">The dispatched command.</param>
        /// <param name="result">The result of execution of the dispatched command.</param>
        /// <param name="context">The execution context of the dispatched command.</param>
        public CommandDispatchEventArgs(ICommand command, CommandResult result, ExecutionContext context)
        {
            // The same type serves both events, so Result and Context are what the dispatcher
            // passes; MailBuilder reads Result, Context and Command only from Dispatched.
            this.Command = command;
            this.Result = result;
            this.Context = context;
        }
    }
}
