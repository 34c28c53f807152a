/*
 * Shows a binary-valued parameter as a labeled wizard component, set up from its config through
 * the inner control. Value reads the inner control once it exists and the config value before
 * that; an empty result becomes the text for id 968, and the setter turns that text back into
 * empty. Display subscribes to the inner control's ValueChanged, forwarding it to OnValueChanged,
 * and Hide unsubscribes. SetValue turns Binary16 items into binary text before assigning them.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Converters;
namespace DRAVEVIO.DriveStartup.Components
{
[ComponentConfigurator(typeof(DsBinaryTextBoxConfigurator))]
[ReportElement("Line")]
[ReportParentElement("Paragraph")]
public partial class DsBinaryTextBox : DsLabeledComponent<BinaryParameterControl, DsBinaryTextBoxConfig>
{
public DsBinaryTextBox()
{
cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.d3Dx1PSzTwx51();
// The protector's proxy of the base constructor call stood here; the base constructor runs by itself.
}
public override string Value
{
get
{
string current = string.Empty;
if (IsControlCreated)
{
current = InnerControl.Value;
}
else
{
current = (string)GetConfigValue();
}
// Null and empty both come back as the text for id 968, so getter and setter round-trip an empty
// value.
if (string.IsNullOrEmpty(current))
{
return GetText(968);
}
return current;
}
set
{
InnerControl.Value = value == GetText(968) ? string.Empty : value;
}
}
public override void Display()
{
base.Display();
// Removing before adding keeps a single subscription when Display runs more than once.
InnerControl.ValueChanged -= OnInnerControlValueChanged;
InnerControl.ValueChanged += OnInnerControlValueChanged;
}
public override void Hide()
{
// The guard means the inner control is only touched once it has been created.
if (IsControlCreated)
{
InnerControl.ValueChanged -= OnInnerControlValueChanged;
}
base.Hide();
}
public override void RefreshTranslatedTexts()
{
base.RefreshTranslatedTexts();
if (InnerControl == null)
{
return;
}
InnerControl.Unit = Config.TranslatedUnit;
InnerControl.DefaultValue = Config.TranslatedDefaultValue;
Control.Tooltip = TranslatedDescription;
// Runs after DefaultValue is updated so that a shown default can be replaced with the newly
// translated one.
RefreshDefaultValueText();
}
public override bool RunOnApplyActions()
{
bool result = base.RunOnApplyActions();
if (!string.IsNullOrEmpty(DataBinding))
{
// The bound item takes the untranslated unit; the base result is returned unchanged.
ConfigurationItem item = (ConfigurationItem)Configuration[DataBinding];
if (item != null)
{
item.Unit = Config.Unit;
}
}
return result;
}
public override void SetValue(ConfigurationItem item)
{
if (item == null)
{
return;
}
if (item.ValueType == DRAVEVIO.Model.Configuration.ConfigurationItemValueType.Binary16)
{
string binary = string.Empty;
// If conversion fails, the raw string is assigned below instead.
if (UIntConverter.TryParseToBinary((string)item.Value, out binary))
{
Value = binary;
return;
}
}
Value = (string)item.Value;
}
public override string TranslatedValueMeaningBuilder(string val)
{
// For example, the value 1010 becomes 1010, then the text for id 924, then the unit; the
// empty-value text gives an empty meaning.
if (val != GetText(968))
{
return string.Concat(val, GetText(924), Config.TranslatedUnit);
}
return string.Empty;
}
public override string ValueMeaningBuilder(string val)
{
if (val != GetText(968))
{
return string.Concat(val, GetText(924), Config.Unit);
}
return string.Empty;
}
protected override void AdjustControlWidth()
{
((ParameterControl<BinaryTextBox>) base.InnerControl).InnerControl.Width = base.Config.ControlWidth.HasValue ? base.Config.ControlWidth.Value : ((ParameterControl<BinaryTextBox>) base.InnerControl).InnerControl.Width;
}
protected override void InitializeFromConfig()
{
base.InitializeFromConfig();
InnerControl.Name = Identyfier + GetText(988);
InnerControl.Min = Config.Min;
InnerControl.Max = Config.Max;
InnerControl.Unit = Config.TranslatedUnit;
InnerControl.DefaultValue = Config.TranslatedDefaultValue;
// Both Read and ReadOnce make the box read-only.
InnerControl.ReadOnly = Config.Mode == ControlMode.Read || Config.Mode == ControlMode.ReadOnce;
((ParameterControl<BinaryTextBox>) base.Control.InnerControl).SetInfoPanelWidth(base.Config.InfoPanelWidth);
}
private void OnInnerControlValueChanged(object sender, EventArgs e)
{
OnValueChanged(e);
}
private void RefreshDefaultValueText()
{
// Replaces the text only when it equals a translation entry with id text 1018 and no configuration
// item is bound, so a value from an item is never overwritten.
if (!base.Config.ConfigpkgTranslations.Any(IsShownDefaultValueTranslation))
{
return;
}
if (ConfigurationItem != null)
{
return;
}
InnerControl.Value = Config.TranslatedDefaultValue;
}
private bool IsShownDefaultValueTranslation(ITranslationEntry entry)
{
return string.Equals(entry.TranslationId, GetText(1018)) && string.Equals(entry.Value, InnerControl.Value);
}
private static string GetText(int id)
{
return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
}
}
}
