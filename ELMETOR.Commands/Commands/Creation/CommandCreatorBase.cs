/*
 * Template for command creators. TryCreate calls Create only when Supports accepts the parameter
 * set; otherwise it returns false with a null command.
 */
using System.Collections.Generic;

namespace ELMETOR.Commands.Commands.Creation
{
    public abstract class CommandCreatorBase : ICommandCreator
    {
        public bool TryCreate(Dictionary<string, string> parameters, out ICommand command)
        {
            if (this.Supports(parameters))
            {
                command = this.Create(parameters);
                return true;
            }

            command = null;
            return false;
        }

        protected abstract bool Supports(Dictionary<string, string> parameters);

        protected abstract ICommand Create(Dictionary<string, string> parameters);
    }
}
