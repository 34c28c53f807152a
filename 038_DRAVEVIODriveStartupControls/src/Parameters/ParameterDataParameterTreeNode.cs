/*
 * Wraps one parameter as a tree-grid node and answers parameter-provider queries against just that
 * parameter. A lookup by ParameterAddress matches only the node's own address and yields null
 * otherwise. The batch lookup collects those hits keyed by address text. Listing yields a
 * one-element sequence regardless of language. Lookups by string address and value reads are not
 * served by this node.
 */
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    internal class ParameterDataParameterTreeNode : ValueTreeGridViewNode<ParameterData>, IParametersProvider
    {
        public ParameterDataParameterTreeNode(IParameter parameter) : base(new ParameterData(parameter))
        {
        }

        public virtual IParameter Parameter { get; private set; }
        
        /// <summary>
        /// A fixed English source item; ListParameters() takes only its language enum, which the
        /// overload then ignores.
        /// </summary>
        protected virtual IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
        }

        /// <summary>
        /// Keys are address.ToString(), and a repeated address is looked up once while misses are
        /// left out. For addresses A, A, B where only A matches, the result holds the single entry
        /// keyed by A's text.
        /// </summary>
        public virtual Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            var result = new Dictionary<string, IParameter>();
            foreach (var address in addresses)
            {
                if (!result.ContainsKey(address.ToString()))
                {
                    var parameter = GetParameter(address);
                    if (parameter != null)
                    {
                        result.Add(address.ToString(), parameter);
                    }
                }
            }

            return result;
        }

        public virtual IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            // The language is ignored, because the node holds one parameter whatever the language.
            return GetParameter(addr);
        }

        public virtual IParameter GetParameter(ParameterAddress addr)
        {
            // Uses the == operator of ParameterAddress, so the match follows however that type
            // defines equality.
            return ((addr == Parameter.Address) ? Parameter : null);
        }

        public virtual IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            throw new NotImplementedException();
        }

        public virtual IParameter GetParameter(string address)
        {
            throw new NotImplementedException();
        }

        public virtual IEnumerable<IParameter> ListParameters()
        {
            var driveLanguage = GetDefaultDriveLanguage();
            return ListParameters(driveLanguage.DriveLanguageEnum);
        }

        public virtual IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            return new[] { Parameter };
        }

        public virtual void ReadValue(IParameter parameter)
        {
            throw new NotSupportedException();
        }

        public virtual void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            throw new NotSupportedException();
        }
    }
}
