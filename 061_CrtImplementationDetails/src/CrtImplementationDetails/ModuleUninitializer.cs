/*
 * The static constructor creates one ModuleUninitializer, and its private constructor subscribes
 * that instance to both DomainUnload and ProcessExit. AddHandler prepares each handler ahead of
 * time and pushes it under a shared lock. SingletonDomainUnload enumerates the stack under the
 * same lock, so handlers run from the most recently added to the first.
 * OpenMPWithMultipleAppdomainsException is a serializable exception that only passes its arguments
 * to the base constructors.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace CrtImplementationDetails {
    // Keeps a stack of unload handlers of the loaded native modules and runs them
    // when the AppDomain unloads or the process exits.
    internal class ModuleUninitializer 
        : Stack 
    {
        /// <summary>
        /// Taken by both AddHandler and SingletonDomainUnload, so no handler can be pushed while
        /// the stack is being enumerated.
        /// </summary>
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            lock (@lock)
            {
                // Prepares the delegate's target ahead of time so it can run inside the
                // constrained region at unload without JIT work.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            lock (@lock)
            {
                // Enumerating a Stack goes from top to bottom, so the last handler added runs
                // first; handlers are not popped.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
        }
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException
        : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
