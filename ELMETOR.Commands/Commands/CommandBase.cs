/*
 * Base for commands: subclasses supply Execute, and Description stays an empty string unless
 * overridden.
 */
using ELMETOR.Commands.Mailing;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Commands.Commands
{
    public abstract class CommandBase : ICommand
    {
        public abstract CommandResult Execute(ExecutionContext context);

        public virtual string Description
        {
            get { return string.Empty; }
        }
    }
}
