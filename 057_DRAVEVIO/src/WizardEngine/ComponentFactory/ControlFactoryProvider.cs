/*
 * Keeps a registry of control factories and answers lookups by type. RegisterControlFactory keeps
 * only components that implement IControlFactory, with at most one per concrete class.
 * GetControlFactory returns the first registered factory whose IsSupported accepts the type, and
 * Invalidate empties the registry so factories must be registered again.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ComponentFactory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.WizardEngine.ComponentFactory
{
    public class ControlFactoryProvider : IControlFactoryProvider
    {
        private readonly List<IControlFactory> controlFactories;
        private readonly IDSLoggerManager _loggerManager;

        public ControlFactoryProvider(IDSLoggerManager loggerManager)
        {
            controlFactories = new List<IControlFactory>();
            _loggerManager = loggerManager;
        }

        public IControlFactory GetControlFactory(Type type)
        {
            // Registration order decides ties: if two factories support the same type, the one
            // registered earlier wins, and the result is null when none does.
            return controlFactories.FirstOrDefault(f => f.IsSupported(type));
        }

        public void Invalidate()
        {
            controlFactories.Clear();
        }

        private static readonly object padlock = new object();

        /// <summary>
        /// Register control factory object
        /// </summary>
        /// <param name="component">Object to add as control factory. If this does not implement <see cref="IControlFactory"/>, nothing is registered</param>
        public void RegisterControlFactory(IWizardComponent component)
        {
            IControlFactory factory = component as IControlFactory;
            if (factory == null)
            {
                return;
            }

            // Duplicates are judged by exact runtime class, so a second instance of the same
            // factory class is dropped, while a subclass counts as distinct.
            bool exists = controlFactories.Any(f => f.GetType() == component.GetType());
            if (exists)
            {
                return;
            }

            _loggerManager.DebugLog("Control factory already registered {0}", component.GetType().Name);
            controlFactories.Add(factory);
        }
    }
}
