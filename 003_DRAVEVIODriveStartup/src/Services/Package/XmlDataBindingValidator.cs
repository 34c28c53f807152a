/*
 * Handles bindings that start with the XML-relative prefix, and passes one only when the rest of
 * it compiles as an XPath expression.
 */
using System;
using System.Xml.XPath;
using DRAVEVIO.DriveStartup.Services.Api.Package;

namespace DRAVEVIO.DriveStartup.Services.Package
{
    public class XmlDataBindingValidator : IDataBindingValidator
    {
        public bool CanValidate(string dataBinding)
        {
            return dataBinding.StartsWith(ConfigurationKey.XmlRelative);
        }

        public bool Validate(string dataBinding)
        {
            try
            {
                if (dataBinding.StartsWith(ConfigurationKey.XmlRelative))
                {
                    // Replace removes every occurrence of the prefix, not just the leading one,
                    // before the remaining text is compiled.
                    dataBinding = dataBinding.Replace(ConfigurationKey.XmlRelative, string.Empty);
                }

                XPathExpression.Compile(dataBinding);
            }
            catch
            {
                // Any exception thrown while compiling, such as for malformed XPath, is turned
                // into a false result instead of being passed on.
                return false;
            }

            return true;
        }
    }
}
