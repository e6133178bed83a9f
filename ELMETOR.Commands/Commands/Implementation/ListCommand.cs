/*
 * Prints data source information from the account service. With showDetails it fetches and formats
 * one named data source; otherwise it lists the names of all data sources on the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Data.Remote.Account;

namespace ELMETOR.Commands.Commands.Implementation
{
    public class ListCommand : CommandBase
    {
        private readonly bool showDetails;
        private readonly string dataSourceName;
        private readonly AccountService accountService;

        public ListCommand(
            AccountService accountService, bool showDetails, string dataSourceName)
        {
            this.accountService = accountService;
            this.showDetails = showDetails;
            this.dataSourceName = dataSourceName;
        }
        public override CommandResult Execute(ExecutionContext context)
        {
            if (this.showDetails)
            {
                // dataSourceName is used only in this branch.
                var info = this.accountService.GetDataSourceInformation(this.dataSourceName);
                Console.WriteLine(FormatDetailInfo(info));
            }
            else
            {
                var info = this.accountService.GetAccountGeneralInforamtion();
                Console.WriteLine(FormatGeneralInfo(info));
            }

            return CommandResult.Success();
        }

        private static string FormatDetailInfo(DataSourceInfo dataSourceInfo)
        {
            // Returns five labelled lines, with no newline after the last update value.
            return "Name: " + dataSourceInfo.Name + Environment.NewLine +
                "Entity type name: " + dataSourceInfo.EntityTypeName + Environment.NewLine +
                "AccessId: " + dataSourceInfo.AccessId + Environment.NewLine +
                "Query URL: " + dataSourceInfo.Href + Environment.NewLine +
                "Last update: " + dataSourceInfo.LastUpdate;
        }

        /// <summary>
        /// Puts each name on its own line after the heading, so an empty sequence prints only
        /// "Available datasources: ".
        /// </summary>
        private static string FormatGeneralInfo(IEnumerable<DataSourceInfo> dataSourceInfos)
        {
            var builder = new StringBuilder();
            builder.Append("Available datasources: ");
            foreach(var info in dataSourceInfos)
            {
                builder.Append(Environment.NewLine).Append(info.Name);
            }

            return builder.ToString();
        }
    }
}
