/*
 * Declares an empty class that has only a parameterless constructor.
 */
namespace ELMETOR.Commands.Properties
{
    public class ConsoleCommandInfo
    {
        public ConsoleCommandInfo()
        {
        }
    }
}
