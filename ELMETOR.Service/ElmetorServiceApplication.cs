using System;
using System.Configuration;
using System.IO;
using ELMETOR.Commands.Initalization;
using ELMETOR.Core.Intialization;
using ELMETOR.Service.Commands;
using ELMETOR.Service.Logic;

namespace ELMETOR.Service
{
    /// <summary>
    /// Watches the input folder of appSettings "inputFolder" and runs "commandTemplate" on each new
    /// file, with the service's geocode command creator in place of the console's.
    /// </summary>
    public class ElmetorServiceApplication
    {
        private ElmetorEngine engine;
        private InputFilesHandler filesHandler;

        public void Start()
        {
            engine = new ElmetorEngine();
            engine.Initialize();
            var logger = engine.Services.LoggerFactory.Create("Service");
            var dispatcher = new CommandsModule().Build(engine.Services, new ICommandCreatorOverride[] { new ServiceGeocodingCommandCreatorOverride() });
            var executor = new CommandExecutor(dispatcher, logger, ConfigurationManager.AppSettings["commandTemplate"]);
            // ServiceGeocodingCommandCreator writes its results there.
            Directory.CreateDirectory(Path.Combine("..", "geocoded"));
            var inputFolder = ConfigurationManager.AppSettings["inputFolder"];
            filesHandler = new InputFilesHandler(
                Directory.CreateDirectory(inputFolder), executor, logger,
                TimeSpan.Parse(ConfigurationManager.AppSettings["maxFileCopyTime"]));
            filesHandler.Intialize();
            logger.Log("Watching " + inputFolder);
        }

        public void Stop()
        {
            filesHandler?.Dispose();
            engine?.Dispose();
        }
    }
}
