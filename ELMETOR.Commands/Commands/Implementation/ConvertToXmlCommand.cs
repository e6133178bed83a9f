/*
 * Converts a data file to XML. The data repository loads the input file, and the loaded data is
 * saved under the output name in XML format.
 */
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Commands.Commands.Implementation
{
    public class ConvertToXmlCommand : CommandBase
    {
        private readonly string inputFilename;
        private readonly string outputFilename;

        private readonly DataRepository dataRepository;
        private readonly Logger logger;

        public ConvertToXmlCommand(DataRepository dataRepository, Logger logger, string inputFilename, string outputFilename) 
        {
            this.dataRepository = dataRepository;
            this.logger = logger;
            this.inputFilename = inputFilename;
            this.outputFilename = outputFilename;
        }

        /// <summary>
        /// Loading must finish before saving. Success is reported only after both repository calls
        /// return; an exception from either one propagates instead of becoming an error result.
        /// </summary>
        public override CommandResult Execute(ExecutionContext context)
        {
            logger.Log("Converting input file: " + inputFilename + " to xml file: " + outputFilename);
            var elmetorData = this.dataRepository.LoadFromFile(this.inputFilename);
            this.dataRepository.SaveToFile(elmetorData, outputFilename, DataFormat.Xml);
            return CommandResult.Success();
        }
    }
}
