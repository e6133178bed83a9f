/*
 * Writes the XML text to a new file; FileMode.CreateNew makes this throw IOException when the file
 * already exists instead of overwriting it.
 */
using System.IO;

namespace ELMETOR.Core.Data.Local.Schema
{
    public class XmlSchemaSerializer
    {
        public void Serialize(string xmlText, string filename)
        {
            using (var stream = new FileStream(filename, FileMode.CreateNew))
            {
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(xmlText);
                }
            }
        }
    }
}
