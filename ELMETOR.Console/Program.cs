/*
 * Runs one console command: it initializes an engine, builds a dispatcher from the engine's
 * services, parses the arguments into a command and dispatches it, then disposes the engine.
 * Exceptions are logged, or printed if no logger exists.
 */
using ELMETOR.Commands;
using ELMETOR.Commands.Commands;
using ELMETOR.Commands.Initalization;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Intialization;
using System;
using System.Diagnostics;
using System.Linq;

namespace ELMETOR.Console
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // This is declared outside the try so that the catch can tell whether creating the
            // logger itself failed.
            Logger logger = null;
            try
            {
                logger = new Logger("Console", new TraceSource("ELMETOR.Console"));
                logger.Log($"Executing command: {string.Join(" ", args)}", TraceEventType.Verbose);

                using (var engine = new ElmetorEngine())
                {
                    engine.Initialize();
                    var dispatcher = new CommandsModule().Build(engine.Services);
                    var parsedCommand = CommandInfo.Parse(args);
                    dispatcher.Dispatch(parsedCommand);
                }
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    logger.Log($"Error: {ex.Message}");
                }
                else
                {
                    // This is the fallback used when the Logger constructor threw.
                    System.Console.WriteLine($"Error: {ex.Message}");

                }
            }
                
        }
    }
}
