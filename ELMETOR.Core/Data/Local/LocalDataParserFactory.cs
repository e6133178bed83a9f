/*
 * Picks a file's parser from its content through DataFormatRecognizer: XML gets XmlFormatParser,
 * and tab, pipe and comma files get a CsvFormatParser set to that format.
 */
using ELMETOR.Core.Data.Local.Csv.Parsing;
using ELMETOR.Core.Data.Local.Xml.Parsing;

namespace ELMETOR.Core.Data.Local
{
    /// <summary>
    /// Gives the parser for a file's recognized format.
    /// </summary>
    public class LocalDataParserFactory
    {
        private readonly DataFormatRecognizer recognizer;

        public LocalDataParserFactory(DataFormatRecognizer recognizer)
        {
            this.recognizer = recognizer;
        }

        public IParser Create(string filename)
        {
            var format = recognizer.Recognize(filename);
            return format == DataFormat.Xml ? new XmlFormatParser() : new CsvFormatParser(format);
        }
    }
}
