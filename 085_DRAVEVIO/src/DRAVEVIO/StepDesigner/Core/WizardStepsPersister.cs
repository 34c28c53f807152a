/*
 * Turns a tree of wizard steps and their components into an XML step-definition document, and
 * reads and writes such documents as text files. Persist and PersistToString both build a root
 * element carrying version and status with an empty Steps child. They then fill it recursively
 * through createStepDefinition, where each step or component element comes from a configurator
 * resolved by runtime type. Each element is then given child components, actions, conditions and
 * translations. Only Persist validates the text against the schema and writes it to disk. Load and
 * every file write share one static lock, so within the process reads and writes through this
 * class never overlap.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api;
using Autofac;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.StepDesigner.Core
{
	/// <Summary>
	/// This class is responsible for persisting the step definition as xml
	/// </Summary>
	public class WizardStepsPersister : IWziardStepsPersister
	{
		/// <summary>
		/// Static, so the lock is shared by every instance and not just this one.
		/// </summary>
		private static readonly object readWriteLock = new object();
		/// <summary>
		/// Used to resolve the configurator provider and the translation configurator again on
		/// every serialization call.
		/// </summary>
		private readonly IComponentContext context;
		private readonly INavigationService navigationService;
		private readonly IStepDefinitionSchemaValidator stepDefinitionSchemaValidator;
		private readonly ITypeDescriptionProvider typeDescriptionProvider;

		public WizardStepsPersister(
			IComponentContext context,
			INavigationService navigationService,
			ITypeDescriptionProvider typeDescriptionProvider,
			IStepDefinitionSchemaValidator stepDefinitionSchemaValidator)
		{
			this.context = context;
			this.navigationService = navigationService;
			this.typeDescriptionProvider = typeDescriptionProvider;
			this.stepDefinitionSchemaValidator = stepDefinitionSchemaValidator;
		}

		/// <Summary>
		/// Loads the step definition from xml
		/// </Summary>
		public string Load(string filename)
		{
			lock (readWriteLock)
			{
				// FileMode.Open throws if the file is missing, and the exception reaches the
				// caller.
				using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					using (StreamReader streamReader = new StreamReader(fileStream))
					{
						return streamReader.ReadToEnd();
					}
				}
			}
		}

		public void Persist(string filename, DefinitionConfig config)
		{
			// The saved tree is always navigationService.RootSteps; only PersistToString takes the
			// steps as an argument.
			XDocument document = CreateDocumentOfStepDefinition(config);
			// At this point the root has exactly one child, the Steps element, so First() finds
			// it.
			createStepDefinition(navigationService.RootSteps, document.Root.Elements().First(), document);

			#region Schema Validation
			// Validation runs on the finished text before SaveDocument, so a validator that throws
			// leaves the file on disk untouched.
			stepDefinitionSchemaValidator.ValidateContentAgainstSchemaString(document.ToString());
			#endregion
			SaveDocument(document, filename);
		}

		public void Persist(string filename, string content)
		{
			// Raw content is written as given, with no schema validation.
			SaveDocument(filename, content);
		}

		public string PersistToString(ICollection<IWizardStep> wizardSteps, DefinitionConfig definitionConfig)
		{
			// Builds the same tree as Persist but neither validates nor writes a file.
			XDocument document = CreateDocumentOfStepDefinition(definitionConfig);
			createStepDefinition(wizardSteps, document.Root.Elements().First(), document);

			return document.ToString();
		}

		private static XDocument CreateDocumentOfStepDefinition(DefinitionConfig c)
		{
			XDocument stepDefinitionDocument = new XDocument();
			// The root is qualified by the wizard schema namespace and declares the
			// schema-instance prefix plus a schemaLocation; version and status are unqualified
			// attributes.
			XElement stepDefinitionElement = new XElement(System.Xml.Linq.XNamespace.Get(StringHelper.WizardSchemaNameSpace) + StringHelper.StepsDefinition, new XAttribute(System.Xml.Linq.XNamespace.Xmlns + StringHelper.SchemaInstance, System.Xml.Linq.XNamespace.Get(StringHelper.WizardSchemaInstanceNameSpace).NamespaceName), new XAttribute(System.Xml.Linq.XNamespace.Get(StringHelper.WizardSchemaInstanceNameSpace) + StringHelper.SchemaLocation, StringHelper.WizardSchemaName), new XAttribute(System.Xml.Linq.XNamespace.None + StringHelper.Version, c.Version), new XAttribute(System.Xml.Linq.XNamespace.None + StringHelper.Status, c.Status));
			// Every later element is named with doc.Root.Name.Namespace, so the whole tree stays
			// in this one namespace.
			stepDefinitionElement.Add(new XElement(stepDefinitionElement.Name.Namespace + "Steps"));
			stepDefinitionDocument.Add(stepDefinitionElement);
			return stepDefinitionDocument;
		}

		private static IEnumerable<XComment> GetComments(string c)
		{
			// Splitting on '\n' and trimming '\r' handles both line endings: "a\r\nb" yields
			// comments "a" and "b". Spaces are kept, and null or empty text yields no comments.
			char[] trimCharacters = new[] { '\n', '\r' };
			return string.IsNullOrEmpty(c) ? new XComment[0] : c.Split('\n').Select(item =>
				new XComment(item.Trim(trimCharacters)));
		}

		private static void addActions(IList<IAction> c, string e, XElement g, XDocument i)
		{
			if (c.Count == 0)
			{
				return;
			}

			var ns = i.Root.Name.Namespace;
			foreach (var action in c)
			{
				// Each action's comment lines are placed immediately before that action's element,
				// as siblings.
				foreach (var comment in GetComments(action.Comment))
				{
					g.Add(comment);
				}

				// The element is named after the event, such as OnClick, and its text is the
				// action's ToString() result.
				XElement childElement = new XElement(ns + e, action.ToString());
				g.Add(childElement);
			}
		}

		private static void serializeActions(IWizardComponent c, XElement e, XDocument g)
		{
			// With no actions of any kind, no Actions element is created at all.
			if (!c.OnClickActions.Any() && !c.OnValueChangeActions.Any() && !c.OnHideActions.Any()
				&& !c.OnDisplayActions.Any() && !c.OnApplyActions.Any() && !c.OnInitializeActions.Any())
			{
				return;
			}

			XElement actionsElement = new XElement(g.Root.Name.Namespace + "Actions");
			addActions(c.OnClickActions, "OnClick", actionsElement, g);
			addActions(c.OnValueChangeActions, "OnValueChange", actionsElement, g);
			addActions(c.OnHideActions, "OnHide", actionsElement, g);
			addActions(c.OnDisplayActions, "OnDisplay", actionsElement, g);
			addActions(c.OnApplyActions, "OnApply", actionsElement, g);
			addActions(c.OnInitializeActions, "OnInitialize", actionsElement, g);
			// AddFirst puts Actions before content the configurator already wrote, and before any
			// child components.
			e.AddFirst(actionsElement);
		}

		private void SaveDocument(System.Xml.Linq.XDocument document, string filename)
		{
			// XDocument.ToString() writes indented XML without an XML declaration.
			string documentText = document.ToString();
			SaveDocument(filename, documentText);
		}

		private void SaveDocument(string filename, string content)
		{
			lock (readWriteLock)
			{
				// FileMode.Create truncates an existing file or creates a new one.
				using (FileStream fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write))
				{
					using (StreamWriter streamWriter = new StreamWriter(fileStream))
					{
						streamWriter.Write(content);
					}
				}
			}
		}

		private void addComments(IWizardComponent component, XElement element)
		{
			// Comments go into the parent element, so they come just before the component's own
			// element.
			if (!string.IsNullOrEmpty(component.Comment))
			{
				var comments = GetComments(component.Comment);
				foreach (var comment in comments)
				{
					element.Add(comment);
				}
			}
		}

		/// <summary>
		/// When defaultView is true, children are wrapped in a ChildComponents element that goes
		/// first. When it is false, as every caller passes (the steps reader takes a step's and a
		/// component's children straight inside it), children are appended straight into
		/// currentElement after its existing content.
		/// </summary>
		private void serializeChildrenComponent(IEnumerable<IWizardComponent> childelements, XElement currentElement, XDocument doc, bool defaultView)
		{
			if (childelements.Any())
			{
				XNamespace ns = doc.Root.Name.Namespace;
				XElement parentElement = null;
				if (defaultView)
				{
					parentElement = new XElement(ns + "ChildComponents");
				}
				else
				{
					parentElement = currentElement;
				}

				foreach (IWizardComponent component in childelements)
				{
					// The configurator is looked up by runtime type and cast to
					// IComponentSerializer; a configurator without that interface throws
					// InvalidCastException.
					XElement childEle = ((IComponentSerializer)context.Resolve<IWizardComponentConfiguratorProvider>().GetConfigurator(component.GetType()))
						.Serialize(component, null, doc, typeDescriptionProvider);
					// A null result drops the component, together with its comments and its whole
					// subtree.
					if (childEle != null)
					{
						// Recursion gives each child its own children, actions, conditions and
						// translations before it is attached.
						serializeComponent(component, doc, childEle, false);
						addComments(component, parentElement);
						parentElement.Add(childEle);
					}
				}
				if (defaultView)
				{
					currentElement.AddFirst(parentElement);
				}
			}
		}

		private void addConditions(IList<ICondition> c, string e, XElement g, XDocument i)
		{
			if (c.Count == 0)
			{
				return;
			}

			var ns = i.Root.Name.Namespace;
			// Used for every condition whose type has no SerializerAttribute.
			var pythonSerializer = new DRAVEVIO.DriveStartup.Conditions.PythonCodeConditionSerializer();

			foreach (var condition in c)
			{
				foreach (var comment in GetComments(condition.Comment))
				{
					g.Add(comment);
				}

				// The attribute names a serializer type that is created through its parameterless
				// constructor, once for each condition.
				var domainAttribute = condition.GetType().GetCustomAttribute<SerializerAttribute>();
				if (domainAttribute != null)
				{
					IConditionSerializer serializer = (IConditionSerializer)Activator.CreateInstance(domainAttribute.Type);
					// The serializer's output is wrapped in an element named after the role, such
					// as ToDisplay.
					g.Add(new XElement(ns + e, serializer.Serialize(condition, ns)));
				}
				else
				{
					object serializedCondition = pythonSerializer.Serialize(condition, ns);
					g.Add(new XElement(ns + e, serializedCondition));
				}
			}
		}

		private void serializeConfigs(IWizardComponent c, XElement e, XDocument g)
		{
			// OnNavigatingConditions count only for steps. Other components need display or enable
			// conditions to get a Conditions element.
			if (!c.DisplayConditions.Any() && !c.EnableConditions.Any()
				&& !(c is IWizardStep && (c as IWizardStep).OnNavigatingConditions.Any()))
			{
				return;
			}

			XElement childElement = new XElement(g.Root.Name.Namespace + "Conditions");
			addConditions(c.DisplayConditions, "ToDisplay", childElement, g);
			addConditions(c.EnableConditions, "ToEnable", childElement, g);

			// Only steps carry OnNavigating conditions, and they are written after ToDisplay and
			// ToEnable.
			if (c is IWizardStep)
			{
				addConditions((c as IWizardStep).OnNavigatingConditions, "OnNavigating", childElement, g);
			}

			e.AddFirst(childElement);
		}

		private void addTranslations(IList<ITranslationEntry> c, string e, XElement g, XDocument doc)
		{
			// Entries whose LanguageEnum is 1 are left out. The query is lazy, so Count()
			// enumerates it once and the loop enumerates it again.
			IEnumerable<ITranslationEntry> translations = c.Where(translation => translation.LanguageEnum != 1);
			if (translations.Count() == 0)
				return;

			XNamespace ns = doc.Root.Name.Namespace;

			foreach (var translation in translations)
			{
				// A translation serializer is resolved for each entry, and entries it returns as
				// null are skipped.
				XElement translationsElement = ((ITranslationEntrySerializer)context.Resolve<ITranslationEntryConfigurator>()).Serialize(translation, null, doc, typeDescriptionProvider);
				if (translationsElement != null)
				{
					g.Add(translationsElement);
				}
			}
		}

		private void addConfigpkgTranslations(IWizardComponent c, XDocument doc, XElement childElement)
		{
			// The component's Config must implement IComponentConfig, or this cast throws.
			var configpkgTranslations = ((IComponentConfig)c.Config).ConfigpkgTranslations;
			if (configpkgTranslations.Count == 0)
				return;

			XElement translationsElement = new XElement(doc.Root.Name.Namespace + "Translations");
			addTranslations(configpkgTranslations, "TranslationEntry", translationsElement, doc);

			// If filtering or null results leave nothing, no empty Translations element is added.
			if (translationsElement.HasElements)
			{
				childElement.AddFirst(translationsElement);
			}
		}

		/// <summary>
		/// The three AddFirst calls below run in reverse of the final order, so a component element
		/// starts with Translations, then Conditions, then Actions, followed by its own content and
		/// its child components. Reordering these calls reorders the output.
		/// </summary>
		private void serializeComponent(IWizardComponent c, XDocument doc, XElement element, bool defaultView)
		{
			// With defaultView false, children are appended after the configurator's content, and
			// the AddFirst calls below then go in front of them.
			serializeChildrenComponent(c.ChildComponents, element, doc, defaultView);

			serializeActions(c, element, doc);

			serializeConfigs(c, element, doc);

			addConfigpkgTranslations(c, doc, element);
		}

		private void createStepDefinition(IEnumerable<IWizardStep> wizardSteps, XElement stepsDefinitionElement, XDocument stepDefinitionDocument)
		{
			foreach (var wizardStep in wizardSteps)
			{
				// Each step is serialized by the configurator for its own runtime type, in the
				// same way as child components.
				XElement childElement = ((IComponentSerializer)context.Resolve<IWizardComponentConfiguratorProvider>().GetConfigurator(wizardStep.GetType()))
						.Serialize(wizardStep, null, stepDefinitionDocument, typeDescriptionProvider);
				// A step inside a step is a Step element; the top-level ones are Components of Steps.
				if (stepsDefinitionElement.Name.LocalName != "Steps")
					childElement.Name = stepsDefinitionElement.Name.Namespace + "Step";
				// For example, a root step A with substep B: A's element gets its components,
				// actions, conditions and translations here, and B becomes a Step element appended
				// inside A after them.
				serializeComponent(wizardStep, stepDefinitionDocument, childElement, false);
				// The step's comment lines go into the enclosing element just before the step
				// element.
				addComments(wizardStep, stepsDefinitionElement);
				stepsDefinitionElement.Add(childElement);
				// Recursion with childElement as the parent, whose name is not Steps, so substeps
				// at every depth are renamed to Step.
				createStepDefinition(wizardStep.SubSteps, childElement, stepDefinitionDocument);
			}
		}
	}
}
