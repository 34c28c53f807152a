/*
 * Declares seven icon types that add no behaviour of their own; each only passes an automation id,
 * or null from a parameterless constructor, to IconBase.
 */
namespace Core.Icons
{
    // Icons the icon container hands out whose artwork is not in the tree: plain icons that carry
    // their automation id.

    public class MotorRedIcon : IconBase
    {
        public MotorRedIcon() : base(null) { }

        public MotorRedIcon(string automationId) : base(automationId) { }
    }

    public class MotorGreenRevertedIcon : IconBase
    {
        public MotorGreenRevertedIcon() : base(null) { }

        public MotorGreenRevertedIcon(string automationId) : base(automationId) { }
    }

    public class ConnectionIconHttps : IconBase
    {
        /// <summary>
        /// The two connection icons have no parameterless constructor, so they can only be created
        /// with an automation id.
        /// </summary>
        public ConnectionIconHttps(string automationId) : base(automationId) { }
    }

    public class ConnectionIconHttpsSelfSigned : IconBase
    {
        public ConnectionIconHttpsSelfSigned(string automationId) : base(automationId) { }
    }

    public class InfoIcon : IconBase
    {
        /// <summary>
        /// InfoIcon, DataLoggersIcon and DriveAssistantIcon take no id at all and always pass null.
        /// </summary>
        public InfoIcon() : base(null) { }
    }

    public class DataLoggersIcon : IconBase
    {
        public DataLoggersIcon() : base(null) { }
    }

    public class DriveAssistantIcon : IconBase
    {
        public DriveAssistantIcon() : base(null) { }
    }
}
