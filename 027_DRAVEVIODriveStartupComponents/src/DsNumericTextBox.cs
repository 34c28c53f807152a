/*
 * A labeled wizard component that wraps a numeric parameter control and applies its limits, unit,
 * default, read-only mode and widths from its config. Value is read from the inner control once it
 * is created, and otherwise from the stored config value. Display and Hide attach and detach the
 * inner control's change event, which is forwarded as this component's own value-changed event.
 * Translation refresh reapplies the unit, default and tooltip, and the value-meaning builders join
 * a value with its unit. On apply, the config unit is copied onto the bound configuration item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components {
  [ReportElement("Line")]
  [ReportParentElement("Paragraph")]
  [ComponentConfigurator(typeof(DsNumericTextBoxConfigurator))]
  public class DsNumericTextBox : DsLabeledComponent<NumericParameterControl, DsNumericTextBoxConfig> {
    public DsNumericTextBox() {
      CommonWizardInitialization();
    }

    [Browsable(false)]
    public virtual string TranslatedUnit {
      get => Config.TranslatedUnit;
      set => Config.UpdateTranslatedUnit(value, this);
    }

    public override string Value {
      get {
          string result;
          if (IsControlCreated) {
              result = InnerControl.Value;
          } else {
              // Before the control exists, the value comes from the config; the cast expects a
              // string there.
              result = (string)GetConfigValue();
          }
          // Null and empty both come back as empty, so callers never see null.
          if (string.IsNullOrEmpty(result)) {
              return string.Empty;
          }
          return result;
      }
      set => InnerControl.Value = value == string.Empty ? string.Empty : value;
    }

    /// <summary>
    /// Displays attached Control
    /// </summary>
    public override void Display() {
      base.Display();
      // Unsubscribing first keeps a single subscription when Display runs more than once.
      InnerControl.ValueChanged -= OnValueChanged;
      InnerControl.ValueChanged += OnValueChanged;
    }

    public virtual string FetchTranslatedUnit() {
      return Config.FetchTranslatedUnit();
    }

    /// <summary>
    /// Hides attached Control
    /// </summary>
    public override void Hide() {
      // The handler is detached only when the control was created.
      if (IsControlCreated) {
        InnerControl.ValueChanged -= OnValueChanged;
      }
      base.Hide();
    }

    public override void RefreshTranslatedTexts() {
      base.RefreshTranslatedTexts();
      if (InnerControl == null) {
        return;
      }

      InnerControl.Unit = Config.TranslatedUnit;
      InnerControl.DefaultValue = Config.TranslatedDefaultValue;
      Control.Tooltip = TranslatedDescription;
      // This runs after the new translated default is set, so the comparison inside uses current
      // texts.
      DefaultInitialization();
    }

    public override bool RunOnApplyActions() {
      var result = base.RunOnApplyActions();
      if (!string.IsNullOrEmpty(DataBinding)) {
        var configurationItem = Configuration[DataBinding];
        if (configurationItem != null) {
          // The untranslated unit is stored, not the translated one.
          configurationItem.Unit = Config.Unit;
        }
      }
      return result;
    }

    public override string TranslatedValueMeaningBuilder(string val) {
      // An empty value or a missing unit gives empty text instead of a value with a blank unit.
      if (val.Equals(string.Empty) || string.IsNullOrEmpty(Config.TranslatedUnit)) {
        return string.Empty;
      }
      return string.Format(ResourcesLib.components.NumericValueMeaningFormat, val, Config.TranslatedUnit);
    }

    public virtual void UpdateTranslatedUnit(string translatedText, IWizardComponent owner) {
      Config.UpdateTranslatedUnit(translatedText, owner);
    }

    public override string ValueMeaningBuilder(string val) {
      if (val.Equals(string.Empty) || string.IsNullOrEmpty(Config.Unit)) {
        return string.Empty;
      }
      return string.Format(ResourcesLib.components.NumericValueMeaningFormat, val, Config.Unit);
    }

    protected override void AdjustControlWidth() {
      // A null ControlWidth leaves the current width unchanged.
      InnerControl.InnerControl.Width = Config.ControlWidth ?? InnerControl.InnerControl.Width;
    }

    protected override void InitializeFromConfig() {
      base.InitializeFromConfig();
      InnerControl.Name = Identyfier + "ComboBox";
      InnerControl.Min = Config.Min;
      InnerControl.Max = Config.Max;
      InnerControl.Unit = Config.TranslatedUnit;
      InnerControl.DefaultValue = Config.TranslatedDefaultValue;
      // Both Read and ReadOnce modes make the field read-only.
      InnerControl.ReadOnly = Config.Mode == ControlMode.Read || Config.Mode == ControlMode.ReadOnce;
      Control.InnerControl.SetInfoPanelWidth(Config.InfoPanelWidth);
    }

    private void OnValueChanged(object c, EventArgs e) {
      OnValueChanged(e);
    }

    private void DefaultInitialization() {
      // The translated default replaces the value only if the value still matches a DefaultValue
      // translation entry and no configuration item is bound.
      if (Config.ConfigpkgTranslations.Any(c => string.Equals(c.TranslationId, "DefaultValue") && string.Equals(c.Value, InnerControl.Value))) {
        if (ConfigurationItem == null) {
          InnerControl.Value = Config.TranslatedDefaultValue;
        }
      }
    }
  }
}
