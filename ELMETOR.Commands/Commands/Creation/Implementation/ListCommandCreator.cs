/*
 * Builds a ListCommand when the dictionary contains list, passing it the account service and an
 * optional data source name.
 */
namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    using System.Collections.Generic;
    
    using ELMETOR.Core.Model.Services;
    using ELMETOR.Commands.Commands.Implementation;

    public class ListCommandCreator : CommandCreatorBase
    {
        private readonly AccountService accountService;

        public ListCommandCreator(AccountService accountService)
        {   
            this.accountService = accountService;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // ContainsKey already implies Count >= 1; keys other than list and datasource are
            // accepted and ignored.
            return parameters.Count >= 1 
                   && parameters.ContainsKey("list");
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            bool hasSourceName;
            string sourceName;
            // Without datasource the flag is false and the name is empty, so the flag, not the
            // string, tells the command whether a source was given.
            if (parameters.ContainsKey("datasource"))
            {
                hasSourceName = true;
                sourceName = parameters["datasource"];
            }
            else
            {
                hasSourceName = false;
                sourceName = string.Empty;
            }

            return new ListCommand(this.accountService, hasSourceName, sourceName);
        }
    }
}
