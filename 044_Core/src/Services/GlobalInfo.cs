/*
 * Process-wide static holders for the startup arguments and the global info object.
 */
using Core.Lib.Interface;

namespace Core.Services
{
    public static class GlobalInfo
    {
        private static IGlobalInfo _info;
        public static DriveComposerArguments Args { get; set; }

        public static IGlobalInfo Info
        {
            get => _info;
            // Only the first non-null assignment takes effect, and later sets are ignored.
            set
            {
                if (_info == null)
                {
                    _info = value;
                }
            }
        }
    }
}
