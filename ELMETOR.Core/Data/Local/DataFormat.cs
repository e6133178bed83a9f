/*
 * Closed set of file formats, each a shared instance with a lowercase string Value. Parse maps a
 * string back to that same instance, so formats can be compared by reference. Comma's Value is
 * "csv", not "comma".
 */
using System;
using ELMETOR.Core.Data.Local.Csv;
using ELMETOR.Core.Data.Local.Xml;

namespace ELMETOR.Core.Data.Local
{
  // enum class implementation
  public class DataFormat
  {
    public static DataFormat Xml = new DataFormat("xml");
    public static DataFormat Tab = new DataFormat("tab");
    public static DataFormat Pipe = new DataFormat("pipe");
    public static DataFormat Comma = new DataFormat("csv");

    public string Value { get; private set; }

    private DataFormat(string value)
    {
      Value = value;
    }

    public static DataFormat Parse(string value)
    {
      switch (value)
      {
        case ("xml"):
          return Xml;

        case ("tab"):
          return Tab;
          
        case ("pipe"):
          return Pipe;

        case ("csv"):
          return Comma;
      }

      // Any other string falls through to here, including different casing such as "CSV", and
      // null.
      throw new ArgumentOutOfRangeException("Unrecognized file format: " + value);
    }
  }
}
