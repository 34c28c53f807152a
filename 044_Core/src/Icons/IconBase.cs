/*
 * Base control that tags an icon instance with a UI Automation id. The id is stored in the
 * standard AutomationProperties.AutomationId attached property, so automation tools can find the
 * icon in the visual tree.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Core.Icons
{
    public class IconBase : UserControl
    {
        /// <param name="automationId">Automation Id Only used for keeping
        /// track of which icons are in use.</param>
        public IconBase(string automationId)
        {
            TestAutomationId = automationId;
        }
        public string TestAutomationId
        {
            get
            {
                return GetValue(AutomationProperties.AutomationIdProperty) as string;
            }
            set
            {
                // Null, empty or whitespace ids are ignored, so any AutomationId set earlier stays
                // unchanged.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    SetValue(AutomationProperties.AutomationIdProperty, value);
                }
            }
        }
    }
}
