/*
 * Holds one GarrotroWrapper, created at construction, and lets callers swap it for a fresh one
 * while notifying subscribers. Both the swap and disposal dispose the current wrapper, and Dispose
 * calls after the first do nothing.
 */
namespace Core.Lib.Garrotro
{
    using System;

    using GarrotroCommWrapper;

    public class GarrotroWrapperProvider : IGarrotroWrapperProvider, IDisposable
    {
        private bool isDisposed;

        public event EventHandler NewGarrotroWrapperHasBeenCreatedEvent;

        public GarrotroCommWrapper.GarrotroWrapper GarrotroWrapper { get; private set; }

        public GarrotroWrapperProvider()
        {
            this.GarrotroWrapper = new GarrotroWrapper();
        }

        /// <summary>
        /// Subscribers are raised only after the old wrapper is disposed and the new one assigned,
        /// so they must take the new instance from GarrotroWrapper.
        /// </summary>
        public void CreateNewWrapper()
        {
            if (this.GarrotroWrapper != null)
            {
                this.GarrotroWrapper.Dispose();
            }

            this.GarrotroWrapper = new GarrotroWrapper();

            // Copying the handler to a local stops it from turning null between the check and the
            // call if the last subscriber detaches meanwhile; the event arguments are passed as
            // null.
            var handler = this.NewGarrotroWrapperHasBeenCreatedEvent;
            if (handler is null)
            {
                return;
            }

            handler(this, null);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            // The wrapper is released only on the disposing path, and isDisposed is still set on
            // either path.
            if (disposing)
            {
                if (this.GarrotroWrapper != null)
                {
                    this.GarrotroWrapper.Dispose();
                }
            }

            this.isDisposed = true;
        }
    }
}
