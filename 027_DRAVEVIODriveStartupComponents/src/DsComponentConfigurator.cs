using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Extendable class containing basic configuration of a DS wizard component
    /// Intended to be the ancestor to various configurators
    /// </summary>
    /// <typeparam name="T">the type of the configured component</typeparam>
    public partial class DsComponentConfigurator<T> : XmlWizardComponentConfigurator<T>
        where T : WizardComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DsComponentConfigurator{T}"/> class.
        /// </summary>
        public DsComponentConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {                    
        }

        /// <summary>
        /// Settable so it can be supplied after construction rather than through the constructor.
        /// </summary>
        public virtual IParametersProvider ParametersProvider { get; set; }

        /// <summary>
        /// No-op hook; derived configurators override it to take settings from a drive parameter
        /// definition.
        /// </summary>
        protected virtual void ConfigureFromParameterDefinition(T component, IParameter parameter)
        {
        }
        
        /// <summary>
        /// Replaces the Wizard Engine 1.0 profile message key property, if present, with a Wizard Engine 2.0 profile message key property
        /// </summary>
        /// <param name="component">the component being configured</param>
        private void ReplaceMessageKeyIfPresent(T component)
        {
            // React only when the V1 property is present
            if (!component.Configuration.Contains(ComponentProperties.PROFILE_MESSAGE_KEY))
                return;

            // When the V2 property is present, remove 
            if (component.Configuration.Contains(ComponentProperties.PROFILE_CONDITIONAL_MESSAGE_KEYS))
                component.Configuration.Remove(component.Configuration[ComponentProperties.PROFILE_CONDITIONAL_MESSAGE_KEYS]);

            // When the V1 is present, remove 
            if (component.Configuration.Contains(ComponentProperties.PROFILE_MESSAGE_KEY))
                component.Configuration.Remove(component.Configuration[ComponentProperties.PROFILE_MESSAGE_KEY]);

            // Migrate the V1 message to V2 message
            MigrateMessageV1ToV2(component);
        }

        /// <summary>
        /// The V2 property takes the V1 one's place, with no conditional keys yet.
        /// </summary>
        private void MigrateMessageV1ToV2(T component)
        {
            component.Configuration.Set(ComponentProperties.PROFILE_CONDITIONAL_MESSAGE_KEYS, string.Empty);
        }
    }
}
