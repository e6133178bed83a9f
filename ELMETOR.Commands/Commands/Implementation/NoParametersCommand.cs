namespace ELMETOR.Commands.Commands.Implementation
{
    using System;

    /// <summary>
    /// Implements a command executed when the system is ran without command line parameters.
    /// </summary>
    public class NoParametersCommand : CommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context">Context of the command execution.</param>
        /// <returns>Result of the command execution.</returns>
        public override CommandResult Execute(ExecutionContext context)
        {
            // The "\n" line break is used regardless of platform rather than Environment.NewLine.
            Console.WriteLine("Usage: ELMETOR.exe [options]" + "\n" + @"Type: ""ELMETOR.exe /help"" for help");

            return CommandResult.Success();
        }
    }
}
