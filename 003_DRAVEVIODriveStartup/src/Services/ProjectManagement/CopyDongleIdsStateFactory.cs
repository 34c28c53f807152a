/*
 * Looks up copy-dongle-ID state objects by a CopyDongleIdState key through an Autofac keyed index
 * that is injected once at construction. GetState only forwards the requested key to that index
 * and returns the CopyDongleIdStateBase registered under it.
 */
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using Autofac.Features.Indexed;

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    public class CopyDongleIdsStateFactory : ICopyDongleIdsStateFactory
    {
        private readonly IIndex<CopyDongleIdState, CopyDongleIdStateBase> _copyDongleIdsStates;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CopyDongleIdsStateFactory(IIndex<CopyDongleIdState, CopyDongleIdStateBase> copyDongleIdsStates)
            => _copyDongleIdsStates = copyDongleIdsStates;

        /// <summary>
        /// Nothing is cached here; each call goes back to the index, so which instance is returned
        /// follows the Autofac registration for that key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CopyDongleIdStateBase GetState(CopyDongleIdState state)
            => _copyDongleIdsStates[state];
    }
}
