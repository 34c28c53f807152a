/*
 * Collection editor for dynamic properties: after the standard editor returns the edited list, a
 * non-empty list clears the owning DynamicProperty's Expression, and a change notification is sent
 * whether or not the list is empty. Any other owner gets the list back untouched.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public class DynamicCollectionEditor : CollectionEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var form = (IList)base.EditValue(context, provider, value);
            var instance = context.Instance as DynamicProperty;

            if (instance != null)
            {
                if (form.Count > 0)
                {
                    instance.Expression = string.Empty;
                }

                instance.SendPropertyChangedNotification(SR.RuleAppliedToSession);
            }

            return form;
        }
    }
}
