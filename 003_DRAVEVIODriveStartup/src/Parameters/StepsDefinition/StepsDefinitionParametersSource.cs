/*
 * Loads one or more XML step-definition files, collects their parameter nodes while the base
 * traverser walks them, and writes the files back. Load splits a semicolon-separated url, loads
 * each path through loadingStrategy and keeps the document in m_xmlFiles keyed by path.
 * OnBeginVisitStep records StepId, which OnBeginVisitComponent then attaches to the parameter
 * items it groups by address in m_parameterItems. Lookups flatten those groups, while
 * CommitChanges and MakeRelese stamp each root element and save every file through savingStrategy.
 * Dispose nulls this shared state.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.WizardEngine;
using DRAVEVIO.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DRAVEVIO.DriveStartup.Parameters.StepsDefinition
{
	[ParameterSourceItemType(typeof(StepsDefinitionParameterSourceItem))]
	[UrlSelector(typeof(StepsDefinitionFileUrlSelector), "DriveStartup Steps Definition")]
	public partial class StepsDefinitionParametersSource : XmlStepsTraverser, IParameterSource, IParameterLoader
	{
		public bool IsMultilanguageSource { get; protected set; } = false;
		public IList<IDriveLanguageSourceItem> SupportedDriveLanguagesList { get; protected set; }

		protected bool IsDisposed { get; private set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public override void OnBeginVisitComponent(XmlTraverseInfo traverseInfo)
		{
			// A component node that is itself a parameter is filed under the StepId from the
			// latest OnBeginVisitStep.
			if (XmlParameterReader.IsParameterNode(traverseInfo.CurrentNode))
			{
				AddParemeterItem(new StepsDefinitionParameterSourceItem(StepId,
					traverseInfo.ComponentType,
					traverseInfo.CurrentNode,
					NamespaceMgr));
			}

			// Child step elements that are parameter nodes get a fixed component type string
			// instead of the traverse info's type.
			var stepNodes = traverseInfo.CurrentNode.SelectNodes("step", NamespaceMgr);
			foreach (XmlNode node in stepNodes)
			{
				if (XmlParameterReader.IsParameterNode(node))
				{
					AddParemeterItem(new StepsDefinitionParameterSourceItem(StepId,
					"ParameterIdIsMissingBeforeStep",
					node,
					NamespaceMgr));
				}
			}
		}

		public override void OnBeginVisitStep(XmlTraverseInfo traverseInfo)
		{
			// Each step element needs an id attribute, otherwise the indexer returns null and
			// reading Value throws.
			StepId = traverseInfo.CurrentNode.Attributes["id"].Value;
		}

		public override void OnEndVisitComponent(XmlTraverseInfo traverseInfo)
		{
		}

		public override void OnEndVisitStep(XmlTraverseInfo traverseInfo)
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
			{
				return;
			}
			// Dropping these references lets the documents and items be collected, and a second
			// call returns at the guard above.
			if (disposing)
			{
				m_xmlFiles = null;
				loadingStrategy = null;
				m_parameterItems = null;
				savingStrategy = null;
				StepId = null;
				IsDisposed = true;
			}
		}

		private void AddParemeterItem(StepsDefinitionParameterSourceItem parameter)
		{
			List<StepsDefinitionParameterSourceItem> paramList;

			// Items sharing an address go into one list, so two nodes with address "A" give one
			// key holding two items.
			if (!m_parameterItems.TryGetValue(parameter.Address, out paramList))
			{
				paramList = new List<StepsDefinitionParameterSourceItem>();
				m_parameterItems[parameter.Address] = paramList;
			}
			paramList.Add(parameter);
		}

		public ParameterSourceCapabilities Capabilities { get; private set; }

		/// <summary>
		/// Adding and removing single items is not supported and throws.
		/// </summary>
		public void Add(IParameterSourceItem paremeter)
		{
			throw new NotImplementedException();
		}

		public void CommitChanges()
		{
			foreach (var fileRec in m_xmlFiles)
			{
				{
					var node = fileRec.Value.DocumentElement;
					// The root is stamped before saving, and a failed save is logged in full and
					// rethrown, so earlier files stay saved and later ones are skipped.
					XmlParameterWriter.SetAttribute(node, "ChangeState", "MakeRelese");
				}

				try
				{
					savingStrategy.Save(fileRec.Value, fileRec.Key);
				}
				catch(Exception ex)
				{
					m_loggerManager.LogError(ex.ToString());
					throw;
				}
			}
		}

		public IParameterSourceItem GetParameterItem(string address, DriveLanguageEnum driveLanguage)
		{
			// The language is not used by GetParameterItems, so this returns the first match
			// across all groups, or null when none matches.
			return GetParameterItems(driveLanguage).Where(q => string.Equals(q.Address, address)).FirstOrDefault();
		}

		public IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string address)
		{
			// Each language yields the same full set, so with three supported languages every
			// matching item appears three times.
			return SupportedDriveLanguagesList.SelectMany(q => GetParameterItems(q.DriveLanguageEnum)).Where(q => string.Equals(q.Address, address));
		}

		public IEnumerable<IParameterSourceItem> GetParameterItems(DriveLanguageEnum driveLanguage)
		{
			return m_parameterItems.Values.SelectMany(paramList => paramList).Select(x => x);
		}

		public IEnumerable<IParameterSourceItem> GetParameterItemsForAllLanguages()
		{
			return SupportedDriveLanguagesList.SelectMany(a => GetParameterItems(a.DriveLanguageEnum));
		}

		public void Load(string url)
		{
			// "a.xml;b.xml" loads two files, and on a failure the files loaded before it remain in
			// m_xmlFiles.
			var files = url.Split(new char[] { ';' });

			for (int i = 0; i < files.Length; i++)
			{
				var file = files[i];
				try
				{
					XmlDocument doc = LoadFile(file, loadingStrategy);
					m_xmlFiles.Add(file, doc);
				}
				catch (Exception ex)
				{
					m_loggerManager.LogImportantInfo(ex.ToString());
					throw;
				}
			}
		}

		public void MakeRelese()
		{
			foreach (var fileRec in m_xmlFiles)
			{
				var xmlDoc = fileRec.Value;
				{
					var node = xmlDoc.DocumentElement;
					XmlParameterWriter.SetAttribute(node, "ChangeState", "MakeNormal");
				}

				// Every ReadOnly attribute anywhere in the document is removed before the file is
				// saved.
				var nodeList = xmlDoc.SelectNodes("//*[@ReadOnly]", NamespaceMgr);
				foreach (XmlNode node in nodeList)
				{
					node.Attributes.RemoveNamedItem("ReadOnly");
				}

				try
				{
					savingStrategy.Save(fileRec.Value, fileRec.Key);
				}
				catch (Exception ex)
				{
					m_loggerManager.LogError(ex.Message);
					throw;
				}
			}
		}

		public void Remove(IParameterSourceItem paremeter)
		{
			throw new NotImplementedException();
		}
	}
}
