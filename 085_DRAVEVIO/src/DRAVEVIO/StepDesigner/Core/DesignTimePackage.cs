using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.ExpressionEvaluator;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.StepDesigner.Core
{
    [XmlRoot("DriveStartupPackage")]
    public class DesignTimePackage : DriveStartupPackage
    {
        public DesignTimePackage()
        {
            // Design-time packages swap in an evaluator of this type so wizard expressions are not
            // evaluated as they would be at run time.
            ExpressionEvaluator = new ExceptionThrowingExpressionEvaluator();
        }

        public DesignTimePackage(DriveStartupPackage dsPckg)
            : base(dsPckg)
        {
            ExpressionEvaluator = new ExceptionThrowingExpressionEvaluator();
        }

        /// <summary>
        /// Always edits the advanced (commissioning) step set; returns null when no definition has that mode and
        /// throws when more than one does.
        /// </summary>
        public override ConfigurationFile StepsDefinition =>
            ApplicationConfiguration.StepsDefinitions.SingleOrDefault(sd => sd.Mode == DriveStartupMode.Commissioning);

        public override IPackage Clone()
        {
            // Keeps the design-time type and evaluator through cloning.
            return new DesignTimePackage(this);
        }
    }
}
