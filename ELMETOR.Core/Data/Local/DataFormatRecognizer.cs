using System.IO;

namespace ELMETOR.Core.Data.Local
{
    /// <summary>
    /// Tells a file's format from its content, whatever its extension: XML when it starts with
    /// '&lt;', else the separator found in its header line, tab before pipe before comma.
    /// </summary>
    public class DataFormatRecognizer
    {
        public DataFormat Recognize(string filename)
        {
            using (var reader = new StreamReader(filename))
            {
                var header = (reader.ReadLine() ?? string.Empty).TrimStart();
                if (header.StartsWith("<"))
                {
                    return DataFormat.Xml;
                }
                if (header.Contains("\t"))
                {
                    return DataFormat.Tab;
                }
                return header.Contains("|") ? DataFormat.Pipe : DataFormat.Comma;
            }
        }
    }
}
