/*
 * Writes an array of entity values of a named entity type to a file, with an overload that also
 * takes SerializationOptions.
 */
using System;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local
{
    public interface ISerializer
    {
        void Serialize(EntityValue[] entities, string entityTypeName, string filename);

        void Serialize(EntityValue[] entities, String entityTypeName, String filename, SerializationOptions options);
    }

    public enum SerializationOptions
    {
        None,
        SerializeForUpload
    }
}
