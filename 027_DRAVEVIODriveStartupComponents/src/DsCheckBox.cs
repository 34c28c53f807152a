using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using Core.Lib.Utils;
using System;
using System.Diagnostics.CodeAnalysis;


namespace DRAVEVIO.DriveStartup.Components
{
    [ReportElement ("Line")]
    [ReportParentElement("CheckBoxedParagraph")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0100:AdvancedNamingRules", Justification = "The style used in this file is not approved by the company. It will remain inconsistent with the company-wide style.")]
    public class DsCheckBox : DsLabeledComponent<CheckBox, DRAVEVIO.DriveStartup.Components.Configs.LabeledComponentConfig>
    {
        #region private members

        private string mValueMeaning;
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the check box value
        /// </summary>
        public override string Value
        {
            get
            {
                // Before the control exists, the value comes from the configuration. That value
                // may be null if it is not a string.
                if (IsControlCreated)
                {
                    //For checkbox, return the boolean value for True/False. 
                    return InnerControl.Checked ? bool.TrueString : bool.FalseString;
                }
                else
                {
                    return GetConfigValue() as string;
                }
            }
            set
            {
                try
                {
                    // A null or empty value unchecks the box.
                    if (string.IsNullOrEmpty(value))
                    {
                        InnerControl.Checked = false;
                    }
                    else
                    {
                        //For checkbox, only set checked for true.
                        InnerControl.Checked = StringUtils.ParseBoolean(value);
                    }

                }
                catch (Exception ex)
                {
                    // Any failure while parsing or setting also leaves the box unchecked, and the
                    // exception is not passed on.
                    InnerControl.Checked = false;
                }
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Displays the control on screen
        /// </summary>
        public override void Display()
        {
            base.Display();

            //Remove first just in case it's already subscribed.
            InnerControl.CheckedChanged -= CheckedChanged;
            // Detaching first keeps exactly one handler attached, so calling Display again does
            // not raise ValueChanged twice for one click.
            InnerControl.CheckedChanged += CheckedChanged;

            mValueMeaning = Control.Comments;
        }

        /// <summary>
        /// Hides the parameter display.
        /// </summary>
        public override void Hide()
        {
            // Remove to avoid invoking value changed event if present prior to base.Hide() 
            if (IsControlCreated)
            {
                // Detach before base.Hide so any check-state change made while hiding raises no
                // ValueChanged. This is guarded because the inner control may not exist yet.
                InnerControl.CheckedChanged -= CheckedChanged;
            }

            base.Hide();
        }

        /// <summary>
        /// Refreshes the translated texts present in the component and its sub-components.
        /// </summary>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            if (IsControlCreated)
            {
                // The tooltip can only be set once the control has been created.
                Control.Tooltip = TranslatedDescription;
            }
        }

        /// <summary>
        /// Gets the translated value which represents the value in the pump
        /// </summary>
        /// <param name="val">Value which represents the value at pump</param>
        /// <returns>Translated value which represents the value in the pump</returns>
        public override string TranslatedValueMeaningBuilder(string val)
        {
            // While displayed, the meaning cached from the control is used. Otherwise the
            // configuration's stored meaning is used.
            if (IsDisplayed)
            {
                return ValueMeaningBuilder(val);
            }

            if (ConfigurationItem != null)
            {
                return ConfigurationItem.ValueMeaning;
            }

            // This deliberately calls the base implementation. This class's override would return
            // the cached meaning, which is only set once the component has been displayed.
            return base.ValueMeaningBuilder(val);
        }

        /// <summary>
        /// Gets the value which the user has selected.
        /// </summary>
        /// <param name="val">Value which represents the value at pump</param>
        /// <returns>Value which the user has selected.</returns>
        /// <remarks>Value which the user has selected and the value which represents the value i.e. ValueMeaning at pump</remarks>
        public override string ValueMeaningBuilder(string val)
        {
            return mValueMeaning;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Occurs when the check box is checked status is changed.
        /// </summary>
        /// <param name="c">The object that raised the event.</param>
        /// <param name="e">The event arguments for the check box checked status changed.</param>
        private void CheckedChanged(object c, EventArgs e)
        {
            // The meaning is re-read from the control on every change, whether the box was ticked
            // or unticked.
            mValueMeaning = Control.Comments;
            OnValueChanged(e);
        }
        #endregion

        #region constructor
        /// <summary>
        /// Default constructor to DsCheckbox.
        /// </summary>
        public DsCheckBox()
        {
            // This stays empty until Display or a check change sets it.
            mValueMeaning = string.Empty;
        }
        #endregion
    }
}
