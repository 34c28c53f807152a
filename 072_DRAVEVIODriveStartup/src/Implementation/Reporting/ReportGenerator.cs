/*
 * Builds a report for the current project by turning the wizard's tree of steps and components
 * into an XML document, serializing the project next to it and passing both to a formatter chosen
 * by output format, which writes the report file. CreateReport drives the sequence. It derives the
 * plot and data logger directories, loads a ReportDefinition from the template and copies the
 * template and transformation files into a temporary directory. It then builds the document XML,
 * saves the project, formats the output and copies attachments next to the report. While the XML
 * is built, the translated value of each reported component is written back into the project's
 * configuration items, and hyperlinks from tables are collected, so the saved project file and the
 * hyperlink list match the document. Failures are logged and shown, not rethrown, and the two
 * temporary files are removed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Reporting;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.DataLogger;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.DirectoryInfoBaseExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Reporting;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Utils;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
   /// <summary>
   /// Keeps per-report state in its fields, so two CreateReport calls on the same instance
   /// overwrite each other's state.
   /// </summary>
   public class ReportGenerator : IReportingService
   {
      #region Private fields

      private readonly IApplicationConfigurationProvider _applicationConfigurationProvider;
      private readonly IApplicationLanguageService _applicationLanguageService;
      private readonly ICfrTableToReportMapper _cfrTableToReportMapper;
      private readonly IConfigpkgLanguageService _configpkgLanguageService;
      private readonly IFileSystem _fSys;
      private readonly IFileUtils _fileUtils;
      private readonly IDSLoggerManager _loggerManager;
      private readonly IWizardMessageLogger _messageLogger;
      private readonly IProjectPathProvider _pathProvider;
      private readonly IProjectManagementService _projectManagement;
      /// <summary>
      /// Temporary working directory where templates are copied and the intermediate XML and
      /// project files are written; resolved once in the constructor.
      /// </summary>
      private readonly string _reportDirectory;
      /// <summary>
      /// Source directory of the default report templates; its content is copied into the temporary
      /// directory before every report.
      /// </summary>
      private readonly string _reportTemplatesLocation;
      /// <summary>
      /// Set by each CreateReport call and read while building component tags, to check that data
      /// logger files exist.
      /// </summary>
      private string _dataLoggersDirectory;
      /// <summary>
      /// Hyperlinks found in table cells during XML generation; cleared at the start of each report
      /// and handed to the formatter as a copy.
      /// </summary>
      private readonly HashSet<string> _hyperlinks;
      /// <summary>
      /// Set by each CreateReport call, like the data loggers directory, and used to skip plot
      /// components whose file is missing.
      /// </summary>
      private string _plotDirectory;
      /// <summary>
      /// Replaced by each CreateReport call; every private method that reads it works only after
      /// that assignment.
      /// </summary>
      private ReportDefinition Definition;
      private readonly ISchemaUtils _schemaUtils;
      /// <summary>
      /// Top-level wizard steps to report on; if this is not set before CreateReport, document
      /// creation throws and no report is produced.
      /// </summary>
      private IEnumerable<IWizardStep> _rootSteps;
      /// <summary>
      /// Optional; when null, errors during report creation are only logged.
      /// </summary>
      private IUIService _uiService;

      #endregion Private fields

      #region Public constructors

      /// <summary>
      /// Stores the services and resolves the template source and temporary directories once, so
      /// later changes to those paths are not picked up by this instance.
      /// </summary>
      public ReportGenerator(IWizardMessageLogger messageLogger, IProjectPathProvider pathProvider, IConfigpkgLanguageService configpkgLanguageService,
         IApplicationLanguageService applicationLanguageService,
         IProjectManagementService projectManagement, IFileSystem fileSystem, ICfrTableToReportMapper cfrTableToReportMapper, IFileUtils fileUtils,
         IApplicationConfigurationProvider applicationConfigurationProvider, IDSLoggerManager loggerManager, ISchemaUtils schemaUtils)
      {
         _messageLogger = messageLogger;
         _pathProvider = pathProvider;
         _configpkgLanguageService = configpkgLanguageService;
         _applicationLanguageService = applicationLanguageService;
         _projectManagement = projectManagement;
         _fSys = fileSystem;
         _cfrTableToReportMapper = cfrTableToReportMapper;
         _fileUtils = fileUtils;
         _applicationConfigurationProvider = applicationConfigurationProvider;
         _loggerManager = loggerManager;
         _reportTemplatesLocation = fileUtils.GetReportsPath();
         _reportDirectory = fileUtils.GetTempPath();
         _hyperlinks = new HashSet<string>();
         _schemaUtils = schemaUtils;
      }

      #endregion Public constructors

      #region Public properties

      public IEnumerable<IWizardStep> RootSteps
      {
         get { return _rootSteps; }
         set { _rootSteps = value; }
      }

      public IUIService UIService
      {
         get { return _uiService; }
         set { _uiService = value; }
      }

      #endregion Public properties

      #region Public methods

      /// <summary>
      /// Defaults to PDF output.
      /// </summary>
      public void CreateReport(ProjectInfo currentProject, string reportFileName, string templateFile)
      {
         CreateReport(currentProject, reportFileName, templateFile, ReportFormat.Pdf);
      }

      /// <summary>
      /// Runs the pipeline in a fixed order. Templates must be copied before the formatter looks
      /// for its transformation file. CreateDocumentXml must run before the project is serialized,
      /// because building the XML writes translated values into the project's configuration items.
      /// Any exception is logged and shown through UIService if one is set, and it is not rethrown
      /// to the caller.
      /// </summary>
      public void CreateReport(ProjectInfo currentProject, string reportFileName, string templateFile, ReportFormat format)
      {
         string projectLocation = currentProject.Location;
         string projectName = _fSys.Path.GetFileNameWithoutExtension(projectLocation);
         // The plot directory sits next to the project file and is named after the project plus a
         // fixed suffix; for a project at D:\work\Pump.ext the path starts with D:\work\Pump.
         _plotDirectory = _fSys.Path.Combine(_fSys.Path.GetDirectoryName(projectLocation), projectName + LookupString(1448));
         _dataLoggersDirectory = _fSys.Path.Combine(_fSys.Path.GetDirectoryName(projectLocation), projectName + LookupString(1462));
         // Both intermediate files have fixed names in the shared temporary directory, so each
         // report overwrites them and the finally block removes them.
         string projectFilePath = _fSys.Path.Combine(_reportDirectory, LookupString(1488));
         string xmlFileName = _fSys.Path.Combine(_reportDirectory, LookupString(1520));
         try
         {
            var project = (Project)_projectManagement.GetProject();

            // Without this, hyperlinks from a previous report would be passed to this one.
            _hyperlinks.Clear();

            _loggerManager.LogInformation(LookupString(1552) + projectLocation);
            _loggerManager.LogInformation(LookupString(1622), new object[] { templateFile });
            // The definition is bound to the first package; a project with no packages fails here
            // and ends in the catch block.
            string packageIdentifier = project.Packages[0].Identyfier;
            Definition = new ReportDefinition(templateFile, packageIdentifier, _loggerManager, _schemaUtils);
            _loggerManager.LogInformation(LookupString(1682), new object[] { _reportDirectory });

            // Depends on Definition, so it must follow the assignment above.
            PrepareTemplates(currentProject, format);

            _loggerManager.LogInformation(LookupString(1766));
            CreateDocumentXml(xmlFileName, project);
            // Saved after the XML is built, so the serialized project carries the values written
            // back by UpdateConfigurationItem.
            ObjectXmlSerializer.Save(projectFilePath, project, null);

            _loggerManager.LogInformation(LookupString(1848));
            // The formatter is disposed when formatting ends, before attachments are copied.
            using (IReportFormatter formatter = CreateFormatter(format))
            {
               _loggerManager.LogInformation(LookupString(1904));
               formatter.Format(new FormatterInputData {
                  OutputFile = reportFileName,
                  XmlTemplateFile = xmlFileName,
                  ProjFilePath = projectFilePath,
                  PlotDirectory = _plotDirectory,
                  DataLoggersDirectory = _dataLoggersDirectory,
                  Hyperlinks = new List<string>(_hyperlinks)
               });
               _loggerManager.LogInformation(format.ToString() + LookupString(1958) + projectLocation);
            }

            // Attachments go next to the output file, not into the temporary directory.
            string reportDirectory = _fSys.Path.GetDirectoryName(reportFileName);
            CopyAttachments(reportDirectory);
         }
         catch (Exception ex)
         {
            _loggerManager.LogError(LookupString(2016) + ex?.ToString());
            if (UIService != null)
            {
               UIService.ShowError(ex, LookupString(2084));
            }
         }
         finally
         {
            // Delete temporary files
            if (_fSys.File.Exists(projectFilePath))
            {
               _fSys.File.Delete(projectFilePath);
            }

            if (_fSys.File.Exists(xmlFileName))
            {
               _fSys.File.Delete(xmlFileName);
            }
         }
      }

      #endregion Public methods

      #region Private methods

      /// <summary>
      /// Dynamic content is generated only when the definition asks for it; otherwise no
      /// configuration items are updated and no hyperlinks are collected.
      /// </summary>
      private void SaveDynamicContent(XElement root, Project project)
      {
         if (Definition.DynamicContentExist)
         {
            root.Add(CreateDynamicContentTag(RootSteps, project));
         }
      }

      /// <summary>
      /// Content is built with unqualified names under a namespaced root, and without this step
      /// those elements would be written with an empty namespace. It must run after all content is
      /// added, since anything added later is not renamed.
      /// </summary>
      private void ProcessElements(XNamespace ns, XElement root)
      {
         foreach (var element in root.Descendants())
         {
            element.Name = ns + element.Name.LocalName;
         }
      }

      /// <summary>
      /// Static content from the template definition, placed before the generated steps.
      /// </summary>
      private void SavePreStaticContent(XElement root)
      {
         root.Add(Definition.StaticContentBefore);
      }

      /// <summary>
      /// Static content from the template definition, placed after the generated steps.
      /// </summary>
      private void SavePostStaticContent(XElement root)
      {
         root.Add(Definition.StaticContentAfter);
      }

      /// <summary>
      /// Copies the project's attachments folder into the report's directory under the same folder
      /// name. The copy is skipped when the folder does not exist, or when the report is written
      /// into the folder's parent or into the folder itself, because the attachments are already
      /// there. Paths are compared ignoring case.
      /// </summary>
      private void CopyAttachments(string reportDirectory)
      {
         string attachmentsPath = _pathProvider.GetAttachmentsDirectoryPath((ProjectInfo)_projectManagement.CurrentProject);
         DirectoryInfoBase attachmentsDirectory = (DirectoryInfoBase)_fSys.DirectoryInfo.FromDirectoryName(attachmentsPath);
         if (!attachmentsDirectory.Exists)
         {
            return;
         }

         DirectoryInfoBase reportDirectoryInfo = (DirectoryInfoBase)_fSys.DirectoryInfo.FromDirectoryName(reportDirectory);
         if (string.Equals(attachmentsDirectory.Parent.FullName, reportDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
         {
            return;
         }

         if (string.Equals(attachmentsDirectory.FullName, reportDirectoryInfo.FullName, StringComparison.OrdinalIgnoreCase))
         {
            return;
         }

         string targetDirectory = _fSys.Path.Combine(reportDirectory, attachmentsDirectory.Name);
         _loggerManager.LogInformation(LookupString(2148) + targetDirectory);
         DirectoryInfoBaseExtensions.Copy(attachmentsDirectory, targetDirectory, _fSys);
      }

      /// <summary>
      /// For DOCX, uses the advanced Word formatter when a document template name is found and the
      /// plain Word formatter otherwise. Every other format needs a template and uses the advanced
      /// PDF formatter, throwing when none is found. The transformation file is expected in the
      /// temporary directory, where PrepareTemplates copied it.
      /// </summary>
      private IReportFormatter CreateFormatter(ReportFormat format)
      {
         string transformationFileName = GetTransformationFileName(format);
         string transformationFile = Path.Combine(_reportDirectory, transformationFileName);
         string templateFileName = GetTemplateFileName(format);
         bool hasTemplate = !string.IsNullOrEmpty(templateFileName);

         if (format == ReportFormat.Docx)
         {
            if (hasTemplate)
            {
               return new AdvancedWordFormatter(_messageLogger, _configpkgLanguageService, _applicationLanguageService, Definition, _fileUtils,
                  transformationFile, templateFileName, UIService, _loggerManager);
            }

            return new WordFormatter(_messageLogger, _configpkgLanguageService, _applicationLanguageService, Definition, _fileUtils,
               transformationFile, UIService, _loggerManager);
         }

         if (hasTemplate)
         {
            return new AdvancedPdfFormatter(_messageLogger, _configpkgLanguageService, _applicationLanguageService, Definition, _fileUtils,
               transformationFile, templateFileName, UIService, _loggerManager);
         }

         throw new InvalidOperationException(LookupString(2214));
      }

      /// <summary>
      /// Turns visible components into report elements, ordered by their vertical position so the
      /// report follows the on-screen order. Consecutive leaf elements that share the same parent
      /// element name are wrapped together in one element of that name. The run ends when the
      /// parent name changes or a group element or flattened children come between. For example,
      /// leaves with parents A, A, B yield &lt;A&gt;two items&lt;/A&gt;&lt;B&gt;one item&lt;/B&gt;.
      /// </summary>
      private List<XElement> CreateComponentTags(IEnumerable<IWizardComponent> components, Project project, XElement parent)
      {
         components = components.OrderBy(item => item.Config.Location.Y);
         var result = new List<XElement>();
         var group = new List<XElement>();
         // Parent element name of the open leaf run held in group; null while no run is open.
         string groupName = null;

         foreach (IWizardComponent component in components)
         {
            // TypeDescriptor returns attributes supplied by a type descriptor provider as well as
            // declared ones.
            ReportElementAttribute reportElement = TypeDescriptor.GetAttributes(component).OfType<ReportElementAttribute>().FirstOrDefault();
            ReportParentElementAttribute parentElement = TypeDescriptor.GetAttributes(component).OfType<ReportParentElementAttribute>().FirstOrDefault();

            // Hidden, invisible and excluded components are dropped together with all their
            // children.
            if (component.Mode == ControlMode.Hidden || !component.Visible || Definition.ExcludeComponents.Contains(component.DataBinding))
            {
               continue;
            }

            // A component with no report element adds nothing of its own, and its children are
            // reported at this level in its place. The open run is flushed only if those children
            // produced something, so an empty container does not split a run.
            if (reportElement == null)
            {
               List<XElement> flattened = CreateComponentTags(component.ChildComponents, project, parent);
               if (flattened.Count > 0 && group.Count > 0)
               {
                  result.Add(new XElement(groupName, group));
                  group.Clear();
               }

               result.AddRange(flattened);
               continue;
            }

            if (reportElement.ElementName == LookupString(738))
            {
               // bool.ToString().ToLower() yields "true" or "false".
               string enabled = component.Enabled.ToString().ToLower();
               string componentType = "";
               // If the type name matches both checks, the second assignment wins.
               if (component.GetType().ToString().Contains(LookupString(2348)))
               {
                  componentType = LookupString(2368);
               }
               if (component.GetType().ToString().Contains(LookupString(2388)))
               {
                  componentType = LookupString(2388);
               }

               // Without a display name the component gets no element of its own, and its children
               // are inserted straight into the parent element passed in. With no parent either,
               // the component is skipped.
               XElement groupElement = parent;
               bool hasDisplayName = component.DisplayName != null;
               if (hasDisplayName)
               {
                  groupElement = new XElement(LookupString(738),
                     new XAttribute(LookupString(2406), component.TranslatedDisplayName),
                     new XAttribute(LookupString(1008), component.Configuration.Identyfier),
                     new XAttribute(LookupString(2420), enabled),
                     new XAttribute(LookupString(1196), componentType));
               }

               if (groupElement != null)
               {
                  List<XElement> children = CreateComponentTags(component.ChildComponents, project, groupElement);
                  // A nested group without a display name puts its content directly into
                  // groupElement, so groupElement can hold elements even when children is empty;
                  // either case makes the group worth reporting.
                  if (children.Count > 0 || hasDisplayName && groupElement.Elements().Count() > 0)
                  {
                     if (group.Count > 0)
                     {
                        result.Add(new XElement(groupName, group));
                        group.Clear();
                     }

                     if (component.Configuration.Identyfier == null)
                     {
                        throw new ArgumentNullException(LookupString(2438), GetComponentErrorMessage(component, LookupString(2490)));
                     }

                     if (children.Count > 0)
                     {
                        // AddFirst places the runs and named nested groups ahead of content that
                        // nameless nested groups already inserted, keeping their own order.
                        groupElement.AddFirst(children);
                     }

                     // A nameless group has already placed its content in the parent, so nothing
                     // is added to the result.
                     if (hasDisplayName)
                     {
                        result.Add(groupElement);
                        UpdateConfigurationItem(project, component);
                        // group is already empty here, so clearing the name closes the run.
                        groupName = null;
                     }
                  }
               }
            }
            else if (!string.IsNullOrEmpty(component.DataBinding) && parentElement != null)
            {
               // Reached only for leaves that have both a non-empty data binding and a parent
               // element attribute. Plot leaves are kept only when their value names a file that
               // exists in the plot directory.
               if (reportElement.ElementName == LookupString(2534))
               {
                  if (string.IsNullOrWhiteSpace(component.Value))
                  {
                     continue;
                  }
                  string plotFile = _fSys.Path.Combine(_plotDirectory, component.Value);
                  if (!_fSys.File.Exists(plotFile))
                  {
                     continue;
                  }
               }

               if (reportElement.ElementName == LookupString(2548))
               {
                  // The file name is taken from the stored value, and the leaf is skipped when the
                  // name is blank or the file is not in the data loggers directory.
                  string dataLoggerFileName = DataLoggerExtensions.GetValue(component.Value, PositionValues.FileName);
                  if (string.IsNullOrWhiteSpace(dataLoggerFileName))
                  {
                     continue;
                  }
                  string dataLoggerFile = _fSys.Path.Combine(_dataLoggersDirectory, dataLoggerFileName);
                  if (!_fSys.File.Exists(dataLoggerFile))
                  {
                     continue;
                  }
               }

               // A change of parent name closes the open run; for parents A, A, B, the third leaf
               // flushes the two A items before starting a new run.
               if (groupName != parentElement.ElementName && group.Count > 0)
               {
                  result.Add(new XElement(groupName, group));
                  group.Clear();
               }

               if (reportElement.ElementName == LookupString(2572))
               {
                  // A null or empty table is dropped without changing groupName, so the open run
                  // continues.
                  XElement table = _cfrTableToReportMapper.Map(component);
                  if (table == null || table.IsEmpty)
                  {
                     continue;
                  }

                  // Every cell value recognized as a hyperlink is recorded for the formatter;
                  // duplicates collapse in the set.
                  foreach (XElement descendant in table.Descendants())
                  {
                     if (StringUtils.IsHyperlink(descendant.Value))
                     {
                        _hyperlinks.Add(descendant.Value);
                     }
                  }

                  group.Add(table);
               }
               else
               {
                  if (component.DataBinding == null)
                  {
                     throw new ArgumentNullException(LookupString(2592), GetComponentErrorMessage(component, LookupString(2618)));
                  }

                  if (component.Configuration.Identyfier == null)
                  {
                     throw new ArgumentNullException(LookupString(2438), GetComponentErrorMessage(component, LookupString(2490)));
                  }

                  // The element text is the translated display name, with the binding and
                  // configuration identifier as attributes.
                  group.Add(new XElement(reportElement.ElementName,
                     new XAttribute(LookupString(2592), component.DataBinding),
                     new XAttribute(LookupString(1008), component.Configuration.Identyfier),
                     component.TranslatedDisplayName));
               }

               // Every reported leaf, tables included, writes its translated value back into the
               // project, and its parent name becomes the name of the open run.
               UpdateConfigurationItem(project, component);
               groupName = parentElement.ElementName;
            }
         }

         // Flushes the last open run.
         if (group.Count > 0)
         {
            result.Add(new XElement(groupName, group));
         }

         return result;
      }

      /// <summary>
      /// Builds one element per reportable step and recurses into sub-steps. Invisible and excluded
      /// steps are skipped together with their sub-steps. Steps the definition lists as custom are
      /// emitted only once visited, carry a copy of the definition's prepared content instead of
      /// generated component tags, and their sub-steps are not visited. Other steps report their
      /// components only when visited, always recurse into sub-steps, and are emitted only if
      /// something ended up inside them.
      /// </summary>
      private List<XElement> CreateDynamicContentTag(IEnumerable<IWizardStep> steps, Project project)
      {
         var result = new List<XElement>();
         // Iterates over a snapshot of the sequence.
         foreach (IWizardStep step in steps.ToArray())
         {
            // Steps are also components; the cast supplies visibility, identifiers and children.
            var component = (IWizardComponent)step;
            if (!component.Visible || Definition.ExcludeSteps.Contains(component.Identyfier))
            {
               continue;
            }

            if (Definition.CustomSteps.ContainsKey(component.Identyfier))
            {
               if (step.State != WizardStepState.NotVisited)
               {
                  result.Add(new XElement(LookupString(738),
                     new XAttribute(LookupString(2406), step.GetTitle()),
                     new XAttribute(LookupString(2644), component.Identyfier),
                     new XAttribute(LookupString(1008), component.Configuration.Identyfier),
                     new XAttribute(LookupString(2652), step.State),
                     new XAttribute(LookupString(1196), LookupString(1390)),
                     step.State != WizardStepState.NotVisited
                        ? Definition.GetCustomStepsCopy(component.Identyfier, component.Configuration.Identyfier)
                        : null));
                  UpdateConfigurationItem(project, component);
               }
            }
            else
            {
               var stepElement = new XElement(LookupString(738),
                  new XAttribute(LookupString(2406), step.GetTitle()),
                  new XAttribute(LookupString(2644), component.Identyfier),
                  new XAttribute(LookupString(1008), component.Configuration.Identyfier),
                  new XAttribute(LookupString(2652), step.State),
                  new XAttribute(LookupString(1196), LookupString(1390)));

               var children = new List<XElement>();
               if (component.ChildComponents.Count > 0 && step.State != WizardStepState.NotVisited)
               {
                  // stepElement is passed as the parent so that nameless groups can insert their
                  // content directly into it.
                  children.AddRange(CreateComponentTags(component.ChildComponents, project, stepElement));
               }

               if (step.SubSteps.Count > 0)
               {
                  children.AddRange(CreateDynamicContentTag(step.SubSteps, project));
               }

               // Also checks stepElement's own elements, since nameless groups may have filled it
               // while children stayed empty.
               if (children.Count > 0 || stepElement.Elements().Count() != 0)
               {
                  stepElement.Add(children);
                  result.Add(stepElement);
                  UpdateConfigurationItem(project, component);
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Builds the intermediate document: a title page element named by the definition, then
      /// static content before, the generated steps and static content after. Every element is then
      /// renamed into the document namespace, and the result is saved to filePath.
      /// </summary>
      private void CreateDocumentXml(string filePath, Project project)
      {
         // Checked before anything is written, so a missing step tree leaves no partial file.
         if (RootSteps == null)
         {
            throw new Exception(LookupString(2666));
         }

         XNamespace ns = LookupString(2728);
         var document = new XDocument(new XDeclaration(LookupString(2788), LookupString(2798), null));
         var root = new XElement(ns + LookupString(2812));
         root.Add(new XElement(LookupString(830), new XAttribute(LookupString(852), Definition.TitlePageName)));
         SavePreStaticContent(root);
         SaveDynamicContent(root, project);
         SavePostStaticContent(root);
         ProcessElements(ns, root);
         document.Add(root);
         document.Save(filePath);
      }

      /// <summary>
      /// Looks first for the document template name of the definition template that matches the
      /// format. If there is none, it uses the locally configured template when local templates are
      /// enabled, and otherwise returns empty, which CreateFormatter treats as no template.
      /// </summary>
      private string GetTemplateFileName(ReportFormat fromat)
      {
         string templateFileName = GetWizardTranslation(fromat) ?? string.Empty;
         if (!string.IsNullOrEmpty(templateFileName))
         {
            return templateFileName;
         }

         if (_applicationConfigurationProvider.CreateReportWithLocalTemplate)
         {
            return _applicationConfigurationProvider.ReportGeneratorTemplate ?? string.Empty;
         }

         return string.Empty;
      }

      /// <summary>
      /// Builds a message naming the component, or a fallback text when it has no identifier, and
      /// adds its parent step when there is one.
      /// </summary>
      private string GetComponentErrorMessage(IWizardComponent component, string message)
      {
         var parentStep = (IWizardStep)component.ParentStep;
         string parentText = parentStep == null
            ? LookupString(2850)
            : LookupString(2828) + ((IWizardComponent)parentStep).Identyfier;
         return message + LookupString(2874) + (component.Identyfier ?? LookupString(2930)) + parentText;
      }

      /// <summary>
      /// Returns only the file name part of the document template of the first definition template
      /// whose format matches, or empty when none matches.
      /// </summary>
      private string GetWizardTranslation(ReportFormat fromat)
      {
         if (Definition.ReportTemplates != null && Definition.ReportTemplates.Count > 0)
         {
            foreach (var template in Definition.ReportTemplates)
            {
               if (template.ReportFormat == fromat)
               {
                  return _fSys.Path.GetFileName(template.DocumentTemplate);
               }
            }
         }

         return string.Empty;
      }

      /// <summary>
      /// Same lookup as GetWizardTranslation, but it returns the name of the template's
      /// transformation path instead of its document template.
      /// </summary>
      private string GetTranslation(ReportFormat fromat)
      {
         if (Definition.ReportTemplates != null && Definition.ReportTemplates.Count > 0)
         {
            foreach (var template in Definition.ReportTemplates)
            {
               if (template.ReportFormat == fromat)
               {
                  return _fSys.Path.GetFileName(template.Path);
               }
            }
         }

         return string.Empty;
      }

      /// <summary>
      /// Resolves the name from the matching definition template first. If that is empty, it uses
      /// the local configuration when local templates are enabled and the value is non-empty, and
      /// otherwise falls back to a fixed default name.
      /// </summary>
      private string GetTransformationFileName(ReportFormat fromat)
      {
         string transformationFileName = GetTranslation(fromat) ?? string.Empty;
         if (!string.IsNullOrEmpty(transformationFileName))
         {
            return transformationFileName;
         }

         if (_applicationConfigurationProvider.CreateReportWithLocalTemplate)
         {
            transformationFileName = _applicationConfigurationProvider.ReportGeneratorTransformation ?? string.Empty;
            if (!string.IsNullOrEmpty(transformationFileName))
            {
               return transformationFileName;
            }
         }

         return LookupString(2946);
      }

      /// <summary>
      /// True when the definition has at least one template for the format.
      /// </summary>
      private bool IfTranslationFileNameConfiguredFromConfigpkg(ReportFormat fromat)
      {
         if (Definition.ReportTemplates == null)
         {
            return false;
         }

         if (Definition.ReportTemplates.Count > 0)
         {
            foreach (var template in Definition.ReportTemplates)
            {
               if (template.ReportFormat == fromat)
               {
                  return true;
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Copies all default templates into the temporary directory. Then, when the definition has
      /// templates for this format and the project's first package is a DriveStartupPackage, it
      /// also copies each matching template's file and its extra template files. Paths in the
      /// template are relative to the package directory.
      /// </summary>
      private void PrepareTemplates(ProjectInfo projectInfo, ReportFormat format)
      {
         _fileUtils.TryCopyFiles(_reportTemplatesLocation, _reportDirectory);

         if (!IfTranslationFileNameConfiguredFromConfigpkg(format))
         {
            return;
         }

         IPackage package = projectInfo.PackagesInformations.FirstOrDefault().Package;
         if (!(package is DriveStartupPackage configurationsPackage))
         {
            return;
         }

         string configurationsDirectory = configurationsPackage.Path;
         if (Definition.ReportTemplates == null || Definition.ReportTemplates.Count <= 0)
         {
            return;
         }

         foreach (var template in Definition.ReportTemplates)
         {
            if (template.ReportFormat != format)
            {
               continue;
            }

            _fileUtils.TryCopyFile(_fSys.Path.Combine(configurationsDirectory, template.Path), _reportDirectory);
            if (template.ReportTemplateFiles != null && template.ReportTemplateFiles.Count > 0)
            {
               foreach (ReportTemplateFile templateFile in template.ReportTemplateFiles)
               {
                  _fileUtils.TryCopyFile(_fSys.Path.Combine(configurationsPackage.Path, templateFile.Path), _reportDirectory);
               }
            }
         }
      }

      /// <summary>
      /// Copies the translated value and value meaning from the component into the configuration
      /// item found by its data binding, in the project package whose identifier matches the
      /// component's configuration. A missing project, component, package, item or translated item
      /// makes this a no-op.
      /// </summary>
      private void UpdateConfigurationItem(Project project, IWizardComponent component)
      {
         if (project == null || component == null)
         {
            return;
         }

         PackageInfo packageInfo = project.Packages.FirstOrDefault(
                                      pck => pck.Identyfier == component.Configuration.Identyfier);
         if (packageInfo == null)
         {
            return;
         }

         var configItem = (ConfigurationItemInfo)packageInfo.GetConfigurationItem(component.DataBinding);
         if (configItem == null)
         {
            return;
         }

         var cfgItem = (ConfigurationItemInfo)component.CreateTranslatedConfigurationItemInfo();
         if (cfgItem == null)
         {
            return;
         }

         configItem.Value = cfgItem.Value;

         configItem.ValueMeaning = cfgItem.ValueMeaning;
      }

      /// <summary>
      /// Resolves strings by numeric id from the resource string table.
      /// </summary>
      internal static string LookupString(int id)
      {
         return ResourceAccess.StringTable.ol99ukmDA(id);
      }

      #endregion Private methods
   }
}
