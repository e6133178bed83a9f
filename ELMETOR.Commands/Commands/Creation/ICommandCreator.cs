namespace ELMETOR.Commands.Commands.Creation
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines methods for creating <see cref="ICommand"/> from command configuration.
    /// </summary>
    public interface ICommandCreator
    {
        /// <summary>
        /// Returns false and leaves command unusable when the parameters are not supported.
        /// </summary>
        bool TryCreate(Dictionary<string, string> parameters, out ICommand command);
    }
}
