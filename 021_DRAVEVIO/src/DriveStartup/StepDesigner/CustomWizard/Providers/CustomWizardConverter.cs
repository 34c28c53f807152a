/*
 * Builds a WizardConfiguration from a tree of wizard steps, adding one page for each step whose
 * type is marked expandable. Convert resets the page counter and hands the steps to
 * PopulateWizardSteps, which walks the tree depth-first and calls PopulateWizardStep for each
 * eligible step. Each top-level component of a page is offered to the table converter first;
 * otherwise AddComponents recurses through it, and CreateComponent fills each entry with
 * identifier, caption, value, data binding, printing settings and heading level. The shared
 * _currentPositionIndex numbers the pages in the order they are added. Dispose drops both
 * converters, so Convert belongs before Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.CustomWizard.Models;

namespace DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Providers
{
	/// <summary>
	/// Converter responsible for converting all the wizard steps to web configuration format
	/// </summary>
	public class CustomWizardConverter : ICustomWizardConverter, IDisposable
	{

		#region private fields

		/// <summary>
		/// Turns each component's DataBinding into a (source, target, auto-fill) triple, and is
		/// also handed to the table converter.
		/// </summary>
		private ICustomWizardDataBindingConverter _dataBindingConverter;
	    private bool _disposed;
	    /// <summary>
	    /// Zero-based position of the next page; it only advances after a page is actually added,
	    /// so skipped steps leave no gaps in the numbering.
	    /// </summary>
	    private uint _currentPositionIndex;

	    /// <summary>
	    /// Lookup is by exact runtime type, so a component class that is not listed, including a
	    /// subclass of a listed one, maps to WizardControlTypes.None; several text box kinds share
	    /// Text and both check box kinds share CheckBox.
	    /// </summary>
	    private readonly Dictionary<Type, WizardControlTypes> _controlTypeMapper = new Dictionary
	    <Type, WizardControlTypes>
	    {
	        {typeof(DsComments), WizardControlTypes.Story},
	        {typeof(DsNumericTextBox), WizardControlTypes.Numeric},
	        {typeof(DsDatePicker), WizardControlTypes.DateTime},
	        {typeof(DsCheckBox), WizardControlTypes.CheckBox },
	        {typeof(DsThreeStateCheckBox), WizardControlTypes.CheckBox },
	        {typeof(DsFileChooser), WizardControlTypes.FileChooser },
	        {typeof(DsTextBox), WizardControlTypes.Text },
	        {typeof(DsBinaryTextBox), WizardControlTypes.Text },
	        {typeof(DsHexTextBox), WizardControlTypes.Text },
	        {typeof(DsStringTextBox), WizardControlTypes.Text },
	        {typeof(DsComboBox), WizardControlTypes.DropDown }
	    };

        /// <summary>
        /// Decides which step types get their own page; only GenericWizardStep is true, and types
        /// that are false or absent produce no page although their children are still visited.
        /// </summary>
        private readonly Dictionary<Type, bool> _canParseParameter = new Dictionary<Type, bool>
        {
            { typeof(GenericWizardStep), true},
            { typeof(SummaryWizardStep), false},
            { typeof(HotCommissioningTest), false},
            { typeof(CustomConfigParamStep), false},
            { typeof(DriveWizardStep), false},
            { typeof(MultiCFRWizardStep), false},
        };

        /// <summary>
        /// Tried first for every top-level component of a page, to see whether it converts to a
        /// table.
        /// </summary>
        private IWizardTableConfigurationConverter _wizardTableConfigurationConverter;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor for <see cref="CustomWizardConverter"/>
        /// </summary>
        /// <param name="customWizardDataBindingConverter">Custom wizard Data binding converter to set the DDI conversion values</param>
        public CustomWizardConverter(ICustomWizardDataBindingConverter customWizardDataBindingConverter, IWizardTableConfigurationConverter wizardTableConfigurationConverter)
        {
            _dataBindingConverter = customWizardDataBindingConverter;
            _wizardTableConfigurationConverter = wizardTableConfigurationConverter;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Convert method for taking the collection of steps and converting into the supported format
		/// </summary>
		/// <param name="steps">The collection of steps to be converted</param>
		/// <param name="printTemplateContent">The contents of the print template</param>
		/// <returns>Wizard configuration object or an empty configuration when there are no steps</returns>
		public WizardConfiguration Convert(ICollection<IWizardStep> steps, string printTemplateContent)
		{
			// Returns the shared Empty configuration, and the page counter is not reset on this
			// path.
			if ( steps == null || steps.Count == 0)
			{
				return WizardConfiguration.Empty;
			}

			// A null print template becomes an empty string, and the version is always 1.
			var wizardConfiguration = new WizardConfiguration()
			{
				PrintTemplate = printTemplateContent ?? string.Empty,
				Version = 1
			};

            // The counter is an instance field that persists across calls; without this reset a
            // second Convert would continue numbering where the previous one stopped.
            _currentPositionIndex = 0;
            PopulateWizardSteps(wizardConfiguration, steps);

            return wizardConfiguration;
		}

	    #endregion

	    public void Dispose()
	    {
	        Dispose(true);
	    }

	    /// <summary>
	    /// Only managed references are released; the _disposed flag makes repeated calls do
	    /// nothing.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	        if (!_disposed)
	        {
	            if (disposing)
	            {
	                _dataBindingConverter = null;
	                _wizardTableConfigurationConverter = null;
	            }
	            _disposed = true;
	        }
	    }

        #region private methods

        /// <summary>
        /// This function will convert enum value to web config format
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
	    private static WizardComponentConfiguration GetEnumComponentConfiguration(IComponentConfig component)
	    {
	        // Created before the type check, so a config that is not an EnumComponentConfig still
	        // yields a drop-down, just with no possible values.
	        var wizardDropDownConfiguration = new WizardDropDownConfiguration();

            var enumComponent = component as EnumComponentConfig;
	        if (enumComponent != null)
	        {
                foreach (EnumValue possibleValue in enumComponent.PossibleValues.Value)
                {
                    // Each entry is built from the value first and the name second, with both cast
                    // to string.
                    wizardDropDownConfiguration.PossibleValues.Add(new WizardPossibleValue((string)possibleValue.Value, (string)possibleValue.Name));
                }
	        }

	        return wizardDropDownConfiguration;
	    }

        /// <summary>
        /// This function will convert File chooser config
        /// </summary>
	    private static WizardComponentConfiguration GetFileChooserConfiguration(IComponentConfig c, WizardControlTypes type)
	    {
	        // Despite its name, this is the factory for every control type: file choosers get
	        // their own class, drop-downs get enum values, and any other type, including None,
	        // gets a plain base configuration.
	        WizardComponentConfiguration wizardComponent = null;

	        if (type == WizardControlTypes.FileChooser)
	        {
	            var fileChooserConfig = new WizardFileChooserConfiguration();
                fileChooserConfig.Type = type;
                wizardComponent = fileChooserConfig;
	        }
            else if (type == WizardControlTypes.DropDown)
	        {
	            wizardComponent = GetEnumComponentConfiguration(c);
	            // Set here because GetEnumComponentConfiguration does not assign the type itself.
	            wizardComponent.Type = type;
	        }
	        else
	        {
	            wizardComponent = new WizardComponentConfiguration();
                wizardComponent.Type = type;
	        }

            return wizardComponent;
	    }

	    private void AddComponent(WizardPageConfiguration wizardPage, IComponentConfig config, Type t, int level, int index)
	    {
	        // The control type comes from the component's runtime type t, not from its config; a
	        // null config yields null and nothing is added.
	        var componentConfig = CreateComponent(config, GetControlType(t), level, index);
	        if (componentConfig != null)
	        {
	            wizardPage.Components.Add(componentConfig);
	        }
	    }

        /// <summary>
        /// Adds the component and, recursively, all of its children to the page
        /// </summary>
        /// <param name="wizardPage"></param>
        /// <param name="component"></param>
        /// <param name="t"></param>
        /// <param name="level"></param>
        /// <param name="index"></param>
	    private void AddComponents(WizardPageConfiguration wizardPage, IWizardComponent component, Type t, int level, int index)
	    {
	        AddComponent(wizardPage, component.Config, t, level, index);
	        // Children are taken top to bottom by Location.Y; a child with a null Config sorts
	        // first, since a null key orders before any value, and its own children are still
	        // added even though it is skipped itself.
	        foreach (var childComponent in component.ChildComponents.OrderBy(x => x.Config?.Location.Y))
	        {
	            // Each nesting adds one level while index stays unchanged. With index 2, a
	            // top-level component at level 1 becomes SubHeader and its children at level 2 or
	            // deeper become Header.
	            AddComponents(wizardPage, childComponent, childComponent.GetType(), level + 1, index);
	        }
	    }

        /// <summary>
        /// Responsible for setting the global values to WizardPageConfiguration like title, description and printing settings and adding the components of the step
        /// </summary>
        /// <param name="wizardConfiguration"></param>
        /// <param name="step"></param>
	    private void PopulateWizardStep(WizardConfiguration wizardConfiguration, IWizardStep step)
        {
            // Steps without a config or without child components produce no page and do not
            // advance the counter.
            if (step?.Config == null || step.ChildComponents == null || step.ChildComponents.Count == 0)
            {
                return;
            }

            // The page counts as enabled when the step has no enabled flag.
            var wizardPage = new WizardPageConfiguration(_currentPositionIndex, step.Config.enabled?.Value ?? true)
            {
                Title = step.Config.TranslatedDisplayName,
                Description = step.Config.TranslatedDescription
            };

            wizardPage.PrintingSettings.AddToReport = step.Config.AddToReport;
            wizardPage.PrintingSettings.OmitIfEmpty = step.Config.OmitIfEmpty;
            wizardPage.PrintingSettings.BlankLineAfter = step.Config.BlankLineAfter;
            wizardPage.PrintingSettings.PageBreakAfter = step.Config.PageBreakAfter;

            // Fixed values; level + 1 is passed below, so top-level components start at level 1
            // with index 2.
            const int index = 2;
            const int level = 0;
			foreach (var component in step.ChildComponents.OrderBy(x => x.Config?.Location.Y))
			{
                // A null result or the Empty sentinel means the component is not a table, so its
                // tree is added entry by entry; otherwise the table replaces the component and its
                // children.
                var wizardTableConfiguration = (WizardTableConfiguration)_wizardTableConfigurationConverter.Create(component, _dataBindingConverter);
                if (wizardTableConfiguration == null || wizardTableConfiguration == WizardTableConfiguration.Empty)
                {
                    AddComponents(wizardPage, component, component.GetType(), level + 1, index);
                }
                else
                {
                    wizardPage.Components.Add(wizardTableConfiguration);
                }
			}

			// The counter advances only after the page is appended, keeping positions aligned with
			// the order of Pages.
			wizardConfiguration.Pages.Add(wizardPage);
            _currentPositionIndex++;
		}

        /// <summary>
        /// This function will create the WizardComponentConfiguration using the type specified
        /// </summary>
        /// <param name="c">Instance of IComponentConfig</param>
        /// <param name="type">The control type</param>
        /// <param name="level">Level</param>
        /// <param name="index"></param>
	    private WizardComponentConfiguration CreateComponent(IComponentConfig c, WizardControlTypes type, int level, int index)
	    {
	        // Returning null lets AddComponent skip components that carry no config.
	        if (c == null)
	        {
	            return null;
	        }

	        var wizardComponent = GetFileChooserConfiguration(c, type);

	        // Only non-empty strings overwrite a property, so anything else keeps the default of
	        // the chosen configuration class.
	        if (!string.IsNullOrEmpty(c.Id))
	        {
	            wizardComponent.Identifier = c.Id;
	        }
	        if (!string.IsNullOrEmpty(c.TranslatedDisplayName))
	        {
	            wizardComponent.Caption = c.TranslatedDisplayName;
	        }
	        if (!string.IsNullOrEmpty(c.DefaultValue))
	        {
	            wizardComponent.Value = c.DefaultValue;
	        }

	        // The tuple gives the data source, the data target and the auto-fill flag, in that
	        // order.
	        var tuple = _dataBindingConverter.Convert(c.DataBinding);
	        wizardComponent.DataSource = tuple.Item1;
	        wizardComponent.DataTarget = tuple.Item2;
	        wizardComponent.IsAutoFill = tuple.Item3;

	        wizardComponent.PrintingSettings.AddToReport = c.AddToReport;
	        wizardComponent.PrintingSettings.OmitIfEmpty = c.OmitIfEmpty;
	        wizardComponent.PrintingSettings.BlankLineAfter = c.BlankLineAfter;
	        wizardComponent.PrintingSettings.PageBreakAfter = c.PageBreakAfter;

	        // A component with no enabled flag is editable.
	        wizardComponent.IsEditable = c.enabled?.Value ?? true;
	        // IsMandatory is only ever set to true here; a false ValueRequired leaves the class
	        // default.
	        if (c.ValueRequired)
	        {
	            wizardComponent.IsMandatory = c.ValueRequired;
	        }
	        wizardComponent.HeadingLevel = GetDisplayHeadingLevel(level, index);
	        return wizardComponent;
	    }

        /// <summary>
        /// This function is used to get the wizard control type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
	    private WizardControlTypes GetControlType(Type type)
	    {
	        if (type == null)
	        {
	            return WizardControlTypes.None;
	        }

	        // A type that is not mapped falls through to None, the same result as a null type.
	        if (_controlTypeMapper.ContainsKey(type))
	        {
	            return _controlTypeMapper[type];
	        }
	        return WizardControlTypes.None;
	    }

        private bool IsExpandable(Type type)
	    {
            // A type missing from the table counts the same as one mapped to false.
            return _canParseParameter.ContainsKey(type) && _canParseParameter[type];
	    }

        /// <summary>
        /// This function will calculate the heading level based on user requirement
        /// </summary>
        /// <param name="level">Level of the component</param>
        /// <param name="index">index/validator</param>
        /// <returns>Returns heading level</returns>
        private HeadingLevels GetDisplayHeadingLevel(int level, int index)
	    {
	        // Rules are checked in order. Level 2 or more gives Header; level 1 gives Header for
	        // index 1 and SubHeader for index 2 or more; level 0 gives SubHeader for index 1 and
	        // Normal for index 2 or more; any other combination gives Header.
	        if (level >= 2)
	        {
	            return HeadingLevels.Header;
	        }
	        if (level == 1 && index == 1)
	        {
	            return HeadingLevels.Header;
	        }
	        if (level == 1 && index >= 2)
	        {
	            return HeadingLevels.SubHeader;
	        }
	        if (level == 0 && index >= 2)
	        {
	            return HeadingLevels.Normal;
	        }
	        if (level == 0 && index == 1)
	        {
	            return HeadingLevels.SubHeader;
	        }
	        return HeadingLevels.Header;
	    }

        /// <summary>
        /// This function will iterate through steps and recursively children under all the steps and generates Wizard configuration
        /// </summary>
        /// <param name="wizardConfiguration"></param> 
        /// <param name="steps"></param>
		private void PopulateWizardSteps(WizardConfiguration wizardConfiguration, IEnumerable<IWizardStep> steps)
		{
			// Pre-order walk: a parent's page is added before the pages of its descendants, so
			// page order follows the tree.
			foreach (var step in steps)
			{
				if (step != null)
				{
					// A step that is not expandable adds no page, but the children check below
					// still runs for it.
					if (IsExpandable(step.GetType()))
					{
						PopulateWizardStep(wizardConfiguration, step);
					}

					// Children is enumerated with Count(), and the recursion shares the same
					// configuration and position counter.
					if (step.Children != null && step.Children.Count() > 0)
					{
						PopulateWizardSteps(wizardConfiguration, step.Children);
					}
				}
			}
		}

		#endregion
	}
}
