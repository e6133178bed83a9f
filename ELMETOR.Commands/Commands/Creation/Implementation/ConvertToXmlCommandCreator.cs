/*
 * Builds a ConvertToXmlCommand when toXML is the only parameter, using the parameter's value as
 * the input file.
 */
using System.Collections.Generic;
using ELMETOR.Commands.Commands.Implementation;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Model.Services;
using System.IO;

namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    public class ConvertToXmlCommandCreator : CommandCreatorBase
    {
        private readonly DataRepository dataRepository;
        private readonly Logger logger;

        public ConvertToXmlCommandCreator(
            DataRepository dataRepository, Logger logger)
        {
            this.dataRepository = dataRepository;
            this.logger = logger;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // Any extra parameter makes this creator decline.
            return parameters.Count == 1 && parameters.ContainsKey("toXML");
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            var inputFile = parameters["toXML"];
            // The directory and extension are dropped, so "data/input.csv" becomes "input.xml",
            // resolved against the current directory.
            var outputFile = Path.GetFileNameWithoutExtension(inputFile) + ".xml";
            return new ConvertToXmlCommand(this.dataRepository, logger, inputFile, outputFile);
        }
    }
}
