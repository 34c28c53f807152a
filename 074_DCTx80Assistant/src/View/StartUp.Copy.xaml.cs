/*
 * Fills the StartUp view's group box headers, channel header rows and button captions with
 * localized text looked up by fixed keys.
 */
using System.Runtime.CompilerServices;
using Core.Lib.Utils;

namespace DCTx80_Assistant.View;

public partial class StartUp : BaseView
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public sealed override void UpdateLanguage()
	{
		// Each call reads the current translation, so calling this method again after a language
		// switch refreshes every caption it sets.
		LegControlGroupBox.Header = FactoryInstanceContainer.Localization.GetTranslation("SupplyLoadControl");
		ActualValuesGroupBox.Header = FactoryInstanceContainer.Localization.GetTranslation("ActualMeasuringValues");
		Leg1HeaderRow.Text = FactoryInstanceContainer.Localization.GetTranslation("Channel1");
		Leg2HeaderRow.Text = FactoryInstanceContainer.Localization.GetTranslation("Channel2");
		Leg3HeaderRow.Text = FactoryInstanceContainer.Localization.GetTranslation("Channel3");
		ApplyButton.Content = FactoryInstanceContainer.Localization.GetTranslation("Apply");
		BackButton.Content = FactoryInstanceContainer.Localization.GetTranslation("Back");
		CloseButton.Content = FactoryInstanceContainer.Localization.GetTranslation("Close");
	}
}
