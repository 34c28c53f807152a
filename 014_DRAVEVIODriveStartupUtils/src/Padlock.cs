/*
 * Sets a flag until the returned handle is disposed, so callers can wrap work in a using block and
 * check IsLocked in the meantime.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils {
    public class Padlock {
        private bool _isLocked;
        public bool IsLocked => _isLocked;
        public IDisposable Lock() {
            _isLocked = true;
            return new Releaser(this);
        }
        private class Releaser : IDisposable {
            private object _owner;
            public Releaser(Padlock owner) {
                _owner = owner;
            }
            public void Dispose() {
                if (_owner != null) {
                    GC.SuppressFinalize(this);
                    ((Padlock)_owner)._isLocked = false;
                    // Dropping the owner makes any later Dispose call do nothing.
                    _owner = null;
                }
            }
        }
    }
}
