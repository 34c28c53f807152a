/*
 * Checks XML text against an XSD schema supplied as a string and shows each problem as an error
 * mark in an editor view. The constructor builds validating reader settings once from the schema.
 * Validate clears old marks, then reads the whole document through those settings. Schema errors
 * and warnings arrive through the validation event handler, while malformed XML ends the read with
 * an exception. Both paths go to AddXmlError.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.XmlFileEditorControl;
using DRAVEVIO.DriveStartup.Utils;

namespace XmlFileEditorValidation
{
    internal class XmlFileValidator
    {
        #region Fields

        private readonly IDSLoggerManager _logger;
        private readonly IXmlFileEditorView _xmlFileEditorView;
        private XmlReaderSettings _xmlReaderSettings;

        #endregion

        #region Constructor
        public XmlFileValidator(IXmlFileEditorView xmlFileEditorView,
                                string schema,
                                IDSLoggerManager logger)
        {
            // The handler wired here uses the view only when events fire during Validate, by which
            // time both fields are set.
            LoadSchema(schema);
            _xmlFileEditorView = xmlFileEditorView;
            _logger = logger;
        }

        #endregion

        #region Public Methods

        public void Validate(string xmlDesc)
        {
            _xmlFileEditorView.RemoveAllErrorsMarks();
            ValidateXmlDescription(xmlDesc);
        }

        #endregion

        #region Private Methods

        private void AddXmlError(int line, int column, string msg)
        {
            try
            {
                // A line or column of 0 means no position is known, so such problems get no mark.
                if (line > 0 && column > 0)
                {
                    _xmlFileEditorView.AddErrorMark(line, column, msg);
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, Labels.LogError);
            }
        }

        private void LoadSchema(string schema)
        {
            using (TextReader reader = new StringReader(schema))
            {
                _xmlReaderSettings = new XmlReaderSettings();

                _xmlReaderSettings.Schemas.Add(XmlSchema.Read(reader, null));
                _xmlReaderSettings.ValidationType = ValidationType.Schema;
                // Warnings are raised through the same handler and are marked like errors.
                _xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                _xmlReaderSettings.ValidationEventHandler += XmlValidationEventHandler;
            }
        }

        private void ValidateXmlDescription(string xmlDesc)
        {
            // Marks were already cleared, so empty text leaves the editor with no errors.
            if (string.IsNullOrEmpty(xmlDesc)) return;

            XmlReader xmlReader = null;

            try
            {
                xmlReader = XmlReader.Create(new StringReader(xmlDesc), _xmlReaderSettings);

                // Validation happens as a side effect of reading each node, so the loop body stays
                // empty.
                while (xmlReader.Read()) { }
            }
            catch (XmlException xmlException)
            {
                // The exception stops reading, so only the first well-formedness error is marked.
                AddXmlError(xmlException.LineNumber, xmlException.LinePosition, xmlException.Message);
            }
            finally
            {
                xmlReader?.Close();
            }
        }

        private void XmlValidationEventHandler(object sender, ValidationEventArgs e)
        {
            AddXmlError(e.Exception.LineNumber, e.Exception.LinePosition, e.Exception.Message);
        }

        #endregion
    }
}
