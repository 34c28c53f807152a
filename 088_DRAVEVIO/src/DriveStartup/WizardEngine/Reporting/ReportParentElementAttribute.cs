/*
 * Attribute that stores a report parent element name and can be placed on any target.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Reporting
{
    public class ReportParentElementAttribute : Attribute
    {
        public ReportParentElementAttribute(string name)
        {
            ElementName = name;
        }

        public virtual string ElementName { get; private set; }
    }
}
