/*
 * Recognizes whether a file is a Garrotro parameter table export, either by its extension or by
 * checking the XML layout of its contents. The base class is given a lower recognition priority
 * and the Garrotro format. Content checking loads the file, requires its top-level sections and
 * then probes the first sub-table. Before that probe, each sub-table is given a copy of its parent
 * table's friendly name. A matching file gets a parameter source built on demand by the injected
 * factory.
 */
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.ResourcesLib;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
	public class GarrotroParameterTableFileRecognizeStrategy : ExportFileRecognizeStrategy
	{
		private IGarrotroParameterTableDefinitionSourceFactory garrotroParameterTableDefinitionSourceFactory;

		public GarrotroParameterTableFileRecognizeStrategy(IGarrotroParameterTableDefinitionSourceFactory garrotroParameterTableDefinitionSourceFactory)
			: base(ExportFileFormatRecognizeStrategyPriorityEnum.Lower, ParametersExportFileFormatEnum.GarrotroParameterTable, null)
		{
			this.garrotroParameterTableDefinitionSourceFactory = garrotroParameterTableDefinitionSourceFactory;
		}

		/// <summary>
		/// Each read asks the factory for a new source, so callers should not expect the same
		/// instance twice.
		/// </summary>
		public override IParameterSource ParametersSource => GarrotroParameterTableDefinitionSourceFactory.Create();

		protected IGarrotroParameterTableDefinitionSourceFactory GarrotroParameterTableDefinitionSourceFactory
		{
			get
			{
				return garrotroParameterTableDefinitionSourceFactory;
			}
			set
			{
				garrotroParameterTableDefinitionSourceFactory = value;
			}
		}

		protected override bool RecognizeByFileContents(string filePath)
		{
			try
			{
				// If a required section is missing, Element returns null and the chained
				// Descendants call throws. The catch below turns that into false, so any malformed
				// or non-XML file simply fails recognition.
				XDocument xDocument = XDocument.Load(filePath);
				// Each flag is ANDed with the one before it, so the final result is nonzero only
				// when every check passes.
				int hasCategories = 1 & ((xDocument.Root.Element(Tags.CategoriesElement) != null) ? 1 : 0);
				IEnumerable<XElement> parameterTables = ReadParameterTables(xDocument.Root.Element(Tags.ParameterTableDefinitionsElement).Descendants(Tags.ParameterTableDefinitionTag));
				int hasParameterTables = hasCategories & ((parameterTables != null) ? 1 : 0);
				IEnumerable<XElement> parameterTags = xDocument.Root.Element(Tags.ParameterTagTable).Descendants(Tags.ParameterTag);
				int hasParameterTags = hasParameterTables & ((parameterTags != null) ? 1 : 0);
				IEnumerable<XElement> paramConfigurations = xDocument.Root.Element(Tags.ParameterConfigurationTable).Descendants(Tags.ParamConfigurationTag);
				int hasParamConfigurations = hasParameterTags & ((paramConfigurations != null) ? 1 : 0);
				IEnumerable<XElement> validations = xDocument.Root.Element(Tags.ValidationsTable).Descendants(Tags.ValidationTag);
				// The first sub-table is checked last. If there are none, FirstOrDefault gives
				// null and ReadFriendlyNamesOrders returns false.
				return (hasParamConfigurations & ((validations != null) ? 1 : 0) & (ReadFriendlyNamesOrders(parameterTables.FirstOrDefault()) ? 1 : 0)) != 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		protected override bool RecognizeByFileExtension(string fileExtension)
		{
			// The extension is trimmed and lowercased before comparing, so differences in spacing
			// or case still match. A null or blank extension returns false.
			if (!string.IsNullOrWhiteSpace(fileExtension) && string.Equals(fileExtension.Trim().ToLowerInvariant(), FileExtensions.Garrotro))
			{
				return true;
			}
			return false;
		}

		private static bool HasSubTables(XElement tableDefinition)
		{
			return tableDefinition != null
				&& tableDefinition.Element(Tags.FriendlyNameElement) != null
				&& tableDefinition.Element(Tags.SubTablesElement) != null
				&& tableDefinition.Element(Tags.SubTablesElement).Descendants(Tags.SubTableTag) != null;
		}

		private IEnumerable<XElement> ReadParameterTables(IEnumerable<XElement> tableDefinitions)
		{
			// This changes the loaded document: each sub-table of a named table gets a
			// ParentFriendlyName child. ReadFriendlyNamesOrders later reads that child from the
			// first sub-table.
			tableDefinitions.Where(HasSubTables).ForEach(delegate(XElement groupItem)
			{
				groupItem.Element(Tags.SubTablesElement).Descendants(Tags.SubTableTag).ForEach(delegate(XElement q)
				{
					q.Add(new XElement(Tags.ParentFriendlyNameElement, groupItem.Element(Tags.FriendlyNameElement).Value));
				});
			});
			// The returned sequence is lazy and is only walked when FirstOrDefault runs.
			return tableDefinitions.Where(HasSubTables).SelectMany((XElement groupItem) => groupItem.Element(Tags.SubTablesElement).Descendants(Tags.SubTableTag));
		}

		private bool ReadFriendlyNamesOrders(XElement firstElement)
		{
			string locationDisplayOrder = string.Empty;
			try
			{
				// The header value is read only so that a missing header throws and fails the
				// check.
				_ = firstElement.Element(Tags.ParameterTableHeaderElement).Value;
				locationDisplayOrder = ReadLocationDisplayOrder(firstElement);
				// The formatted text is thrown away. The call is there to confirm that the parent
				// name and friendly name exist and that the resource format accepts these
				// arguments.
				string.Format(Resources.Resources.FriendlyNamesOrder, firstElement.Element(Tags.ParentFriendlyNameElement).Value, firstElement.Element(Tags.FriendlyNameElement).Value, locationDisplayOrder);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		private string ReadLocationDisplayOrder(XElement groupItem)
		{
			string result = string.Empty;
			try
			{
				if (groupItem != null && groupItem.Element(Tags.GroupsElement) != null && groupItem.Element(Tags.GroupsElement).Element(Tags.GroupTag) != null)
				{
					using (IEnumerator<XElement> enumerator = groupItem.Element(Tags.GroupsElement).Descendants(Tags.GroupTag).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							XElement current = enumerator.Current;
							if (current.Attribute(Tags.RefIdAttribute) == null || !string.Equals(current.Attribute(Tags.RefIdAttribute).Value, Tags.LocationParameterGroupRefId))
							{
								continue;
							}
							// If several groups match the location ref id, the last one wins. If
							// none match, or an exception occurs, the method returns whatever
							// result it already holds, which starts as empty.
							result = string.Format(Resources.Resources.LocationDisplayOrder, current.Value);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}
	}
}
