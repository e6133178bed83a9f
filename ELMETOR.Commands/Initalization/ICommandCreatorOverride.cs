namespace ELMETOR.Commands.Initalization
{
    using System;

    using ELMETOR.Commands.Commands.Creation;
    using ELMETOR.Core.Infrastructure.Logging;
    using ELMETOR.Core.Intialization;

    /// <summary>
    /// Defines methods for overriding existing command creators.
    /// </summary>
    public interface ICommandCreatorOverride
    {
        /// <summary>
        /// Type of command creator which will be overridden by this command creator override.
        /// </summary>
        Type OverridenType { get; }

        /// <summary>
        /// Gets new implementation of the command creator for the specified implementation of <see cref="OverridenType"/>.
        /// </summary>
        /// <param name="services">Services of the application.</param>
        /// <param name="logger">A logger for logging internal messages.</param>
        /// <returns>New instance of the command creator.</returns>
        ICommandCreator GetCommandCreatorOverride(ElmetorServicesLocator services, Logger logger);
    }
}
