namespace Core.Lib.Events
{
    using System;

    /// <summary>
    /// An extended <see cref="EventArgs" /> class. It provides the means to identify the event.
    /// </summary>
    /// <typeparam name="T"> The type of the payload. </typeparam>
    public class IdentifiableEventArgs<T> : IdentifiableEventArgs
    {
        /// <summary>
        /// Readonly, so the payload reference cannot be replaced after construction, though a
        /// mutable payload itself can still change.
        /// </summary>
        private readonly T payload;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifiableEventArgs{T}" /> class.
        /// </summary>
        /// <param name="identifier">
        /// The identifier. Normally this would be some random identifier unique to the event. The
        /// subscribing objects should check this before responding.
        /// </param>
        /// <param name="payload"> The payload. </param>
        public IdentifiableEventArgs(Guid identifier, T payload) : base(identifier)
        {
            // Any T is accepted, including null or default values; nothing is validated here.
            this.payload = payload;
        }

        /// <summary>
        /// Gets the event payload.
        /// </summary>
        public T Payload => this.payload;
    }

    /// <summary>
    /// An extended <see cref="EventArgs" /> class. It provides the means to identify the event.
    /// </summary>
    public class IdentifiableEventArgs : EventArgs
    {
        /// <summary>
        /// Subscribers compare this identifier with the one they expect before acting, so unrelated
        /// publications of the same event are ignored.
        /// </summary>
        private readonly Guid identifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifiableEventArgs" /> class.
        /// </summary>
        /// <param name="identifier">
        /// The identifier. Normally this would be some random identifier unique to the event. The
        /// subscribing objects should check this before responding.
        /// </param>
        public IdentifiableEventArgs(Guid identifier)
        {
            // Guid.Empty is accepted as is; generating a unique value is left to the caller.
            this.identifier = identifier;
        }

        /// <summary>
        /// Gets the event identifier.
        /// </summary>
        public Guid Identifier => this.identifier;
    }
}
