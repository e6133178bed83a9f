/*
 * Matches only an empty parameter set, such as Parse yields for an empty or all-space command
 * line, and returns a new NoParametersCommand for it.
 */
using System.Collections.Generic;
using ELMETOR.Commands.Commands.Implementation;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    public class NoParametersCommandCreator : CommandCreatorBase
    {
        protected override bool Supports(Dictionary<string, string> parameters)
        {
            return parameters.Count == 0;
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            return new NoParametersCommand();
        }
    }
}
