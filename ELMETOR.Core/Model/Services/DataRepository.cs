/*
 * Loads and saves local data files. Loading picks a parser through LocalDataParserFactory from the
 * filename. Saving picks a serializer through LocalDataSerializerFactory from a DataFormat, either
 * the one given or the data's original one. SaveForUpload writes to a fresh name from
 * FilenameProvider and returns that name, so the caller can send the file.
 */
using System;
using System.IO;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Data.TemporaryFiles;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Core.Model.Services
{
    public class DataRepository
    {
        private readonly LocalDataParserFactory parserFactory;
        private readonly LocalDataSerializerFactory serializerFactory;
        private readonly FilenameProvider filenameProvider;
        private readonly Logger logger;

        internal DataRepository(LocalDataParserFactory parserFactory, LocalDataSerializerFactory serializerFactory, FilenameProvider filenameProvider, Logger logger)
        {
            this.parserFactory = parserFactory;
            this.serializerFactory = serializerFactory;
            this.filenameProvider = filenameProvider;
            this.logger = logger;
        }

        public ElmetorData LoadFromFile(string filename)
        {
            // Parser creation sits outside the try, so factory errors propagate without being
            // logged here.
            var parser = parserFactory.Create(filename);
            try
            {
                return parser.Parse(filename);
            }
            catch (Exception e)
            {
                logger.Log("Error parsing file " + filename + ":" + e.Message);
                // A bare throw rethrows the original exception with its stack trace after logging.
                throw;
            }
        }

        public void SaveToFile(ElmetorData elmetorData, string filename, DataFormat format)
        {
            // Delegates to the entity-level overload, whose argument order differs, with
            // entityTypeName last.
            SaveToFile(elmetorData.Entities, filename, format, elmetorData.EntityTypeName);
        }

        public void SaveToFile(ElmetorData elmetorData, string filename)
        {
            var serializer = serializerFactory.Create(elmetorData.OriginalFormat);
            serializer.Serialize(elmetorData.Entities, elmetorData.EntityTypeName, filename);
        }

        public void SaveToFile(EntityValue[] entities, string filename, DataFormat format, string entityTypeName)
        {
            var serializer = serializerFactory.Create(format);
            serializer.Serialize(entities, entityTypeName, filename);
        }

        public string SaveForUpload(EntityValue[] entities, DataFormat format, string entityTypeName, string prefix)
        {
            var filename = filenameProvider.New(prefix);
            var serializer = serializerFactory.Create(format);
            // The upload option is passed to the serializer; in XmlFormatSerializer it reaches
            // SerializationUtils.GetValue for each value.
            serializer.Serialize(entities, entityTypeName, filename, SerializationOptions.SerializeForUpload);
            return filename;
        }
    }
}
