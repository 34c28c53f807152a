/*
 * A boolean diagram output whose default display name and short name are read from the localized
 * DIGITAL and DIGITAL_SHORTNAME strings, with both constructors deferring to the base.
 */
namespace Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs
{
    public class DigitalDiagramOutput : BooleanDiagramOutput
    {
        public DigitalDiagramOutput()
        {
        }

        public DigitalDiagramOutput(string name, string shortName) : base(name, shortName)
        {
        }

        protected override string GetDefaultDisplayName()
        {
            return Localization.Localization.GetString("DIGITAL");
        }

        protected override string GetDefaultShortName()
        {
            return Localization.Localization.GetString("DIGITAL_SHORTNAME");
        }
    }
}
