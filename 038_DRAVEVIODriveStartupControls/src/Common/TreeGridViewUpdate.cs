using System;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// This class allows the user to control updates made to the <see cref="TreeGridView"/>.
    /// </summary>
    /// <developerNote>
    /// /!\ WARNING /!\
    /// This is a disposable class: the using() statement must be applied only to wrap the code which requires the TreeGridView updates to be stopped
    /// </developerNote>
    public sealed class TreeGridViewUpdate : IDisposable
    {
        private readonly TreeGridView _mParentTreeGridView;
        private bool _mDisposed = false;

        /// <summary>
        /// Redraws are paused from construction onward; a null grid gives a scope that does nothing
        /// when disposed.
        /// </summary>
        public TreeGridViewUpdate( TreeGridView tgv )
        {
            if ( tgv != null )
            {
                _mParentTreeGridView = tgv;
                _mParentTreeGridView.BeginUpdate();
            }
        }

        private void Dispose(bool disposing)
        {
            // The flag guarantees EndUpdate runs at most once, even if Dispose is called more than
            // once, so BeginUpdate and EndUpdate stay paired.
            if ( _mDisposed == false )
            {
                if ( disposing == true )
                {
                    if ( _mParentTreeGridView != null )
                        _mParentTreeGridView.EndUpdate();
                }
                _mDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose( true );
        }
    }
}
