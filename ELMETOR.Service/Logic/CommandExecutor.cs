using ELMETOR.Commands;
using ELMETOR.Commands.Commands;
using ELMETOR.Core.Infrastructure.Logging;
using System;

namespace ELMETOR.Service.Logic
{
    public class CommandExecutor
    {
        private readonly CommandDispatcher commandDispatcher;
        private readonly Logger logger;
        private readonly string commandTemplate;

        public CommandExecutor(CommandDispatcher commandDispatcher, Logger logger, string commandTemplate)
        {
            this.commandDispatcher = commandDispatcher;
            this.logger = logger;
            this.commandTemplate = commandTemplate;
        }

        /// <summary>
        /// Substitutes the file path into the template and dispatches it; any exception is logged
        /// and reported as Failure rather than thrown.
        /// </summary>
        public ProcessingResult Process(string filePath)
        {
            // The template is split on single spaces before the path goes in, so a file path
            // containing spaces stays one argument.
            var commandParts = Array.ConvertAll(commandTemplate.Split(' '), part => part.Replace("@filename", filePath));
            CommandInfo commandInfo;

            try
            {
                commandInfo = CommandInfo.Parse(commandParts);
                // Files that arrive together raise their events on several threads; the one
                // engine and dispatcher take their commands one after another.
                lock (commandDispatcher)
                {
                    commandDispatcher.Dispatch(commandInfo);
                }
            }
            catch (Exception e)
            {
                logger.Log("Error executing command: " + e.Message);
                return ProcessingResult.Failure;
            }

            return ProcessingResult.Success;
        }
    }
}
