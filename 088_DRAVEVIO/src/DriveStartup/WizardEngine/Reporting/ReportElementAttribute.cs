/*
 * Attribute that gives a class its report element name, and derived classes inherit it.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Reporting
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ReportElementAttribute : Attribute
    {
        public ReportElementAttribute(string name)
        {
            ElementName = name;
        }

        public virtual string ElementName { get; private set; }
    }
}
