/*
 * Turns an underscore-separated identifier into an array of elements, each pairing a token with an
 * enum member of T. The static constructor runs once per T and builds a shared list of pattern
 * entries from members carrying a PatternAttribute. SplitToElements then reads that list to match
 * each trimmed token to its enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
    internal class PatternAttribute : Attribute
    {
        public PatternAttribute(string pattern)
        {
            this.Pattern = pattern;
        }

        internal string Pattern { get; private set; }
    }

    public class ConfigurationOptionParser<T>
    {
        private class PatternEntry
        {
            public PatternEntry(string prefix, T value)
            {
                Prefix = prefix;
                Value = value;
            }

            internal string Prefix { get; private set; }

            internal T Value { get; private set; }
        }

        public const char Separator = '_';

        private static readonly List<PatternEntry> Patterns;

        /// <summary>
        /// A throw here surfaces as TypeInitializationException on first use of the class. Members
        /// without a pattern are skipped, so no token can ever resolve to them.
        /// </summary>
        static ConfigurationOptionParser()
        {
            Patterns = new List<PatternEntry>();
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("The type parameter must be an enumeration.");
            }
            foreach (T instance in Enum.GetValues(typeof(T)))
            {
                string prefix = GetPattern(instance);
                if (!StringExtensions.IsNotNullAndNotEmpty(prefix))
                {
                    continue;
                }
                Patterns.Add(new PatternEntry(prefix, instance));
            }
        }

        /// <summary>
        /// Null or whitespace input returns null rather than an empty array. Each token is paired
        /// with the first entry, in Enum.GetValues order, that IsExactMatch accepts. A token with
        /// no such entry makes First throw InvalidOperationException.
        /// </summary>
        public static ConfigurationOptionElement<T>[] SplitToElements(string identifier)
        {
            if (String.IsNullOrWhiteSpace(identifier))
            {
                return null;
            }
            return Enumerable.ToList(Enumerable.Select(Enumerable.Select(identifier.Trim().Split(Separator), (string token) => new
            {
                token = token,
                match = Enumerable.First(Patterns, (PatternEntry d) => StringExtensions.IsExactMatch(token, d.Prefix))
            }), a => new ConfigurationOptionElement<T>(a.token, a.match.Value))).ToArray();
        }

        private static string GetPattern(T value)
        {
            // Reads the attribute from the enum field named by the value. Only the first
            // PatternAttribute is used, and an empty string marks "no pattern".
            var attributesInvparam = (PatternAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(PatternAttribute), inherit: false);
            if (attributesInvparam.Length == 0)
            {
                return string.Empty;
            }
            return attributesInvparam[0].Pattern;
        }
    }
}
