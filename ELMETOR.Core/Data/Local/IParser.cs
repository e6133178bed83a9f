using ELMETOR.Core.Model.Data;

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
