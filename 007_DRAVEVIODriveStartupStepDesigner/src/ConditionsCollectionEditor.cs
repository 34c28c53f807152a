/*
 * Supplies a modal property-grid editor for a list of conditions. EditValue gets the Windows Forms
 * editor service and shows the nested dialog over the list. Only when the dialog returns OK does
 * it resolve the owning wizard component, refresh condition translations, notify the context and
 * raise CollectionChanged. The nested form picks an editor control for each condition type and
 * offers a menu that adds four kinds. _mContext is stored by EditValue and later read by the form
 * when it sites a step-state editor, so EditValue must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    public class ConditionsCollectionEditor : UITypeEditor
    {
        public delegate void CollectionChangedEventHandler(object sender, object instance, object value);

        /// <summary>
        /// Context from the most recent EditValue call; the nested form reads it through its owner.
        /// </summary>
        private ITypeDescriptorContext _mContext;

        private IWindowsFormsEditorService _mEditorService;

        
        public event CollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Every path returns the same value object it received; no new collection is built here.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With no instance, context or provider there is nothing to edit, so the value comes
            // back unchanged; GetEditStyle applies the same instance check.
            if (context == null || context.Instance == null || provider == null)
                return value;

            _mContext = context;
            _mEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (_mEditorService == null)
                return value;

            // The dialog title is the edited property's name, and value is cast to IList, so it
            // must implement that interface.
            var form = new ConditionsCollectionEditorForm(this, provider)
            {
                Text = _mContext.PropertyDescriptor.Name,
                Collection = (IList)value
            };
            // Cancel or any result other than OK skips all change handling below.
            if (_mEditorService.ShowDialog(form) != DialogResult.OK)
                return value;

            var collection = (ICollection<ICondition>)value;
            var componentProvider = new ComponentProvider(provider);
            // The component may be null; OnConditionsChanged returns early in that case.
            var component = (IWizardComponent)componentProvider.GetComponent(context);
            OnConditionsChanged(context, collection, component);
            // Translations are updated before the context and CollectionChanged subscribers hear
            // about the change.
            context.OnComponentChanged();
            OnCollectionChanged(context.Instance, value);
            return value;
        }

        /// <summary>
        /// Acts only when the component is an IWizardStep, the property is named "Items" and the
        /// list is not null. For each condition that provides a description, that description is
        /// added or updated as a translation under the parent name "_ROOT.StepItem" and the key
        /// "Items".
        /// </summary>
        private static void OnConditionsChanged(ITypeDescriptorContext c, ICollection<ICondition> e, object f)
        {
            if (e == null || f == null || !(f is IWizardStep))
                return;

            var defaultParentName = "_ROOT.StepItem";
            var itemsName = "Items";

            if (!string.Equals(itemsName, c.PropertyDescriptor.Name))
                return;

            foreach (var q in e)
            {
                if (q is IConditionDescriptionProvider)
                {
                    var o = (IWizardComponent)f;
                    o.Config.AddOrUpdateTranslation(o, (q as IConditionDescriptionProvider).Description, defaultParentName, itemsName, false);
                }
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return context != null && context.Instance != null ? UITypeEditorEditStyle.Modal : base.GetEditStyle(context);
        }
        
        protected virtual void OnCollectionChanged(object instance, object value)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, instance, value);
        }

        private class ConditionsCollectionEditorForm : Editors.ConditionsCollectionEditorForm
        {
            private readonly ConditionsCollectionEditor _owner;

            private readonly IServiceProvider _serviceProvider;

            public ConditionsCollectionEditorForm(ConditionsCollectionEditor owner, IServiceProvider serviceProvider) : base(serviceProvider)
            {
                _owner = owner;
                _serviceProvider = serviceProvider;
                // Each menu entry creates a fresh condition of one kind and passes it to AddItem.
                DropDownMenu = new ContextMenu(new[]
                {
                    new MenuItem("Drive is connected", miAddIsConnectedCondition_Click),
                    new MenuItem("Python code", miAddPythonCodeCondition_Click),
                    new MenuItem("Component value", miAddValueCondition_Click),
                    new MenuItem("Step state", miAddStepStateCondition_Click)
                });
            }

            /// <summary>
            /// Uses the condition's Description when it has one. Otherwise it takes the first 15
            /// characters of Expression and always appends "...". For example, "x == 1 and y == 2"
            /// shows as "x == 1 and y ==...", and a null Expression shows as just "...".
            /// </summary>
            protected override string GetDisplayTextForItem(object e)
            {
                if (e is IConditionDescriptionProvider)
                    return (e as IConditionDescriptionProvider).Description;
                else
                    return (((ICondition)e).Expression ?? "").Take(15).Select(o => o.ToString()).Concat() + "...";
            }

            /// <summary>
            /// Checks run in order, and any type not matched here falls through to the Python code
            /// editor, PythonCodeCondition included.
            /// </summary>
            protected override System.Windows.Forms.Control GetEditorFor(object o)
            {
                /*  This is an intentional shortcut for the editors
                 */
                if (o is IsConnectedCondition)
                    return new IsConnectedConditionEditor(o);
                if (o is ComponentValueCondition)
                    return new ComponentValueConditionEditor(o);
                if (o is StepStateCondition)
                {
                    var stateEditor = new StepStateConditionEditor(o);
                    // The step-state editor is sited on the context saved by the EditValue call
                    // that opened this form, which gives it access to that context's services.
                    stateEditor.Site = new Site(_owner._mContext, stateEditor);
                    return stateEditor;
                }
                return new PythonCodeConditionEditor(o, _serviceProvider);

            }

            /// <summary>
            /// The list's value text for an item is its Expression, and SetItemsValue writes text
            /// back to the same property.
            /// </summary>
            protected override string GetItemsValue(object o)
            {
                return ((ICondition)o).Expression;
            }

            protected override void SetItemsValue(object c, string e)
            {
                ((ICondition)c).Expression = e;
            }

            private void miAddIsConnectedCondition_Click(object sender, EventArgs e)
            {
                AddItem(new IsConnectedCondition());
            }

            private void miAddPythonCodeCondition_Click(object sender, EventArgs e)
            {
                // A new Python condition starts with the expression "2 == 2".
                AddItem(new PythonCodeCondition("2 == 2"));
            }

            private void miAddValueCondition_Click(object sender, EventArgs e)
            {
                AddItem(new ComponentValueCondition());
            }

            private void miAddStepStateCondition_Click(object sender, EventArgs e)
            {
                AddItem(new StepStateCondition());
            }
        }
        
        /// <summary>
        /// A minimal site with no container, no name and design mode off, which forwards service
        /// lookups to the wrapped provider.
        /// </summary>
        private class Site : System.ComponentModel.ISite, IServiceProvider
        {
            private readonly System.ComponentModel.IComponent _component;

            private readonly IServiceProvider _provider;

            private bool _reentrant;

            public Site(IServiceProvider provider, System.ComponentModel.IComponent component)
            {
                _provider = provider;
                _component = component;
            }

            public System.ComponentModel.IComponent Component
            {
                get { return _component; }
            }

            public System.ComponentModel.IContainer Container
            {
                get { return null; }
            }

            public bool DesignMode
            {
                get { return false; }
            }

            public string Name
            {
                get { return null; }
                // Assigned names are discarded, so Name always reads null.
                set { }
            }

            /// <summary>
            /// If the provider's lookup calls back into this same site, the nested call returns
            /// null instead of recursing. The finally block clears the flag even when the lookup
            /// throws.
            /// </summary>
            public object GetService(Type serviceType)
            {
                if (_reentrant || _provider == null)
                    return null;

                try
                {
                    _reentrant = true;
                    return _provider.GetService(serviceType);
                }
                finally { _reentrant = false; }
            }
        }
    }
}
