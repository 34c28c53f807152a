/*
 * Turns a sequence of objects into delimited text with one line per record, reading each name in
 * propertyNames as a public instance property by reflection, in list order. Fields are joined by
 * FieldSeparator, which is a tab unless changed, and every line ends with Environment.NewLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Core.Utils
{
    public class CsvConverter
    {
        public CsvConverter()
        {
            FieldSeparator = '\t';
        }
        public char FieldSeparator { get; set; }

        public string GetData<T>(IEnumerable<T> records, List<string> propertyNames)
        {
            var sb = new StringBuilder();

            foreach (var record in records)
            {
                var i = 0;
                foreach (var propertyName in propertyNames)
                {
                    var data = ReflectionHelper.GetPropertyValue(record, propertyName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    // A null value leaves its field empty, but the separator is still written, so
                    // columns stay aligned. For example, three names always give two separators
                    // per line.
                    if (data != null)
                    {
                        sb.Append(data);
                    }

                    if (i < propertyNames.Count - 1)
                    {
                        sb.Append(this.FieldSeparator);
                    }

                    i++;
                }

                sb.Append(Environment.NewLine);
            }

            return sb.ToString();
        }
    }
}
