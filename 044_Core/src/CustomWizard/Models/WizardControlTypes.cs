namespace Core.CustomWizard.Models
{
  /// <summary>
  /// Control kinds a wizard component can take.
  /// </summary>
  public enum WizardControlTypes
  {
    Numeric,
    Text,
    Label,
    Story,
    CheckBox,
    DateTime,
    Table,
    FileChooser,
    DropDown,
    // A component that the custom wizard shows with no control of its own.
    None
  }
}
