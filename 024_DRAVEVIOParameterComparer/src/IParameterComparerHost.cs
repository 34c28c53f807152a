/*
 * Contract a host gives plug-ins: source and target parameter sets, a command repository, a
 * command extender, UI extension sites, and a parameters-loaded event.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.ParameterComparer
{
    public interface IParameterComparerHost
    {
        event EventHandler ParametersLoaded;
        ICommandRepository Commands { get; }
        IParameterSource Source { get; }
        IParameterSource Target { get; }
        IEnumerable<IUIExtensionSite> UIExtensionSites { get; }
        CommandExtender CommandExtender { get; }
    }
}
