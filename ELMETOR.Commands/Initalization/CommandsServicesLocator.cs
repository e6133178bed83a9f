/*
 * Declares a class with no members beyond a parameterless constructor, so it creates no objects
 * and wires no services itself.
 */
using ELMETOR.Commands.Commands;
using ELMETOR.Commands.Commands.Creation;
using ELMETOR.Commands.Commands.Creation.Implementation;
using ELMETOR.Commands.Commands.Implementation;
using ELMETOR.Commands.Commands.Implementation.Jobs;
using ELMETOR.Commands.Configuration;
using ELMETOR.Commands.Mailing;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Model.Services;

namespace ELMETOR.Commands.Initalization
{
    public class CommandsServicesLocator
    {
        public CommandsServicesLocator() {}
    }
}
