/*
 * Shows one drive parameter as a green tree node and lets the node serve as a parameter source
 * through IParametersProvider. The constructor stores the parameter, and both ListParameters
 * overloads return only that parameter, whatever language is asked for. GetParameters builds a
 * lookup keyed by address text, and both ReadValue overloads throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public partial class ParameterTreeNode : System.Windows.Forms.TreeNode, IParametersProvider
    {
        public ParameterTreeNode(IParameter parameter)
        {
            // parameter is checked before it is used, so a null argument fails through CheckNotNull.
            new { parameter }.CheckNotNull();
            Text = parameter.ToString();
            ForeColor = System.Drawing.Color.DarkGreen;
            // Both indexes get the same value, so the icon stays the same when the node is
            // selected.
            ImageIndex = 3;
            SelectedImageIndex = 3;
            Parameter = parameter;
        }

        /// <summary>
        /// This method is virtual, so a subclass can choose another language. The base version
        /// returns English, which the parameterless ListParameters passes on.
        /// </summary>
        protected virtual IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
        }

        public virtual IParameter Parameter { get; private set; }

        public virtual System.Collections.Generic.Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            Dictionary<string, IParameter> dictionary = new Dictionary<string, IParameter>();
            foreach (ParameterAddress item in addresses)
            {
                // Keys are the address text, so a repeated address is looked up once and later
                // copies are skipped. A null from GetParameter adds no entry, so the result can
                // hold fewer items than the input.
                if (!dictionary.ContainsKey(item.ToString()))
                {
                    IParameter parameter = GetParameter(item);
                    if (parameter != null)
                    {
                        dictionary.Add(item.ToString(), parameter);
                    }
                }
            }
            return dictionary;
        }

        public virtual IEnumerable<IParameter> ListParameters()
        {
            IDriveLanguageSourceItem defaultDriveLanguage = GetDefaultDriveLanguage();
            return ListParameters(defaultDriveLanguage.DriveLanguageEnum);
        }

        public virtual IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            // The language argument is ignored here, and the array always holds exactly the stored
            // Parameter.
            return new IParameter[1]
            {
              Parameter
            };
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
