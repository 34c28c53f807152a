using System;
using System.IO;
using System.Xml.Schema;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Validation.Formal
{
    /// <summary>
	/// The default implementation of the package schema provider.
	/// </summary>
	public class DefaultPackageSchemaProvider : IPackageSchemaProvider
	{
		private readonly IDSLoggerManager loggerManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultPackageSchemaProvider"/> class.
		/// </summary>
		/// <param name="loggerManager">
		/// The drive startup logger manager.
		/// </param>
		public DefaultPackageSchemaProvider(IDSLoggerManager loggerManager)
		{
			this.loggerManager = loggerManager;
		}

		/// <summary>
		/// Gets or creates the xsd schema.
		/// </summary>
		/// <returns>
		/// The <see cref="XmlSchema"/>.
		/// </returns>
		public XmlSchema GetXsdSchema()
		{
			XmlSchema schema = null;

			// The schema text comes from embedded resources, so no schema file is needed on disk.
			TextReader textReader = new StringReader(Resources.DsPackageSchema);

			try
			{
				// Schema errors are reported through the callback, which throws, so a broken
				// schema never yields a partial schema object.
				schema = XmlSchema.Read(textReader, OnSchemaValidation);
			}
			finally
			{
				if (textReader != null)
				{
					((IDisposable)textReader).Dispose();
				}
			}

			return schema;
		}

		private void OnSchemaValidation(object sender, ValidationEventArgs e)
		{
			// Warnings are ignored; only errors are logged and rethrown, logging first so the
			// error is recorded before it propagates.
			if (e.Severity == XmlSeverityType.Error)
			{
				loggerManager.LogError(e.Exception);

				throw e.Exception;
			}
		}
	}
}
