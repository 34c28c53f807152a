namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;

    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// A base class for parsing Xml files describing a wizard content.
    /// </summary>
    public abstract class XmlStepsTraverser
    {
        public const string SchemaTargetNamespace = "http://tempuri.org/StepsDefinition.xsd";
        protected readonly IDSLoggerManager m_loggerManager;

        /// <summary>
        /// Method to invoke when a component has been found in the Xml.
        /// </summary>
        /// <param name="traverseInfo">Traverse information for this Xml node</param>
        public abstract void OnBeginVisitComponent(XmlTraverseInfo traverseInfo);

        /// <summary>
        /// Method to invoke when a step has been found in the Xml.
        /// </summary>
        /// <param name="traverseInfo">Traverse information for this Xml node</param>
        public abstract void OnBeginVisitStep(XmlTraverseInfo traverseInfo);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loggerManager">Logger to use for outputting messages</param>
        public XmlStepsTraverser(IDSLoggerManager loggerManager)
        {
            this.m_loggerManager = loggerManager;
        }

        /// <summary>
        /// Getter and Setter for the namespace manager to use when looking for nodes
        /// in the Xml document.
        /// </summary>
        public XmlNamespaceManager NamespaceMgr { get; set; }

        /// <summary>
        /// Loads a Xml file containing steps.
        /// Traverses all its nodes and invokes the corresponding methods 
        /// for further processing.
        /// </summary>
        /// <param name="fileName">File name to load</param>
        public XmlDocument LoadFile(string fileName, IXmlLoadingStrategy xmlLoadingStrategy)
        {
            try
            {
                // A loader result that is not an XmlDocument throws InvalidCastException here,
                // which the general catch reports.
                var doc = (XmlDocument)xmlLoadingStrategy.LoadXml(fileName);
                // The traversal methods read this property, so one instance must not run two loads
                // at the same time; each load replaces the manager.
                NamespaceMgr = new XmlNamespaceManager(doc.NameTable);
                // Binds "ns" to whatever namespace the root element declares, so the queries below
                // match elements in a default namespace, which unprefixed XPath would miss.
                NamespaceMgr.AddNamespace("ns", doc.DocumentElement.NamespaceURI);

                // iterate over all Components
                var nList = doc.SelectSingleNode("//ns:Steps", NamespaceMgr).SelectNodes("ns:Component", NamespaceMgr);
                var al = new List<XmlTraverseInfo>();
                // Each top-level Component node is handed to NavigateStep with a null tag.
                foreach (XmlNode node in (XmlNodeList)nList)
                {
                    NavigateStep(new XmlTraverseInfo(node, null), al);
                }

                return doc;
            }
            catch (XmlSchemaException xsme)
            {
                // The detailed English text with stack trace goes to the log; the translated text
                // goes into the thrown exception.
                var message = string.Format(
                    "Wizard XML definition file is not compliant to schema !{0}Error at line {1}; position {2}{0}File: {3}{0}{4}",
                    xsme.LineNumber, xsme.LinePosition, fileName, Environment.NewLine, xsme.Message);
                m_loggerManager.LogError(message + Environment.NewLine + xsme.ToString());
                message = string.Format(
                   Translator.Translate("Err_WizSchemaErrorV2"),
                   xsme.LineNumber, xsme.LinePosition, fileName, xsme.Message);
                // The schema exception stays as the inner exception, so line and position are not
                // lost to callers.
                throw new Exception(message, xsme);
            }
            catch (Exception e)
            {
                // This also catches exceptions from the OnBegin/OnEnd callbacks and a missing
                // Steps element, which makes SelectSingleNode return null; all reach the caller as
                // one translated load error.
                var message = string.Format("Error loading file: {0}", e.Message);
                m_loggerManager.LogError(message + Environment.NewLine + e.ToString());
                message = string.Format(Translator.Translate("Err_RobotSaveWizardError"), e.Message);
                throw new Exception(message, e);
            }
        }

        /// <summary>
        /// Loads the XML file content containing steps.
        /// Traverses all its nodes and invokes the corresponding methods 
        /// for further processing.
        /// </summary>
        /// <param name="content">Xml content to load</param>
        public XmlDocument LoadFromContent(string content, IXmlLoadingStrategy xmlLoadingStrategy)
        {
            try
            {
                var doc = (XmlDocument)xmlLoadingStrategy.LoadXmlFromContent(content);
                NamespaceMgr = new XmlNamespaceManager(doc.NameTable);
                NamespaceMgr.AddNamespace("ns", doc.DocumentElement.NamespaceURI);
                // iterate over all Components
                var nList = doc.SelectSingleNode("//ns:Steps", NamespaceMgr).SelectNodes("ns:Component", NamespaceMgr);
                var al = new List<XmlTraverseInfo>();
                foreach (XmlNode node in (XmlNodeList)nList)
                {
                    NavigateStep(new XmlTraverseInfo(node, null), al);
                }

                return doc;
            }
            catch (XmlSchemaException xsme)
            {
                var message = string.Format(
                    "Valid firmware XML is not compliant to schema !{0}Error at line {1}; position {2}{0}Intruction data:{0}{3}{0}{4}",
                    xsme.LineNumber, xsme.LinePosition, content, xsme.Message);
                message = string.Format(
                    Translator.Translate("Err_WizSchemaErrorV2"),
                    xsme.LineNumber, xsme.LinePosition, content, xsme.Message);
                // Unlike LoadFile, this logs the translated message, and the whole XML text stands
                // where LoadFile passes the file name.
                m_loggerManager.LogError(message + Environment.NewLine + xsme.ToString());
                // The schema clause must stay above the general catch, which would otherwise
                // handle schema errors as plain load errors.
                throw new Exception(message, xsme);
            }
            catch (Exception e)
            {
                var message = string.Format("Error loading file: {0}", e.Message);
                m_loggerManager.LogError(message + Environment.NewLine + e.ToString());
                message = string.Format(Translator.Translate("Err_RobotSaveWizardError"), e.Message);
                throw new Exception(message, e);
            }
        }

        /// <summary>
        /// Method to be invoked when a component has been processed.
        /// Default implementation is not doing anything. Derived classes may choose
        /// to override for their purpose.
        /// </summary>
        /// <param name="traverseInfo">The information for this node</param>
        public virtual void OnEndVisitComponent(XmlTraverseInfo traverseInfo)
        {
        }

        /// <summary>
        /// Method to be invoked when a step has been processed.
        /// Default implementation is not doing anything. Derived classes may choose
        /// to override for their purpose.
        /// </summary>
        /// <param name="traverseInfo">The information for this node</param>
        public virtual void OnEndVisitStep(XmlTraverseInfo traverseInfo)
        {
        }

        /// <summary>
        /// Navigates the components found below a specific node.
        /// </summary>
        /// <param name="traverseInfo">Traverse info for the parent node</param>
        private void NavigateChildComponents(XmlTraverseInfo traverseInfo)
        {
            var nList = traverseInfo.CurrentNode.SelectNodes("ns:Component", NamespaceMgr);
            foreach (XmlNode node in (XmlNodeList)nList)
            {
                // The tag is read after OnBeginVisitStep has run, so children get the parent's Tag
                // as it stands then.
                var ti = new XmlTraverseInfo(node, traverseInfo.Tag);
                NavigateComponent(ti);
            }
        }

        private void NavigateStep(XmlTraverseInfo traverseInfo, List<XmlTraverseInfo> traverseInfos)
        {
            VisitStep(traverseInfo);

            traverseInfos.Clear();
        }

        /// <summary>
        /// Loads a component and all its sub-components from an Xml.
        /// </summary>
        /// <param name="traverseInfo">Traverse info for the component node</param>
        private void NavigateComponent(XmlTraverseInfo traverseInfo)
        {
            OnBeginVisitComponent(traverseInfo);
            // Recursion depth follows how deeply Component elements are nested in the XML.
            var nList = traverseInfo.CurrentNode.SelectNodes("ns:Component", NamespaceMgr);
            foreach (XmlNode node in (XmlNodeList)nList)
            {
                // The tag is read after OnBeginVisitComponent has run, so children get the Tag as
                // it stands then.
                var ti = new XmlTraverseInfo(node, traverseInfo.Tag);
                NavigateComponent(ti);
            }

            OnEndVisitComponent(traverseInfo);
        }

        #region Navigate XML node
        /// <summary>
        /// Order per step: begin, child Component nodes as components, end, then child Step nodes
        /// as steps. Nested steps therefore begin only after their parent's OnEndVisitStep, so step
        /// begin/end calls do not nest.
        /// </summary>
        private void VisitStep(XmlTraverseInfo traverseInfo)
        {
            OnBeginVisitStep(traverseInfo);
            NavigateChildComponents(traverseInfo);
            OnEndVisitStep(traverseInfo);
            // Recurses through NavigateStep, so call depth grows with how deeply Step elements are
            // nested.
            NavigateChildSteps(traverseInfo);
        }
        #endregion

        #region Navigate step
        private void NavigateChildSteps(XmlTraverseInfo traverseInfo)
        {
            var nList = traverseInfo.CurrentNode.SelectNodes("ns:Step", NamespaceMgr);
            var al = new List<XmlTraverseInfo>();
            foreach (XmlNode node in (XmlNodeList)nList)
            {
                var ti = new XmlTraverseInfo(node, traverseInfo.Tag);
                NavigateStep(ti, al);
            }
        }
        #endregion
    }
}
