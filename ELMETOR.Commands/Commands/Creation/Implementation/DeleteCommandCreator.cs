namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    #region

    using System.Collections.Generic;

    using ELMETOR.Commands.Commands.Implementation;

    using Core.Model.Services;

    #endregion

    /// <summary>
    /// Creates a DeleteCommand when the arguments hold only the "delete" key, whose value is the
    /// data source name.
    /// </summary>
    public class DeleteCommandCreator : CommandCreatorBase
    {
        private readonly AccountService accountService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteCommandCreator"/> class.
        /// </summary>
        /// <param name="accountService">
        /// The account service.
        /// </param>
        public DeleteCommandCreator(AccountService accountService)
        {
            this.accountService = accountService;
        }

        /// <summary>
        /// Determines whether this instance supports the specified parameters.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// <c>true</c> if command supports provided parameters; otherwise, <c>false</c>.
        /// </returns>
        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // Any extra argument makes this creator decline, so "delete" can't be combined with
            // other options.
            return parameters.Count == 1 && parameters.ContainsKey("delete");
        }

        /// <summary>
        /// Creates the command.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The <see cref="ICommand"/>.
        /// </returns>
        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            // Whether a key without a value can reach this point depends on how the parameters
            // were parsed.
            string dataSourceName = parameters["delete"];
            return new DeleteCommand(accountService, dataSourceName);
        }
    }
}
