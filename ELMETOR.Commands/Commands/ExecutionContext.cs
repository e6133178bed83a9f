/*
 * Bundles the parsed command line with the dispatcher for a command's Execute call. Both are set
 * in the constructor and can't be changed from outside.
 */
namespace ELMETOR.Commands.Commands
{
    public class ExecutionContext
    {
        public CommandDispatcher Dispatcher
        {
            get;
            private set;
        }

        public CommandInfo CommandInfo
        {
            get;
            private set;
        }

        public ExecutionContext(CommandInfo commandInfo, CommandDispatcher dispatcher)
        {
            this.Dispatcher = dispatcher;
            this.CommandInfo = commandInfo;
        }
    }
}
