/*
 * Turns command-line text into a dictionary of named parameters and back. Each argument must start
 * with a slash. The name runs up to an equals sign and the value follows it, while a bare flag
 * maps to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ELMETOR.Commands {
    public class ConsoleCommandInfo {
        public Dictionary<string, string> Parameters { get; private set; }
        private ConsoleCommandInfo(Dictionary<string, string> parameters) {
            Parameters = parameters;
        }
        /// Assumes arguments are presented in the form: /param=value
        /// Parameters without value: /param
        public static ConsoleCommandInfo Parse(string[] arguments) {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string argument in arguments) {
                // Splitting on every equals sign means a value containing one, such as /a=b=c,
                // gives three parts and is rejected.
                string[] split = argument.Split('=');
                if (split.Length == 2) {
                    // Dictionary.Add throws on a repeated name, so /job=x /job=y fails.
                    parameters.Add(GetParameterName(split[0]), split[1]);
                } else if (split.Length == 1) {
                    parameters.Add(GetParameterName(split[0]), null);
                } else {
                    throw new ArgumentException("Invalid argument format: " + argument);
                }
            }
            return new ConsoleCommandInfo(parameters);
        }
        public static ConsoleCommandInfo Parse(string command) {
            // Splits on spaces with empty entries removed, so no value can contain a space; an
            // empty string yields no parameters.
            return Parse(command.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries));
        }
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            foreach (string key in Parameters.Keys) {
                builder.Append("/").Append(key);
                if (Parameters[key] != null) {
                    builder.Append("=").Append(Parameters[key]);
                }
                // Every entry, including the last, is followed by a space; key order follows the
                // dictionary's enumeration.
                builder.Append(" ");
            }
            return builder.ToString();
        }
        private static string GetParameterName(string argumentName) {
            if (! argumentName.StartsWith("/")) {
                throw new ArgumentException("Invalid parameter value: " + argumentName);
            }
            return argumentName.Substring(1, argumentName.Length - 1);
        }
    }
}
