namespace ELMETOR.Commands.Commands
{
    #region

    using System;

    using Core.Infrastructure.Logging;

    using Creation;

    #endregion

    /// <summary>
    /// Dispatcher class that dispatches commands that match argument string
    /// using command's creators.
    /// </summary>
    public class CommandDispatcher
    {
        private readonly CommandFactory commandFactory;

        private readonly Logger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandDispatcher"/> class.
        /// </summary>
        /// <param name="commandFactory">
        /// The command creator.
        /// </param>
        /// <param name="logger">
        /// The logger
        /// </param>
        public CommandDispatcher(CommandFactory commandFactory, Logger logger)
        {
            this.commandFactory = commandFactory;
            this.logger = logger;
        }

        /// <summary>
        /// Dispatched event. Raised when the command has been dispatched.
        /// </summary>
        public event EventHandler<CommandDispatchEventArgs> Dispatched;

        /// <summary>
        /// Dispatching event. Raised when the dispatcher is about to process the 
        ///     command.
        /// </summary>
        public event EventHandler Dispatching;

        /// <summary>
        /// Dispatches the specified command information.
        /// </summary>
        /// <param name="commandInfo">
        /// The command info.
        /// </param>
        public void Dispatch(CommandInfo commandInfo)
        {
            // Dispatching is raised before the command is created, so listeners see every call,
            // including unrecognized ones.
            this.OnDispatching();
            var context = new ExecutionContext(commandInfo, this);
            CommandResult result = CommandResult.Success();
            // Creation happens outside the try, so if the factory throws, Dispatched is never
            // raised.
            ICommand command = this.commandFactory.Create(commandInfo.Parameters);
            try
            {
                // A null command means no creator matched; throwing here sends it through the same
                // error path as failed commands.
                if (command == null)
                {
                    throw new ArgumentException(
                        string.Format("Unrecognized command: {0}.", commandInfo));
                }

                result = command.Execute(context);
            }
            catch (Exception ex)
            {
                // Replaces the default Success, so listeners always get the error result after any
                // exception.
                result = CommandResult.Error(ex);
                this.logger.Log(string.Format("Error: \n{0}", ex));
            }
            finally
            {
                // Raised even on error; the command may be null when nothing matched.
                this.OnDispatched(command, result, context);
            }
        }

        /// <summary>
        /// Called by Dispatch method when the command has been dispatched.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <param name="context">
        /// The execution context.
        /// </param>
        private void OnDispatched(
            ICommand command, CommandResult result, ExecutionContext context)
        {
            if (this.Dispatched != null)
            {
                // Handlers run one after another on this thread, so an exception in one stops the
                // rest and escapes Dispatch.
                this.Dispatched.Invoke(
                    this, new CommandDispatchEventArgs(command, result, context));
            }
        }

        /// <summary>
        /// Called by Dispatch method when the dispatcher is about to process the command.
        /// </summary>
        private void OnDispatching()
        {
            if (this.Dispatching != null)
            {
                this.Dispatching.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
