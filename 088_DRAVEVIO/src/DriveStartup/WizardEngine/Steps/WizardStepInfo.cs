/*
 * Holds a wizard step's name and state, serialized as the XML attributes "name" and "State"; new
 * instances start as DoneInFuture.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public class WizardStepInfo
    {
        private string name;
        [XmlAttributeAttribute("name")]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }
        private WizardStepState state;
        [XmlAttributeAttribute("State")]
        public virtual WizardStepState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; when the "State" attribute is
        /// absent, DoneInFuture stays.
        /// </summary>
        public WizardStepInfo()
        {
            this.State = WizardStepState.DoneInFuture;
        }
    }

}
