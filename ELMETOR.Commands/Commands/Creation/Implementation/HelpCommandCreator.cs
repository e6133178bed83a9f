/*
 * Creates a HelpCommand only for a dictionary whose single entry is help with a null value; a help
 * key with any value, even an empty string, or any extra key leaves the dictionary unmatched.
 */
namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    using System.Collections.Generic;

    using ELMETOR.Commands.Commands.Implementation;

    /// <summary>
    /// Defines methods for creating instances of <see cref="HelpCommand"/>.
    /// </summary>
    public class HelpCommandCreator : CommandCreatorBase
    {
        protected override bool Supports(Dictionary<string, string> parameters)
        {
            return parameters.Count == 1
                   && parameters.ContainsKey("help")
                   && parameters["help"] == null;
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            return new HelpCommand();
        }
    }
}
