#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public partial class GroupTreeNode : BrowsableTreeNode, IParametersProvider
    {
        public GroupTreeNode(string text) : base(text)
        {
        }

        /// <summary>
        /// The folder icon follows the load state: only Success shows the enabled folder, every
        /// other state shows the disabled one.
        /// </summary>
        public override NodeState State
        {
            get => base.State;
            set
            {
                // The base state is stored before the icons change, so the getter already returns
                // the new state while the icons are set.
                base.State = value;
                switch (value)
                {
                    case NodeState.Browsed:
                        ImageIndex = Images.Folder;
                        // The selected icon is set to the same index so the folder does not change
                        // look when the node is selected.
                        SelectedImageIndex = Images.Folder;
                        break;
                    default:
                        ImageIndex = Images.FolderDisabled;
                        SelectedImageIndex = Images.FolderDisabled;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets a specific parameter by address. The <see cref="DriveLanguage"/> is not taken into account.
        /// </summary>
        /// <param name="addr">The parameter address to read.</param>
        /// <param name="driveLanguage">The parameter language to read.</param>
        /// <returns>The parameter.</returns>
        public virtual IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            return GetParameter(addr);
        }

        /// <summary>
        /// Results are keyed by the address text, so duplicate addresses are looked up once and the
        /// first match wins; addresses with no parameter are left out, and an empty input gives an
        /// empty dictionary.
        /// </summary>
        public virtual Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            var dict = new Dictionary<string, IParameter>();

            foreach (var address in addresses)
            {
                if (!dict.ContainsKey(address.ToString()))
                {
                    var param = GetParameter(address);
                    if (param is not null)
                    {
                        dict.Add(address.ToString(), param);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Gets the parameters of the child nodes in the default <see cref="DriveLanguage"/>.
        /// </summary>
        /// <returns>A list  of parameters.</returns>
        public virtual IEnumerable<IParameter> ListParameters()
        {
            var defaultLang = GetDefaultDriveLanguage();
            return ListParameters(defaultLang.DriveLanguageEnum);
        }

        /// <summary>
        /// Gets the parameters of the child parameter nodes.
        /// </summary>
        /// <param name="driveLanguage">The language of the parameters to list.</param>
        /// <returns>A list  of parameters.</returns>
        public virtual IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            // The language argument is ignored; this returns the parameters of the current child
            // nodes, evaluated lazily, so nodes added later show up on the next enumeration.
            return Nodes.OfType<ParameterTreeNode>().Select((node) => node.Parameter);
        }

        public override void OnBrowsingFinished(IEnumerable<object>? results)
        {
            // Nothing is added when the node has no child collection.
            if (Nodes is null || results is null)
                return;

            // Items that are not parameters are dropped, and the rest are added in ascending index
            // order, e.g. indexes 5, 2, 9 become nodes 2, 5, 9.
            results.OfType<IParameter>().OrderBy(item => item.Address.Index).ForEach(
                (param) =>
                    Nodes.Add(new ParameterTreeNode(param))
            );
        }

        /// <summary>
        /// Reading a <see cref="IParameter"/> value is not supported by this node.
        /// </summary>
        /// <param name="parameter">The parameter to read.</param>
        /// <exception cref="NotSupportedException">Always.</exception>
        public virtual void ReadValue(IParameter parameter)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reading a <see cref="IParameter"/> value is not supported by this node.
        /// </summary>
        /// <param name="parameter">The parameter to read.</param>
        /// <param name="driveLanguage">The DriveLanguage to read.</param>
        /// <exception cref="NotSupportedException">Always.</exception>
        public virtual void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the default drive language for this node.
        /// </summary>
        /// <returns>The default <see cref="IDriveLanguage"/>.</returns>
        protected virtual IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            // A new item is built on each call, with the default language.
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.NotSelected, true));
        }
    }
}
