using System;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    /// <summary>Where a command is shown: the designer's menu and its toolbar.</summary>
    public enum ViewCategory
    {
        STEP_DESIGN_MENU,
        STEP_DESIGN_TOOLBAR
    }

    /// <summary>
    /// Describes a command for the views that show it: where, in which order, its name, menu category,
    /// description and translation key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandMetaDataAttribute : Attribute
    {
        public CommandMetaDataAttribute(ViewCategory[] viewCategories, int order, string name)
        {
            ViewCategories = viewCategories;
            Order = order;
            Name = name;
        }

        public ViewCategory[] ViewCategories { get; }
        public int Order { get; }
        public string Name { get; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Translation { get; set; }
    }
}
