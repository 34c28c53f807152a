/*
 * Exposes two drive state strings read from items in the API_Intern OPC group, and adds an
 * explicit conversion to OpcGroup.
 */
using System;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
    internal class OpcDrivePropertiesHelper : OpcDrive
    {
        public OpcDrivePropertiesHelper(Unity.IUnityContainer unityContainer, Core.Lib.Interface.IOpcServer server, string name, Core.UserAuthentication.ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, Core.Lib.Interface.ICustomLogger logger)
            : base(unityContainer, server, name, logOnOffPrivilegeResolver, logger)
        { }

        public string Kind
        {
            get
            {
                var item = OpcGroups.GetChild("API_Intern").GetItem("AutomationState");
                // If the item is missing the result is "Err", but if the item's value is not a
                // string, the as cast gives null instead.
                return item != null ? item.Value as string : "Err";
            }
        }

        public override string Type
        {
            get
            {
                var item = OpcGroups.GetChild("API_Intern").GetItem("DeviceState");
                return item != null ? item.Value as string : "Err";
            }
        }

        /// <summary>
        /// The conversion passes the work to the base class ToOpcGroup.
        /// </summary>
        public static explicit operator OpcGroup(OpcDrivePropertiesHelper opcDrive)
        {
            return OpcDrive.ToOpcGroup(opcDrive);
        }
    }
}
