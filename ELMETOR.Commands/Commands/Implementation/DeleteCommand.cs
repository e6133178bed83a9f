namespace ELMETOR.Commands.Commands.Implementation
{
    #region

    using System;

    using Core.Data.Remote.Account;
    using Core.Infrastructure.Logging;
    using Core.Model.Services;

    #endregion

    /// <summary>
    /// Deletes a named data source, looking up its access id first because the delete call needs
    /// it.
    /// </summary>
    public class DeleteCommand : CommandBase
    {
        private readonly AccountService accountService;

        private readonly string dataSourceName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteCommand"/> class.
        /// </summary>
        /// <param name="accountService">
        /// The account service.
        /// </param>
        /// <param name="dataSourceName">
        /// The data source name.
        /// </param>
        public DeleteCommand(AccountService accountService, string dataSourceName)
        {
            this.accountService = accountService;
            this.dataSourceName = dataSourceName;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The <see cref="CommandResult"/>.
        /// </returns>
        public override CommandResult Execute(ExecutionContext context)
        {
            // Throws if the lookup fails, and the dispatcher turns that into an error result.
            DataSourceInfo dataSourceInfo =
                this.accountService.GetDataSourceInformation(this.dataSourceName);
            // The service's reply text is printed as it stands, with no check on its content.
            string output =
                this.accountService.DeleteDataSource(
                    dataSourceInfo.AccessId, this.dataSourceName);
            Console.WriteLine(output);
            // Success is reported once DeleteDataSource returns without throwing, whatever text it
            // returned.
            return CommandResult.Success();
        }
    }
}
