/*
 * Turns a command line of /name or /name=value arguments into a dictionary of parameter names and
 * values, and can print them back in that shape. Parse(string) splits the text on spaces and
 * passes the pieces to Parse(string[]), which strips each name with GetParameterName. ToString
 * walks the dictionary to rebuild the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ELMETOR.Commands
{
    public class CommandInfo
    {
        public Dictionary<string, string> Parameters
        {
            get;
            private set;
        }

        private CommandInfo(Dictionary<string, string> parameters)
        {
            this.Parameters = parameters;
        }

        /// <summary>
        /// Each argument is split on '='. "/mode=all" gives key "mode" with value "all", "/help"
        /// gives key "help" with a null value, and "/a=b=c" has three pieces and throws. A repeated
        /// name throws from Dictionary.Add.
        /// </summary>
        public static CommandInfo Parse(string[] arguments)
        {
            var parameters = new Dictionary<string, string>();

            foreach(var argument in arguments)
            {
                var split = argument.Split('=');
                if (split.Length == 2)
                {
                    parameters.Add(GetParameterName(split[0]), split[1]);
                }
                else if (split.Length == 1)
                {
                    parameters.Add(GetParameterName(split[0]), null);
                }
                else
                {
                    throw new ArgumentException("Invalid argument format: " + argument);
                }
            }

            return new CommandInfo(parameters);
        }

        /// <summary>
        /// Empty entries are dropped, so runs of spaces add no arguments, but a value can't contain
        /// a space.
        /// </summary>
        public static CommandInfo Parse(string command)
        {
            return CommandInfo.Parse(
                command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// A space follows every parameter, so /toXML=data.csv prints as "/toXML=data.csv " with a
        /// trailing space.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach(var parameterName in this.Parameters.Keys)
            {
                builder.Append("/").Append(parameterName);
                if(this.Parameters[parameterName] != null)
                {
                    builder.Append("=").Append(this.Parameters[parameterName]);
                }

                builder.Append(" ");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Only the leading slash is removed, so "/" alone yields an empty name.
        /// </summary>
        private static string GetParameterName(string argumentName)
        {
            if(!argumentName.StartsWith("/"))
                throw new ArgumentException("Invalid parameter value: " + argumentName);

            return argumentName.Substring(1, argumentName.Length - 1);
        }
    }
}
