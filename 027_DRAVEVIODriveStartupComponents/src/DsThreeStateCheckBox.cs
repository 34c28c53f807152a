/*
 * Wraps a three-state check box that has an editable comments field as a labeled wizard component.
 * It exposes the check box state as a string Value and the comments as the value meaning. Display
 * and Hide attach and detach the state and comments change handlers. Each handler copies the
 * current comments into a cached field and then raises the value-changed event. When no control
 * exists, Value falls back to the configured value.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System;

namespace DRAVEVIO.DriveStartup.Components
{
  [ReportParentElement("CheckBoxedParagraph")]
  [ReportElement("Line")]
  public class DsThreeStateCheckBox : DsLabeledComponent<ThreeStateCheckBox, LabeledComponentConfig>
  {
    /// <summary>
    /// Hold the comments text of the control.
    /// </summary>
    private string currentTableValue = string.Empty;

    /// <summary>
    /// A created control reports its state name, or the unspecified string for Unknown. Without a
    /// control, the config value is used, and an empty one maps to the unspecified string.
    /// </summary>
    public override string Value
    {
      get
      {
        if (IsControlCreated)
        {
          if (InnerControl.State != CheckBoxThreeState.Unknown)
          {
            return InnerControl.State.ToString();
          }

          return TranslationIdDisplayValues.UnSpecifiedValuesString;
        }

        string configValue = (string)GetConfigValue();
        return string.IsNullOrEmpty(configValue) ? TranslationIdDisplayValues.UnSpecifiedValuesString : configValue;
      }

      set
      {
          // The unspecified string round-trips to Unknown. Other strings are parsed
          // case-insensitively, and a name that is not in the enum makes Enum.Parse throw.
          if (string.IsNullOrEmpty(value) || value == TranslationIdDisplayValues.UnSpecifiedValuesString)
          {
              InnerControl.State = CheckBoxThreeState.Unknown;
          }
          else
          {
              InnerControl.State = (CheckBoxThreeState)Enum.Parse(typeof(CheckBoxThreeState), value, true);
          }
      }
    }

    public override void Display()
    {
        base.Display();

        if (ConfigurationItem != null) 
        {
            Control.Comments = ConfigurationItem.ValueMeaning;
        }

        // Removing before adding keeps repeated Display calls from subscribing a handler twice,
        // which would raise value changed twice per edit.
        InnerControl.StateChanged -= new EventHandler(ComboBox_ValueChanged);
        Control.CommentsChanged -= new EventHandler(ThreeStateCheckBox_TextChanged);
        InnerControl.StateChanged += new EventHandler(ComboBox_ValueChanged);
        Control.CommentsChanged += new EventHandler(ThreeStateCheckBox_TextChanged);

        // Seeds the cache with the comments loaded from the configuration item, so the value
        // meaning is correct before any edit.
        currentTableValue = Control.Comments;
    }

    public override void Hide()
    {
        // Handlers are detached only when displayed, matching the subscriptions made in Display.
        if (IsDisplayed)
        {
            Control.CommentsChanged -= new EventHandler(ThreeStateCheckBox_TextChanged);
            InnerControl.StateChanged -= new EventHandler(ComboBox_ValueChanged);
        }

        base.Hide();
    }

    public override void RefreshTranslatedTexts()
    {
        base.RefreshTranslatedTexts();

        if (Control != null)
        {
            Control.Tooltip = TranslatedDescription;
        }
    }

    public override string TranslatedValueMeaningBuilder(string val)
    {
        // While displayed, the cached comments are returned. Otherwise the configuration item's
        // meaning is used, then the base builder.
        if(IsDisplayed)
        {
            return ValueMeaningBuilder(val);
        }

        if (ConfigurationItem != null)
        {
            return (string)ConfigurationItem.ValueMeaning;
        }

        return base.ValueMeaningBuilder(val);
    }

    public override string ValueMeaningBuilder(string val)
    {
        return currentTableValue;
    }

    protected override void InitializeFromConfig()
    {
      base.InitializeFromConfig();
      Control.AllowEditComments = true;
      currentTableValue = (string)Control.Comments;
    }

    /// <summary>
    /// The cache is refreshed before notifying, so listeners that read the value meaning see the
    /// current comments.
    /// </summary>
    private void ComboBox_ValueChanged(object c, EventArgs e)
    {
        currentTableValue = (string)Control.Comments;
        OnValueChanged(e);
    }

    private void ThreeStateCheckBox_TextChanged(object c, EventArgs e)
    {
        currentTableValue = (string)Control.Comments;
        OnValueChanged(e);
    }
  }
}
