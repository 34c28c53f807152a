/*
 * Adds a generic GetService extension to any IServiceProvider, which looks up the service under
 * typeof(T) and casts the returned object to T.
 */
using System;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    using System.ComponentModel.Design;
    using DRAVEVIO.WizardEngine.Api;

    public static class ServiceExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetService<T>(this IServiceProvider idh)
        {
            return (T)idh.GetService(typeof(T));
        }
    }
}
