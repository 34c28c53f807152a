/*
 * Builds the parameter items a wizard step shows from its visible, data-bound components. Each
 * component's binding is passed through its configuration mapping, parsed into a parameter address
 * and looked up in a parameters provider. Components whose address cannot be mapped or parsed, or
 * whose channel is not found, yield no item. A parameter the provider returns as null still yields
 * an item, built from the address and display name.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.Linq;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.Services
{
    public class DriveStartupStepHelper
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ParameterAddress GetDataBindingAddress(IWizardComponent component)
		{
			string rawParameterAddress=(component.DataBinding);
            // The raw binding is rewritten by the component's configuration mapping; an empty or
            // whitespace result means no address.
            string mappedAddress = ConfigurationHelper.GetMapping(component.Configuration).Change(rawParameterAddress);
            if (string.IsNullOrWhiteSpace(mappedAddress))
                return null;
            
			// Unparseable mapped addresses give null rather than an exception, so callers can skip
			// the component.
			if(ParameterAddress.TryParse(mappedAddress, out ParameterAddress addr))
				return addr;
			return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<StepParameterItem> GetStepParameters(IWizardStep step, DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParametersProvider parametersProvider)
        {
            List<StepParameterItem> result = new List<StepParameterItem>();
            // Components are filtered by non-null binding and visibility, then deduplicated by
            // binding.
            foreach (IWizardComponent cmp in step.ConfigurableComponents.Where(c=>c.DataBinding!=null).ToList().Where(cmp=>cmp.Visible).ToList().Distinct(c=>c.DataBinding).ToList())
            {
                // Validity is checked on the raw, unmapped binding; the mapped form is parsed
                // separately later.
                if (!ParameterAddress.IsValid(cmp.DataBinding))
                    continue;
                var item=GetStepParameterItem(step, parametersProvider, cmp);
                if (item != null)
                    result.Add(item);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StepParameterItem GetStepParameterItem(IWizardStep step, DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParametersProvider parametersProvider, IWizardComponent component)
        {
            // Read mode is passed to the item as its flag.
            bool v = (component.Mode == ControlMode.Read);
            ParameterAddress address = GetDataBindingAddress(component);
            if (address == null)
                return null;
            DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParameter parameter2 = null;
            try
            {
                parameter2=(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParameter)parametersProvider.GetParameter(address);
            }catch(ChannelNotFoundException)
            {
                return null;
            }
            StepParameterItem stepParameterItem = null;
            if (parameter2 != null)
                stepParameterItem = new StepParameterItem(parameter2, v);
            else
                stepParameterItem = new StepParameterItem(address, component.DisplayName, v);
            // The item keeps the unmapped binding alongside the mapped lookup address.
            stepParameterItem.RawAddress = ParameterAddress.Parse(component.DataBinding);
            return stepParameterItem;
        }
	}
}
