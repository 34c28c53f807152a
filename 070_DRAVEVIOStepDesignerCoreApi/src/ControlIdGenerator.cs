/*
 * Produces identifiers of the form TypeName_N for designer controls by checking the identifiers
 * that existing components already use. GenerateIdentyfierIfSimilarExists keeps a supplied
 * identifier unless it is empty or already taken, and then falls back to a generated one.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public static class ControlIdGenerator
    {
        public static string GenerateIdentyfier(Type controlType, IEnumerable<IWizardComponent> allComponents)
        {
            if (controlType is null)
            {
                throw new ArgumentException("Type of control cannot be null.", "controlType");
            }
            if (allComponents is null)
            {
                throw new ArgumentException("There are no existing components.", "allComponents");
            }

            string typeName = GetTypeName(controlType);
            // Null components and blank identifiers are filtered out, so the comparison in the
            // loop never dereferences a null component.
            List<IWizardComponent> sameComponents = allComponents.Where(c => c != null && !string.IsNullOrWhiteSpace(c.Identyfier)).ToList();
            int count = 1;
            // This picks the smallest free N starting at 1. For example, with "Button_1" and
            // "Button_3" present, 1 is taken, so the loop tries 2 and returns "Button_2".
            while (sameComponents.Any(c => c.Identyfier == (typeName + "_" + count.ToString())))
            {
                count++;
            }
            return typeName + "_" + count.ToString();
        }

        public static string GenerateIdentyfierIfSimilarExists(string identifier, Type controlType, IEnumerable<IWizardComponent> allComponents)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return GenerateIdentyfier(controlType, allComponents);
            }
            else if (allComponents.Any(c => c.Identyfier == identifier))
            {
                return GenerateIdentyfier(controlType, allComponents);
            }
            else
            {
                return identifier;
            }
        }

        private static string GetTypeName(Type c)
        {
            // For a generic type, the first generic argument's name is used, so Wrapper<TextBox>
            // yields "TextBox_N".
            if (c.IsGenericType)
            {
                return c.GetGenericArguments()[0].Name;
            }
            return c.Name;
        }
    }
}
