using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    /// <summary>
    /// The i observable extensions.
    /// </summary>
    public static class IObservableExtensions
    {
        /// <summary>
        /// Buffers until inactive.
        /// </summary>
        /// <typeparam name="T"> </typeparam>
        /// <param name="stream"> The stream. </param>
        /// <param name="delay">  The delay. </param>
        /// <returns> The System.IObservable`1[T -&gt; System.Collections.Generic.IList`1[T -&gt; T]]. </returns>
        public static IObservable<IList<T>> BufferUntilInactive<T>(this IObservable<T> stream, TimeSpan delay)
        {
            // Throttle emits only after the stream stays quiet for the whole delay; each such
            // emission closes the current window.
            var closes = stream.Throttle(delay);

            // The stream is subscribed both here and by the throttle, so a cold source runs twice.
            // A trailing window with no quiet period is emitted only when the source completes.
            return stream.Window(() => closes).SelectMany(window => window.ToList());
        }
    }
}
