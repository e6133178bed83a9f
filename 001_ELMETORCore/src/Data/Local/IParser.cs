using ELMETOR.Core.Model;

namespace ELMETOR.Core.Data.Local
{
    public interface IParser
    {
        /// <summary>
        /// Reads the named file into a ElmetorData instance.
        /// </summary>
        ElmetorData Parse(string filename);
    }
}
