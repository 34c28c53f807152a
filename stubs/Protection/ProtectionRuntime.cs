// Stands in for the licence protection runtime (namespace Protection) that Apps.EntryLevel calls.
// The check stays in force: no protection key is present here, so it always refuses.
using System;

namespace Protection
{
    public static class ProtectionRuntime
    {
        /// <summary>Starts the protection; without a licence it refuses.</summary>
        public static void Initialize()
        {
            throw new UnauthorizedAccessException("Not licensed.");
        }
    }
}
