/*
 * A folder-level tree node whose children are parameter nodes, added when a browse finishes, and
 * which answers parameter queries from them. OnBrowsingFinished turns each IParameter result into
 * a ParameterDataParameterTreeNode, ordered by address index, and ListParameters reads those
 * children back from Nodes. Setting State swaps the icon between the enabled and disabled folder
 * images, and Reset restores the disabled one. Reading values throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.Controls.Common;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// TreeNode for Folder nodes, which are children of the "Parameters" tree nodes;
    /// displays the children accordingly upon the Expand/Collapse
    /// </summary>
    internal partial class FolderGroupTreeNode : BrowsableTreeNode<Folder>
        ,IParametersProvider
    {
        public FolderGroupTreeNode(string name) : base(new Folder { Name = name })
        {
        }

        public override bool IsFolderNode => true;

        public override NodeState State
        {
            get => base.State;
            set
            {
                base.State = value;
                // Only Browsed shows the normal folder icon; every other state, Browsing included,
                // shows the disabled one.
                Image = (value == NodeState.Browsed) ? ImageResources.Folder : ImageResources.FolderDisabled;
            }
        }

        public virtual IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            // The drive language is ignored; lookup goes by address alone.
            return GetParameter(addr);
        }

        public virtual Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            Dictionary<string, IParameter> results = new Dictionary<string, IParameter>();
            foreach (var addr in addresses)
            {
                // Keys are address strings, so a repeated address or one whose lookup returns null
                // adds no entry, and the result can hold fewer items than requested.
                if (!results.ContainsKey(addr.ToString()))
                {
                    IParameter p = GetParameter(addr);
                    if (p != null)
                    {
                        results.Add(addr.ToString(), p);
                    }
                }
            }
            return results;
        }

        public virtual IEnumerable<IParameter> ListParameters()
        {
            IDriveLanguageSourceItem driveLanguageSourceItem = this.GetDefaultDriveLanguage();
            return ListParameters(driveLanguageSourceItem.DriveLanguageEnum);
        }

        public virtual IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            // The language argument is unused; the deferred query reads whatever parameter
            // children exist when enumerated, so it yields nothing before browsing completes.
            return Nodes.OfType<ParameterDataParameterTreeNode>().Select(node => node.Parameter);
        }

        public override void OnBrowsingFinished(IEnumerable<object> results)
        {
            if (Grid == null)
            {
                return;
            }
            if (results != null)
            {
                // Non-parameter results are skipped; sorting by Address.Index turns indices 7, 2,
                // 5 into children 2, 5, 7.
                results.OfType<IParameter>().OrderBy(item => item.Address.Index).ForEach(parameter => Nodes.Add(new ParameterDataParameterTreeNode(parameter)));
            }
            // Invalidation runs even for null or empty results so the node still repaints with its
            // new state.
            Grid.InvalidateNode(this);
        }

        public virtual void ReadValue(IParameter parameter)
        {
            throw new NotSupportedException();
        }

        public virtual void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            throw new NotSupportedException();
        }

        public override void Reset()
        {
            Image = ImageResources.FolderDisabled;
            base.Reset();
        }

        protected virtual IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            // This NotSelected default feeds ListParameters(), whose overload ignores the language
            // anyway.
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.NotSelected, true));
        }
    }
}
