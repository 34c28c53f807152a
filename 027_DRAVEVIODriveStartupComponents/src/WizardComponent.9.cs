using System;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components
{
	public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
	{
	}
}
