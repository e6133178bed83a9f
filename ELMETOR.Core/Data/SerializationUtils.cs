/*
 * Prepares attribute text for output. It escapes characters for XML and converts some attribute
 * values to the forms an upload expects.
 */
using System;
using System.Collections.Generic;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data
{
  public class SerializationUtils
  {
    private const string Amp = "&amp;";
    private const string Lt = "&lt;";
    private const string Gt = "&gt;";
    private const string Apos = "&apos;";

    /// <summary>
    /// A null text throws at IndexOf. The first pass records each '&amp;' that does not already
    /// begin &amp;amp;, &amp;lt;, &amp;gt; or &amp;apos;. For example, "a &amp; b &amp;amp; c&lt;"
    /// records only index 2 and yields "a &amp;amp; b &amp;amp; c&amp;lt;". An existing
    /// "&amp;quot;" is not recognised, so it becomes "&amp;amp;quot;". Double quotes are left
    /// unescaped.
    /// </summary>
    public string EscapeSpecialCharacters(string text)
    {
      var indexes = new List<int>();
      var position = text.IndexOf('&', 0);

      while (position != -1)
      {
        var substring = text.Substring(position, text.Length - position);
        if (!substring.StartsWith(Amp) && !substring.StartsWith(Lt) && !substring.StartsWith(Gt) && !substring.StartsWith(Apos))
        {
          indexes.Add(position);
        }

        position = text.IndexOf('&', position + 1);
      }

      // Positions are replaced from last to first. Each replacement lengthens the string, and
      // working backwards keeps the earlier recorded indexes valid.
      for (int i = indexes.Count - 1; i >= 0; i--)
      {
        var index = indexes[i];
        var s1 = text.Substring(0, index);
        var s2 = text.Substring(index + 1, text.Length - index - 1);
        text = s1 + Amp + s2;
      }

      text = text.Replace("<", Lt);
      text = text.Replace(">", Gt);
      text = text.Replace("'", Apos);

      return text;
    }

    /// <summary>
    /// Only SerializeForUpload changes anything. For a "boolean" datatype, in any case, "0" and "N"
    /// become "False", "1" and "Y" become "True", and other values pass through unchanged. Empty
    /// longitude or latitude values become "0.0". Every other option returns the value as it is.
    /// </summary>
    public string GetValue(AttributeValue value, SerializationOptions options)
    {
      if (options == SerializationOptions.SerializeForUpload)
      {
        if (value.AttributeInfo.Datatype.ToLower() == "boolean")
        {
          switch (value.Value)
          {
            case "0":
            case "N":
              return "False";

            case "1":
            case "Y":
              return "True";
          }

          return value.Value;
        }

        if (value.AttributeInfo.Name.ToLower() == "longitude" && string.IsNullOrEmpty(value.Value))
        {
          return "0.0";
        }

        if (value.AttributeInfo.Name.ToLower() == "latitude" && string.IsNullOrEmpty(value.Value))
        {
          return "0.0";
        }
      }

      return value.Value;
    }
  }
}
