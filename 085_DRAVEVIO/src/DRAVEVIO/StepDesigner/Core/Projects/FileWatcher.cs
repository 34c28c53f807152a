/*
 * Watches one file on disk and forwards each change event to a single subscribed callback, passing
 * the watcher itself as the argument. Start checks the file, then aims the underlying
 * FileSystemWatcher at the file's directory with the file name as the filter and attaches the
 * handler. Stop and Dispose turn raising off and detach the handler. Subscribe can be called
 * before or after Start. A lock plus a disposed flag, checked both before and after taking the
 * lock, turns Start, Stop and Dispose into no-ops once disposal has happened.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.StepDesigner.Core.Api.Projects;

namespace DRAVEVIO.StepDesigner.Core.Projects
{
    public class FileWatcher : IFileWatcher, IDisposable
    {
        private readonly IFileSystem _fileSystem;
        private FileSystemWatcher _watcher;
        private readonly object _locker;
        private bool _isDisposed = false;
        private Action<IFileWatcher> _action;

        /// <summary>
        /// The disposed flag is tested first because Dispose sets _watcher to null, so reading it
        /// afterwards would fail.
        /// </summary>
        public bool Enabled { get { return !_isDisposed && _watcher.EnableRaisingEvents; } }


        public FileWatcher(IFileSystem fileSystem)
        {
            _locker = new object();
            _fileSystem = fileSystem;
            _watcher = new FileSystemWatcher();
        }

        /// <summary>
        /// Starts watching file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="filters">The filters.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.IO.FileNotFoundException"></exception>
        public void Start(string filePath, NotifyFilters filters)
        {
            if (filePath == null)
                throw new ArgumentNullException("No name has been specified for the file watcher.");

            if (!_fileSystem.File.Exists(filePath))
                throw new FileNotFoundException("File doesn't exist.", filePath);

            // The argument and existence checks above still throw after disposal; only from here
            // on does a disposed instance silently ignore the call.
            if (_isDisposed)
                return;

            lock (_locker)
            {
                if (_isDisposed)
                {
                    return;
                }

                // For a path such as "proj/a.step", the watcher observes directory "proj" with
                // filter "a.step", so only that file raises events.
                _watcher.Path = _fileSystem.Path.GetDirectoryName(filePath);
                _watcher.Filter = _fileSystem.Path.GetFileName(filePath);

                _watcher.NotifyFilter = filters;
                _watcher.Changed += OnChanged;
                _watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            if (_isDisposed)
                return;

            lock (_locker)
            {
                if (_isDisposed)
                    return;

                _watcher.EnableRaisingEvents = false;
                _watcher.Changed -= OnChanged;
            }
        }

        /// <summary>
        /// Subscribe listener for changes.
        /// </summary>
        /// <param name="action">The action to be called on a changed event.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void Subscribe(Action<IFileWatcher> action)
        {
            if (action == null)
                throw new ArgumentNullException("No action has been specified.");

            // Replaces any earlier action, so only the most recent listener is ever called.
            _action = action;
        }

        /// <summary>
        /// Called on changed file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.IO.FileSystemEventArgs"/> instance containing the event data.</param>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            // Changes that occur before Subscribe has set an action are dropped without notice.
            if (_action != null)
                _action(this);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            lock (_locker)
            {
                if (_isDisposed)
                    return;
                // The flag is set first so any caller that takes the lock afterwards returns early
                // instead of using the released watcher.
                _isDisposed = true;
                _watcher.EnableRaisingEvents = false;
                _watcher.Changed -= OnChanged;
                _watcher.Dispose();
                _watcher = null;
            }
        }
    }
}
