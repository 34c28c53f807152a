/*
 * Builds the StartUp view and sets its visible labels from the localization service, using fully
 * qualified access to FactoryInstanceContainer.
 */
using System.Runtime.CompilerServices;

namespace DCTx80_Assistant.View;

public partial class StartUp : BaseView
{
	/// <summary>
	/// InitializeComponent creates the named elements from XAML. UpdateLanguage needs them to exist
	/// before it runs.
	/// </summary>
	public StartUp()
	{
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public sealed override void UpdateLanguage()
	{
		// Labels keep whatever text they had until this override is called. It sets the two group
		// box headers, the three channel headers and the three buttons.
		LegControlGroupBox.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("SupplyLoadControl");
		ActualValuesGroupBox.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("ActualMeasuringValues");
		Leg1HeaderRow.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Channel1");
		Leg2HeaderRow.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Channel2");
		Leg3HeaderRow.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Channel3");
		ApplyButton.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Apply");
		BackButton.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Back");
		CloseButton.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Close");
	}
}
