/*
 * Checks the date pickers reachable from the given wizard steps and rejects them if any has a
 * non-empty default value that fails its configured date format or the picker's own date check.
 * Components are collected from each root step, filtered to failing pickers, and any failures
 * produce one warning through the UI service and a false result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAVEVIO.DriveStartup.Components.Components;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Utils;
using System;

namespace DRAVEVIO.DriveStartup.Components.Validation
{
	public class DatePickerValueVerifier : IComponentVerifier
	{
		private readonly ServiceFactory<IUIService> _uiService;

		public DatePickerValueVerifier(ServiceFactory<IUIService> uiService)
		{
			_uiService = uiService;
		}

		public virtual bool Verify(ICollection<IWizardStep> rootSteps)
		{
			// Pickers with a null or empty default are dropped first, so a picker without a
			// default never fails.
			List<DsDatePicker> wrongDatePickers = GetAllComponents(rootSteps).OfType<DsDatePicker>()
				.Where(x => !string.IsNullOrEmpty(x.DefaultValue))
				.Where(x => !IsDefaultValueValid(x))
				.ToList();

			if (!wrongDatePickers.Any())
			{
				return true;
			}

			string message = GetErrorMessage(wrongDatePickers);

			// The UI service factory is only invoked here, when at least one picker has failed.
			_uiService().ShowWarning(message, Translator.Translate(TranslationKey.TranslationId_DriveStartup));

			return false;
		}

		private string GetErrorMessage(ICollection<DsDatePicker> wrongDatePickers)
		{
			var sb = new StringBuilder();
			sb.AppendLine(Translator.Translate(TranslationKey.TranslationId_WrongDateInDatePickerComponents));
			sb.AppendLine(Translator.Translate(TranslationKey.TranslationId_Wizard));

			// Grouping by the parent step's display name gives one line per step, so two bad
			// pickers on one step produce a single line.
			foreach (var dsDatePicker in wrongDatePickers.GroupBy(x => x.ParentStep.TranslatedDisplayName))
			{
                var errorText = string.Format(TranslationKey.TranslationId_DatePickerInTheDisplayName, dsDatePicker.Key);
				sb.AppendLine(errorText);
			}

            sb.Append(Translator.Translate(TranslationKey.TranslationId_PleaseFixComptonentsInDesigner));

			return sb.ToString();
		}

		private bool IsDefaultValueValid(DsDatePicker x)
		{
		    DateTime date;
		    // The exact parse must succeed before IsDatePickerValidDate runs on the parsed date.
		    return global::Core.Lib.Utils.StringUtils.TryParseDateExact(x.DefaultValue, x.Config.DateFormat, out date) && x.IsDatePickerValidDate(date);
		}

		private ICollection<IWizardComponent> GetAllComponents(IEnumerable<IWizardStep> rootSteps)
		{
			List<IWizardComponent> components = new List<IWizardComponent>();

			foreach (IWizardStep step in rootSteps)
			{
				ICollection<IWizardComponent> stepComponents = step.GetAllComponents(true);
				components.AddRange(stepComponents);
			}

			return components;
		}
    }
}
