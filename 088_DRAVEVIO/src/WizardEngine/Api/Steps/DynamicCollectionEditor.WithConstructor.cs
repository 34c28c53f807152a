/*
 * Wraps the standard collection editor so that editing a list on a DynamicProperty updates that
 * property as well.
 */
#region References

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

#endregion

namespace DRAVEVIO.WizardEngine.Api.Steps
{
   public class DynamicCollectionEditor : CollectionEditor
   {
      public DynamicCollectionEditor(Type type)
         : base(type)
      {
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
      {
            // The base editor runs the dialog and returns the edited value, which is treated as a
            // list.
            IList lst = base.EditValue(context, provider, value) as IList;
            var dynProperty = context.Instance as DynamicProperty;
            if (dynProperty != null)
            {
                // A non-empty list clears Expression, so the explicit items replace any
                // expression. The "Value" change notice is raised whether or not the list has
                // items.
                if (lst.Count > 0)
                    dynProperty.Expression = string.Empty;
                dynProperty.SendPropertyChangedNotification("Value");
            }
            return lst;
      }
   }
}
