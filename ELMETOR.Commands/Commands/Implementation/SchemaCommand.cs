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
            // The value returned by the service is logged as the schema's file name.
            var filename = this.accountService.DownloadSchema(this.dataSourceName);
            logger.Log(filename);
            return CommandResult.Success();
        }
    }
}
