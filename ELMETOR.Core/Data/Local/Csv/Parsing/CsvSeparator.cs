
/*
 * Fixed set of separator strings. The constructor is private, so no other instances can be created
 * outside this class.
 */
namespace ELMETOR.Core.Data.Local.Csv.Parsing
{
  public class CsvSeparator
  {
    public string Value { get; private set; }

    private CsvSeparator(string value)
    {
      Value = value;
    }

    public static CsvSeparator Comma = new CsvSeparator(",");
    public static CsvSeparator Pipe = new CsvSeparator("|");
    public static CsvSeparator Tab = new CsvSeparator("\t");
  }
}
