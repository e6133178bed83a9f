/*
 * Asks the account service to download the schema for the named data source, logs the status
 * string it returns, and reports success whatever that status is.
 */
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Commands.Commands.Implementation
{
    public class SchemaCommand : CommandBase
    {
        private readonly string dataSourceName;
        private readonly AccountService accountService;
        private readonly Logger logger;

        public SchemaCommand(AccountService accountService, Logger logger, string dataSourceName)
        {
            this.accountService = accountService;
            this.logger = logger;
            this.dataSourceName = dataSourceName;
        }

        public override CommandResult Execute(ExecutionContext context)
        {
            // The service returns the name of the reply's status, which is logged.
            var status = this.accountService.DownloadSchema(this.dataSourceName);
            logger.Log(status);
            return CommandResult.Success();
        }
    }
}
