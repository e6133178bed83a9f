/*
 * Turns arguments shaped like /name or /name=value into a dictionary keyed by name without its
 * slash, with null values for bare flags.
 */
using System;
using System.Collections.Generic;

namespace ELMETOR.Commands
{
    public class CommandLineParser
    {
        public Dictionary<string, string> Parse(string[] arguments)
        {
            var pairs = new Dictionary<string, string>();
            foreach (var argument in arguments) {
                // A value that itself contains '=', as in "/a=b=c", splits into three parts and is
                // rejected.
                var pair = argument.Split('=');
                if (pair.Length == 2) {
                    // Dictionary.Add throws on a repeated name, so "/x=1 /x=2" fails.
                    pairs.Add(GetParameterName(pair[0]), pair[1]);
                } else if (pair.Length == 1) {
                    pairs.Add(GetParameterName(pair[0]), null);
                } else {
                    throw new ArgumentException("Invalid argument format: " + argument);
                }
            }
            return pairs;
        }

        private static string GetParameterName(string argumentName)
        {
            if (!argumentName.StartsWith("/")) {
                throw new ArgumentException("Invalid parameter value: " + argumentName);
            }
            // A lone "/" yields an empty name.
            return argumentName.Substring(1, argumentName.Length - 1);
        }
    }
}
