/*
 * Builds a SchemaCommand when schema is the only parameter, taking its value as the data source
 * name and passing the account service and logger along.
 */
using System.Collections.Generic;
using ELMETOR.Commands.Commands.Implementation;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    public class SchemaCommandCreator : CommandCreatorBase
    {
        private readonly AccountService accountService;
        private readonly Logger logger;

        public SchemaCommandCreator(
            AccountService accountService, Logger logger)
        {
            this.accountService = accountService;
            this.logger = logger;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            return parameters.Count == 1 && parameters.ContainsKey("schema");
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            // A bare /schema leaves the data source name null.
            var dataSourceName = parameters["schema"];
            return new SchemaCommand(this.accountService, this.logger, dataSourceName);
        }
    }
}
