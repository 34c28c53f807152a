/*
 * Abstract base for turning an object of type TObject into a state snapshot of type TState and
 * rebuilding program states and connections from that snapshot.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Core.Io;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider
{
    public abstract class StateProvider<TObject, TState>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StateProvider()
        {
        }

        /// <summary>
        /// Captures the host's state from the given object.
        /// </summary>
        public abstract TState GetSequenceHostState(TObject obj);

        /// <summary>
        /// Rebuilds from a state, handing back the sequence program states, the base program state
        /// and the connection elements through out parameters, with connectionFactory supplied
        /// alongside.
        /// </summary>
        public abstract void RestoreFromState(TState state,
                                              out IEnumerable<IStateExtractable> sequenceProgramStates,
                                              out IStateExtractable baseProgramState,
                                              BaseConnectionFactory connectionFactory,
                                              out List<BaseConnectionElement> connections);
    }
}
