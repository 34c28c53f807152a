namespace DRAVEVIO.DriveStartup.Components
{
  using DRAVEVIO.DriveStartup.Components.Configs;
  using DRAVEVIO.DriveStartup.Components.Configurators;
  using DRAVEVIO.DriveStartup.Controls;
  using DRAVEVIO.DriveStartup.WizardEngine.Steps;
  using DRAVEVIO.WizardEngine.Api.Configuration;
  using System;
  using System.Linq;

  /// <summary>
  /// A wizardcomponent that issues a textdata field
  /// </summary>
  [DRAVEVIO.DriveStartup.WizardEngine.Steps.ComponentConfiguratorAttribute(typeof(DsStringTextBoxConfigurator))]
  [DRAVEVIO.DriveStartup.WizardEngine.Reporting.ReportElementAttribute("Line"), DRAVEVIO.DriveStartup.WizardEngine.Reporting.ReportParentElementAttribute("Paragraph")]
  public class DsStringTextBox : DsLabeledComponent<StringParameterControl, DsStringTextBoxConfig>
  {
    /// <summary>
    /// Default construcor for DSStringTextbox
    /// </summary>
    public DsStringTextBox()
    {
    }

    /// <summary>
    /// Gets or sets the components value
    /// </summary>
    public override string Value
    {
      get
      {
        // Before the control exists the value is read from the configuration, so callers get a
        // result without forcing control creation.
        string ret;
        if (this.IsControlCreated)
        {
          ret = this.InnerControl.Value;
        }
        else
        {
          ret = (string)this.GetConfigValue();
        }

        // A null or empty text is reported as the empty value (string.Empty, as the numeric box
        // does), never as null.
        if (string.IsNullOrEmpty(ret))
        {
          return string.Empty;
        }

        return ret;
      }

      set
      {
        // Inverse of the getter: the empty value is written back as an empty string.
        this.InnerControl.Value = value == string.Empty ? string.Empty : value;
      }
    }

    /// <summary>
    /// Makes the component visible
    /// </summary>
    public override void Display()
    {
        base.Display();
        // Removing before adding keeps exactly one subscription when Display runs more than once,
        // so each change is reported once.
        this.InnerControl.ValueChanged -= this.IControlValueChanged;
        this.InnerControl.ValueChanged += this.IControlValueChanged;
    }

    /// <summary>
    /// Makes the component invisible
    /// </summary>
    public override void Hide()
    {
      // Only unsubscribe from a created control, so hiding never forces the control to be built.
      if (this.IsControlCreated)
      {
          this.InnerControl.ValueChanged -= this.IControlValueChanged;
      }

      base.Hide();
    }

    /// <summary>
    /// Refreshes the components translations
    /// </summary>
    public override void RefreshTranslatedTexts()
    {
        base.RefreshTranslatedTexts();

        // Translations can refresh before the control exists; the control-specific texts are
        // skipped then.
        if (this.InnerControl == null)
        {
            return;
        }

        this.InnerControl.DefaultValue = this.Config.TranslatedDefaultValue;
        this.InnerControl.Unit = this.Config.TranslatedUnit;
        this.Control.Tooltip = this.TranslatedDescription;
        // Runs last so it compares against the value after the defaults and unit are refreshed.
        this.SetTranslationTypes();
    }

    /// <summary>
    /// This method is called at the end of apply action.
    /// </summary>
    /// <returns>
    /// If any apply action for this step failed, this method should return <c>false</c>, otherwise <c>true</c>.
    /// </returns>
    public override bool RunOnApplyActions()
    {
      var ret = base.RunOnApplyActions();

      // Without a binding there is no configuration item to receive the unit.
      if (!string.IsNullOrEmpty(this.DataBinding))
      {
        ConfigurationItem item = (ConfigurationItem)this.Configuration[this.DataBinding];
        if (item != null)
        {
          // The untranslated unit is stored, so the configuration does not change with the display
          // language.
          item.Unit = this.Config.Unit;
        }
      }

      return ret;
    }

    /// <summary>
    /// Builds the value text with the translated unit
    /// </summary>
    /// <param name="val">The value to be transalted</param>
    /// <returns>The translated value</returns>
    public override string TranslatedValueMeaningBuilder(string val)
    {
      // An empty value yields an empty string rather than a lone unit, e.g. "5" gives "5" +
      // separator + unit.
      return val != string.Empty ?
        val + " " + this.Config.TranslatedUnit :
        string.Empty;
    }

    /// <summary>
    /// Used for monitor
    /// </summary>
    /// <param name="val">Monitored value</param>
    /// <returns>String conversion of value without/with units depending on config file</returns>
    public override string ValueMeaningBuilder(string val)
    {
      // Same as the translated form but uses the raw unit, for monitor output.
      return val != string.Empty ?
        val + " " + this.Config.Unit :
        string.Empty;
    }

    /// <summary>
    /// Adjusts the control after filling the data
    /// </summary>
    protected override void AdjustControlWidth()
    {
      // Without a configured width the current width is kept.
      this.InnerControl.InnerControl.Width = this.Config.ControlWidth.HasValue ? this.Config.ControlWidth.Value : this.InnerControl.InnerControl.Width;
    }

    /// <summary>
    /// Initializes the control from the config.
    /// </summary>
    protected override void InitializeFromConfig()
    {
      base.InitializeFromConfig();
      this.InnerControl.Name = this.Identyfier + "TextBox";
      this.InnerControl.Min = this.Config.Min;
      this.InnerControl.Max = this.Config.Max;
      this.InnerControl.Unit = this.Config.TranslatedUnit;
      this.InnerControl.DefaultValue = this.Config.TranslatedDefaultValue;
      // Disabled mode is also shown as read-only, so neither mode accepts typing.
      this.InnerControl.ReadOnly = this.Config.Mode == ControlMode.Read || this.Config.Mode == ControlMode.ReadOnce;
      this.Control.InnerControl.SetInfoPanelWidth(this.Config.InfoPanelWidth);
    }

    private void IControlValueChanged(object c, EventArgs e)
    {
      this.OnValueChanged(e);
    }

    /// <summary>
    /// Replaces the value by the translated default value when it equals the English translation
    /// </summary>
    private void SetTranslationTypes()
    {
      // Only a value equal to an English translation of the package counts as an untranslated
      // default; anything else is left untouched.
      if (!System.Linq.Enumerable.Any(this.Config.ConfigpkgTranslations, (c) => string.Equals(c.TranslationId, "DefaultValue") && string.Equals(c.Value, this.InnerControl.Value)))
      {
        return;
      }

      // A bound configuration item holds a real value, so it is not overwritten by the default.
      if (this.ConfigurationItem == null)
      {
        this.InnerControl.Value = this.Config.TranslatedDefaultValue;
      }
    }
  }
}
