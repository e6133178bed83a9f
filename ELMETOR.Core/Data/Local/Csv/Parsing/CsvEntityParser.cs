/*
 * Turns one delimited text line into an EntityValue by pairing each field with the attribute
 * description at the same position. Comma-separated lines go through a quote-aware splitter. It
 * records each comma outside double quotes, cuts the line at those commas, then strips one leading
 * and one trailing quote from each piece. Any other separator uses a plain string split with no
 * quote handling.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Csv.Parsing
{
    public class CsvEntityParser
    {
        /// <summary>
        /// Field i is paired with attributeInfos[i], so the array needs at least as many entries as
        /// the line has fields, or the index throws.
        /// </summary>
        public EntityValue FromCsv(AttributeInfo[] attributeInfos, string valueLine, CsvSeparator separator)
        {
            string[] values;
            if (separator == CsvSeparator.Comma)
            {
                values = SplitLineWithCommaQuotationHandling(valueLine);
            }
            else
            {
                values = valueLine.Split(new[] { separator.Value }, StringSplitOptions.None);
            }

            var attributes = values.Select((t, i) => new AttributeValue(attributeInfos[i], t)).ToList();
            return new EntityValue(attributes.ToArray());
        }
        
        private static string[] SplitLineWithCommaQuotationHandling(string valueLine)
        {
            var comaIndices = FindCommaIndicesOutsideQuotation(valueLine);
            if (comaIndices.Count == 0)
            {
                // With no comma outside quotes, the whole line is returned as a single field, as
                // it is.
                return new[] {valueLine};
            }

            var parts = SplitTheLine(valueLine, comaIndices);
            return RemoveQuotationsAroundParts(parts);
        }

        private static string[] RemoveQuotationsAroundParts(IEnumerable<string> lineParts)
        {
            var result = new List<string>();
            foreach (var line in lineParts)
            {
                var tempLine = line;
                // At most one quote is removed from each end and inner quotes stay, so "b,c" in
                // quotes becomes b,c.
                if (tempLine.StartsWith("\""))
                {
                    tempLine = tempLine.Substring(1, tempLine.Length - 1);
                }
                if (tempLine.EndsWith("\""))
                {
                    tempLine = tempLine.Substring(0, tempLine.Length - 1);    
                }
                result.Add(tempLine);
            }
            return result.ToArray();
        }

        private static IEnumerable<string> SplitTheLine(string valueLine, IEnumerable<int> comaIndices)
        {
            var parts = new List<string>();
            var start = 0;
            foreach (var comaIndex in comaIndices)
            {
                // Each piece runs from just after the previous comma up to the next one. For
                // a,"b,c",d the commas at 1 and 7 give a, "b,c" in quotes and d.
                parts.Add(valueLine.Substring(start, comaIndex - start));
                start = comaIndex + 1;
            }
            // The text after the last comma is always added, so a trailing comma yields an empty
            // last field.
            parts.Add(valueLine.Substring(start, valueLine.Length - start));
            return parts.ToArray();
        }

        private static List<int> FindCommaIndicesOutsideQuotation(string valueLine)
        {
            var chars = valueLine.ToCharArray();
            var inQuotation = false;

            var comaIndices = new List<int>();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each quote flips the state, so a doubled quote inside a quoted field flips twice
                // and leaves the state unchanged.
                if (chars[i] == '"')
                {
                    inQuotation = !inQuotation;
                }
                else if (chars[i] == ',')
                {
                    if (!inQuotation)
                    {
                        comaIndices.Add(i);
                    }
                }
            }

            return comaIndices;
        }
    }
}
