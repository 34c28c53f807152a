/*
 * Resolves an address to a parameter by a linear search over ListParameters of this node, and the
 * first match wins. Each other overload ends in the ParameterAddress form.
 */
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public partial class ParameterTreeNode
    {
        /// <summary>The parameter of this node at the address, or null.</summary>
        public virtual IParameter GetParameter(ParameterAddress addr)
        {
            return ListParameters().FirstOrDefault(p => p != null && p.Address == addr);
        }

        public virtual IParameter GetParameter(string address)
        {
            return GetParameter(ParameterAddress.Parse(address));
        }

        public virtual IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            return GetParameter(ParameterAddress.Parse(address));
        }

        /// <summary>
        /// The language is ignored here as in the string overload, so both language-taking forms
        /// give the same result as a plain address lookup.
        /// </summary>
        public virtual IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            return GetParameter(addr);
        }
    }
}
