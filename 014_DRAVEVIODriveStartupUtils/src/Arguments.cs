using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Command line argument parser.
    /// </summary>
    /// <remarks>
    /// Command line can contain arguments and values preceded by a dash '-'
    /// and an optional default argument without the argument choice. Values following an
    /// arguments are separated by space.
    /// eg: defaultArgument -argument1 value1 -argument2 value2
    /// Only one non chosen default argument is allowed and has to be the first argument.
    /// </remarks>
    public class Arguments
    {
        /// <summary>
        /// Number of arguments stored, including the default argument when one was given.
        /// </summary>
        public int Count => m_argValues.Count;

        /// <summary>
        /// StringDictionary keys are case-insensitive and a missing name yields null rather than
        /// throwing.
        /// </summary>
        public string this[string argName] => m_argValues[argName];

        /// <summary>
        /// Arguments container.
        /// </summary>
        protected readonly StringDictionary m_argValues;

        /// <summary>
        /// Matches a dash followed by word characters at the start of the item, so a value such as
        /// "a-b" does not count as an option.
        /// </summary>
        private static readonly Regex m_OptionRegex = new Regex(@"^-\w+");
        private readonly ArgumentValueConstraint[] m_argumentConstraints;

        protected Arguments(string[] args, string defaultArgName, params ArgumentValueConstraint[] constraints)
        {
            m_argValues = new StringDictionary();
            // Constraints are checked as each value is read, so an invalid value throws before
            // later arguments are parsed.
            m_argumentConstraints = constraints;

            // there needs to be at least one space separated item
            if (args.Length == 0)
            {
                return;
            }

            // if the first argument is not an option, then it is a value of a default argument
            if (!m_OptionRegex.IsMatch(args[0]))
            {
                // A value only counts as the default when it is the first item; a plain value
                // later is skipped by the loop.
                string argValue = args[0];
                ValidateArgument(defaultArgName, argValue);

                // add default value to dictionary
                m_argValues.Add(defaultArgName, args[0]);
            }

            // iterate through the command line arguments to parse options and their values
            for (int i = m_argValues.Count; i < args.Length; i += 2)
            {
                // if we find an option, look up the matching value
                if (m_OptionRegex.IsMatch(args[i]))
                {
                    // get the argument name
                    var argName = args[i].Substring(1, (args[i].Length - 1));
                    // An option given as the last item has no value and this index throws.
                    var value = args[i + 1];

                    // Validation runs before Add, so a rejected value is never stored.
                    ValidateArgument(argName, value);

                    // add the argument name and value to the dictionary
                    m_argValues.Add(argName, value);
                }
            }

            OnParsingCompleted();
        }

        public bool ArgIsDefined(string argName)
        {
            return m_argValues.ContainsKey(argName);
        }

        protected void OnParsingCompleted()
        {
        }

        /// <summary>
        /// Every constraint registered for the name must accept the value; a name with no
        /// constraints always passes.
        /// </summary>
        private void ValidateArgument(string a, string c)
        {
            if (m_argumentConstraints.Where(x => x.ArgumentName == a).Any(x => !x.IsValid(c)))
                throw new ArgumentValidationException(string.Format(Properties.Resources.InvalidArgumentValue, c, a));
        }
    }
}
