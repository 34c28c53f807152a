/*
 * Shows a drop-down in a property grid that lists wizard steps and hands back the identifier of
 * the step the user picks. It also provides a comparer that sorts steps by their position in a
 * depth-first walk of the step tree. Each time the editor runs, it gets the editor service and the
 * navigation service from the provider. It then fills a list box with the steps that Descendants
 * yields through SubSteps and waits until the drop-down closes. The comparer builds its ordering
 * map on the first Compare call, so the step tree must be complete by then.
 */
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Core.Lib.Extensions;
using System.Linq;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    public class StepIdentyfierEditor : UITypeEditor
    {
        /// <summary>
        /// Kept in a field so the list box handlers made in CreateListBox can close the drop-down.
        /// It is fetched again on every EditValue call.
        /// </summary>
        private IWindowsFormsEditorService editorService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;

            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                var svc = (INavigationService)provider.GetService(typeof(INavigationService));
                var listbox = CreateListBox();
                FillListBox(svc, listbox);

                // Blocks until a selection or double-click handler calls CloseDropDown, or the
                // user dismisses the drop-down. With no selection, SelectedItem is null and the
                // old value is returned unchanged.
                editorService.DropDownControl(listbox);

                var selected = (StepItem)listbox.SelectedItem;
                if (selected != null)
                {
                    // For a StepStateCondition, the display name is also written so that it
                    // matches the returned Id.
                    if (context.Instance is StepStateCondition)
                    {
                        ((StepStateCondition)context.Instance).StepDisplayName = selected.Name;
                    }
                    return selected.Id;
                }
            }
            return value;
        }

        private static void FillListBox(INavigationService svc, DRAVEVIO.DriveStartup.Forms.ListBox listbox)
        {
            if (svc != null)
            {
                // Each item shows DisplayName through StepItem.ToString but keeps Identyfier for
                // the return value. Without a navigation service the list stays empty.
                svc.RootSteps.Descendants(i => i.SubSteps).ToList().ForEach(item => listbox.Items.Add(new StepItem { Id = item.Identyfier, Name = item.DisplayName }));
            }
        }

        private DRAVEVIO.DriveStartup.Forms.ListBox CreateListBox()
        {
            var listbox = new DRAVEVIO.DriveStartup.Forms.ListBox();
            listbox.MouseDoubleClick += (s, e) => { if (editorService != null) { editorService.CloseDropDown(); } };
            // Closing on any selection change means a single click picks a step.
            listbox.SelectedValueChanged += (s, e) => { if (editorService != null) { editorService.CloseDropDown(); } };
            return listbox;
        }

        private class StepItem
        {
            public string Id { get; set; }

            public string Name { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }
    }

    public class WizardStepsOrderingComparer : System.Collections.Generic.IComparer<IWizardStep>
    {
        protected IWizardStep[] m_rootSteps;
        protected IDictionary<IWizardStep,int> m_orderingMapping;

        public WizardStepsOrderingComparer(IEnumerable<IWizardStep> rootSteps)
        {
            m_rootSteps = rootSteps.ToArray();
        }

        #region IComparer<IWizardStep> Members

        public int Compare(IWizardStep x, IWizardStep y)
        {
            if (m_orderingMapping == null)
            {
                MakeOrderings();
            }

            // Null steps, or steps outside the mapped tree, compare equal to anything, so a sort
            // gives them no defined place.
            if ((x == null) || !m_orderingMapping.ContainsKey(x))
                return 0;

            if ((y == null) || !m_orderingMapping.ContainsKey(y))
                return 0;

            int xOrder = m_orderingMapping[x];
            int yOrder = m_orderingMapping[y];

            return xOrder.CompareTo(yOrder);
        }

        #endregion

        /// <summary>
        /// Numbers steps in pre-order starting at 1. For roots A (children A1, A2) and B, the
        /// orders are A=1, A1=2, A2=3, B=4.
        /// </summary>
        private void MakeOrderings()
        {
            m_orderingMapping = new Dictionary<IWizardStep, int>();
            int order = 0;

            foreach (var rootStep in m_rootSteps)
            {
                order = MakeOrderings(rootStep, order + 1);
            }
        }

        /// <summary>
        /// Returns the last number used in this subtree so the caller continues after it. A step
        /// reached twice keeps its later number, because the indexer overwrites.
        /// </summary>
        private int MakeOrderings(IWizardStep step, int order)
        {
            m_orderingMapping[step] = order;

            foreach (var subStep in step.SubSteps)
            {
                order = MakeOrderings(subStep, order + 1);
            }

            return order;
        }
    }
}
