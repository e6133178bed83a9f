/*
 * Turns a DataFormat value string into the separator of its delimited format, and only "csv",
 * "pipe" and "tab" are accepted.
 */
using System;
using ELMETOR.Core.Data.Local.Csv.Parsing;

namespace ELMETOR.Core.Data.Local.Csv
{
    /// <summary>
    /// The delimited formats by their DataFormat value, each with its separator.
    /// </summary>
    public class CsvType
    {
        public CsvSeparator Separator { get; private set; }

        private CsvType(CsvSeparator separator)
        {
            Separator = separator;
        }

        public static CsvType Parse(string value)
        {
            // The match is exact and case-sensitive, so "CSV" or any other string reaches the
            // throw below.
            switch (value)
            {
                case "csv":
                    return new CsvType(CsvSeparator.Comma);
                case "pipe":
                    return new CsvType(CsvSeparator.Pipe);
                case "tab":
                    return new CsvType(CsvSeparator.Tab);
            }

            throw new ArgumentOutOfRangeException("Not a delimited file format: " + value);
        }
    }
}
