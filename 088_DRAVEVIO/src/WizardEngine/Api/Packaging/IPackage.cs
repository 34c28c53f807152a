/*
 * Contract for a loaded wizard package: its XML content, file name and path, version, startup
 * mode, step definition file, expression evaluator and common field report flag. Enabled is the
 * only settable member, and Clone returns another IPackage.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.Model;
using System.Xml;

namespace DRAVEVIO.WizardEngine.Api.Packaging
{
    public interface IPackage
    {
        XmlNode Content { get; }

        bool Enabled { get; set; }

        IExpressionEvaluator ExpressionEvaluator { get; }

        string FileName { get; }

        bool IsCommonFieldReport { get; }

        DriveStartupMode Mode { get; }

        string Path { get; }

        ConfigurationFile StepsDefinition { get; }

        string Version { get; }


        IPackage Clone();
    }
}
