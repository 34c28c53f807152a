/*
 * Builds translation keys by joining identifiers with Connector, and splits such keys back into
 * step, component and property parts. GetTranslationId first prefixes the component's own
 * identifier. For a component that is not itself a step, it then prefixes the parent step's
 * identifier, giving keys of up to three parts. TryParseTranslationId accepts only two- or
 * three-part keys.
 */
using System;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Services.ConfigpkgLangauge
{
	public class TranslationIdProvider : ITranslationIdProvider
	{
		public const string Connector = "$#";

		public string FetchGlobalTranslationId(ITranslationEntry translation)
		{
			return GetTranslationId(translation.OwnerComponent, translation.TranslationId);
		}

		/// <summary>
		/// Produces exactly the same key as FetchGlobalTranslationId.
		/// </summary>
		public string FetchTranslationId(ITranslationEntry translation)
		{
			return GetTranslationId(translation.OwnerComponent, translation.TranslationId);
		}

		private string GetTranslationCustomIdentifier(IWizardComponent wizardComponent, string translationId)
		{
			var result = translationId;

			if (wizardComponent != null && !string.IsNullOrWhiteSpace(wizardComponent.Identyfier))
			{
				result = String.Format(
					"{0}{1}{2}",
					wizardComponent.Identyfier,
					Connector,
					result);
			}

			return result;
		}

		private string GetTranslationId(IWizardComponent wizardComponent, string translationId)
		{
			var result = translationId;

			result = GetTranslationCustomIdentifier(wizardComponent, result);

			// A step is not given a parent-step prefix, so its key is at most its own Identyfier,
			// Connector and translationId.
			if (wizardComponent == null || wizardComponent is IWizardStep)
			{
				return result;
			}

			// Example: translationId Text on component btn in step s1 becomes btn$#Text above,
			// then s1$#btn$#Text here.
			if (wizardComponent.ParentStep != null && !string.IsNullOrWhiteSpace(wizardComponent.ParentStep.Identyfier))
			{
				result = String.Format(
					"{0}{1}{2}",
					wizardComponent.ParentStep.Identyfier,
					Connector,
					result);
			}

			return result;
		}

		public bool TryParseTranslationId(string translationId, ref string step, ref string component, ref string property)
		{
			if (string.IsNullOrWhiteSpace(translationId))
			{
				return false;
			}

			var splittedProperty = translationId.Split(new[] { Connector }, StringSplitOptions.None);

			// Two parts are read as step and property. Any other count returns false and leaves
			// the ref arguments unchanged.
			if (splittedProperty.Length == 2)
			{
				step = splittedProperty[0];
				component = string.Empty;
				property = splittedProperty[1];
				return true;
			}

			if (splittedProperty.Length == 3)
			{
				step = splittedProperty[0];
				component = splittedProperty[1];
				property = splittedProperty[2];
				return true;
			}

			return false;
		}
	}
}
