/*
 * Event arguments that carry a Guid identifier, with a generic subclass adding a typed payload;
 * the subclass passes the identifier up to the base constructor, which stores it.
 */
using System;

namespace Core.Lib.Events
{
    public class IdentifiableEventArgs<T> : IdentifiableEventArgs
    {
        private readonly T _payload;

        public IdentifiableEventArgs(Guid identifier, T payload)
            : base(identifier)
        {
            _payload = payload;
        }

        public T Payload => _payload;
    }

    public class IdentifiableEventArgs : EventArgs
    {
        private readonly Guid _identifier;

        public IdentifiableEventArgs(Guid identifier)
        {
            _identifier = identifier;
        }

        public Guid Identifier => _identifier;
    }
}
