using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Autofac;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
	public class WizardStepsLoader : XmlStepsTraverser, IWizardStepsLoader
	{
		public event EventHandler<XmlTraverseEventArgs> BeginVisitComponent;

		public event EventHandler<XmlTraverseEventArgs> BeginVisitStep;

		public event EventHandler<XmlTraverseEventArgs> EndVisitComponent;

		public event EventHandler<XmlTraverseEventArgs> EndVisitStep;

		private readonly IComponentFactory _componentFactory;
		private readonly IWizardComponentConfiguratorProvider _configuratorProvider;
		private readonly ILifetimeScope _lifetimeScope;
		private readonly IXmlLoadingStrategy _xmlLoadingStrategy;
		private ICollection<IWizardStep> _steps;

		public WizardStepsLoader(IComponentFactory componentFactory, IWizardComponentConfiguratorProvider configuratorProvider, ILifetimeScope lifetimeScope, IXmlLoadingStrategy xmlLoadingStrategy, IDSLoggerManager loggerManager)
			: base(loggerManager)
		{
			_componentFactory = componentFactory;
			_configuratorProvider = configuratorProvider;
			_lifetimeScope = lifetimeScope;
			_xmlLoadingStrategy = xmlLoadingStrategy;
		}

		/// <summary>
		/// These counters are not reset between loads, so they add up across calls.
		/// </summary>
		public int ComponentsVisited = 0;
		public int StepsVisited = 0;

		public void Connect()
		{
			ConnectSteps(this._steps);
		}

		public void ConnectSteps(IEnumerable<IWizardStep> steps)
		{
			// Sub-steps are connected before their parent, depth first, so a parent connects after
			// all of its children.
			foreach (IWizardStep step in steps)
			{
				ConnectSteps(step.SubSteps);
				step.Connect(_lifetimeScope);
			}
		}

		public void Invalidate()
		{
			_componentFactory.Invalidate();
		}

		public IEnumerable<IWizardStep> LoadSteps(string configFile)
		{
			// Each load starts a fresh list, so steps from an earlier load are dropped and Connect
			// works on the latest load only.
			_steps = new List<IWizardStep>();

			LoadFile(configFile, _xmlLoadingStrategy);
            // Dependencies between steps are resolved only after the whole tree is built, and only
            // when a resolver is registered; otherwise the steps are returned as loaded.
            if (_lifetimeScope.TryResolve(out IStepsDependencyResolver dependencyResolver))
			{
				dependencyResolver.Resolve();
			}

			return _steps;
		}

		// Function that loads all the steps from a given xml configure string
		// It will read all the steps from the given string and return a collection of the loaded steps
		// @param content string that contains the whole config which could be loaded from file as well.
		// @return a collection of the loaded steps including subSteps
		public ICollection<IWizardStep> LoadStepsFromContent(string content)
		{
			_steps = new List<IWizardStep>();

			LoadFromContent(content, _xmlLoadingStrategy);
			if (_lifetimeScope.TryResolve(out IStepsDependencyResolver dependencyResolver))
			{
				dependencyResolver.Resolve();
			}

			return _steps;
		}

		public override void OnBeginVisitComponent(XmlTraverseInfo traverseInfo)
		{
			IWizardComponent component;

			ComponentsVisited++;

			// A component is always nested inside a step or component, so Tag must hold the
			// parent; a null or foreign Tag throws here.
			ICollection<IWizardComponent> parentComponents = ((IWizardComponent)(traverseInfo.Tag)).ChildComponents;

			component = (IWizardComponent)_componentFactory.CreateComponent(traverseInfo.ComponentType);

			this.ConfigureComponent(component, traverseInfo.CurrentNode);

			parentComponents.Add(component);

			// The new component becomes the parent for nested nodes until its end visit.
			traverseInfo.Tag = component;

			if (this.BeginVisitComponent != null)
			{
				this.BeginVisitComponent(this, new XmlTraverseEventArgs(traverseInfo));
			}
		}

		public override void OnBeginVisitStep(XmlTraverseInfo traverseInfo)
		{
			ICollection<IWizardStep> parentCollection;

			// A null Tag means a top-level step, which goes into the root list; otherwise the step
			// is added to the enclosing step's SubSteps.
			if (traverseInfo.Tag == null)
			{
				parentCollection = _steps;
			}
			else
			{
				parentCollection = ((IWizardStep)(traverseInfo.Tag)).SubSteps;
			}

			IWizardStep step = (IWizardStep)_componentFactory.CreateComponent(traverseInfo.ComponentType);

			parentCollection.Add(step);

			traverseInfo.Tag = step;

			if (this.BeginVisitStep != null)
			{
				this.BeginVisitStep(this, new XmlTraverseEventArgs(traverseInfo));
			}
		}

		public override void OnEndVisitComponent(XmlTraverseInfo traverseInfo)
		{
			if (this.EndVisitComponent != null)
			{
				this.EndVisitComponent(this, new XmlTraverseEventArgs(traverseInfo));
			}
			base.OnEndVisitComponent(traverseInfo);
		}

		public override void OnEndVisitStep(XmlTraverseInfo traverseInfo)
		{
			// Tag still holds the step created in OnBeginVisitStep, since child visits are
			// expected to restore it through the base end handlers.
			IWizardStep step = (IWizardStep)traverseInfo.Tag;

			// Steps are configured at the end of their visit, after all sub-steps and components
			// are built, unlike components, which are configured as soon as they are created.
			this.ConfigureStep(step, traverseInfo.CurrentNode);

			if (this.EndVisitStep != null)
			{
				this.EndVisitStep(this, new XmlTraverseEventArgs(traverseInfo));
			}

			base.OnEndVisitStep(traverseInfo);
		}

		// Function that sets the configuration on a component from an xml
		// @param component component needing to be configured
		// @param xComponent xml node containing the configuration
		protected void Configure(IWizardComponent component, XmlNode xComponent)
		{
			IWizardComponentConfigurator configurator = _configuratorProvider.GetConfigurator(component.GetType());
			// A type with no configurator is logged and left as created, and loading goes on.
			if(configurator != null)
			{
				configurator.Configure(component, xComponent, NamespaceMgr, _lifetimeScope.Resolve<IWizardContext>());
			}
			else
			{
				m_loggerManager.LogError(component.GetType()?.ToString() + " does not have a binder");
			}
		}
		// Function that sets the configuration on a component from an xml
		// @param component component needing to be configured
		// @param xComponent xml node containing the configuration
		protected virtual void ConfigureComponent(IWizardComponent component, XmlNode xComponent)
		{
			Configure(component, xComponent);
		}

		protected void ConfigureLazy(IWizardComponent component, XmlNode xComponent)
		{
		}

		// Function that sets the configuration on a component from an xml
		// @param component component needing to be configured
		// @param xComponent xml node containing the configuration
		virtual protected void ConfigureStep(IWizardComponent component, XmlNode xComponent)
		{
			Configure(component, xComponent);
		}
	}
}
