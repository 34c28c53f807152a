/*
 * The wizard's persisted settings, read through the single Default instance, with each property
 * stored in the base class under its own name. User-scoped values have setters and are kept per
 * user. The two application-scoped log values are read-only.
 */
using System.Configuration;
using System.Drawing;

namespace DRAVEVIO.DriveStartup.Properties
{
    /// <summary>
    /// The wizard's user settings: the shell's window place, where new projects go, the log, and
    /// the debug and admin switches.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that threads sharing Default do not read and write it
        /// at the same time.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AdminMode { get => (bool)this[nameof(AdminMode)]; set => this[nameof(AdminMode)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Debug { get => (bool)this[nameof(Debug)]; set => this[nameof(Debug)] = value; }

        /// <summary>
        /// An empty default means no project location has been chosen yet.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ProjectLocation { get => (string)this[nameof(ProjectLocation)]; set => this[nameof(ProjectLocation)] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool CreateProjectDirectory { get => (bool)this[nameof(CreateProjectDirectory)]; set => this[nameof(CreateProjectDirectory)] = value; }

        /// <summary>
        /// Application-scoped, so it has only a getter and the code cannot change it.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string LogDirectory => (string)this[nameof(LogDirectory)];

        [ApplicationScopedSetting, DefaultSettingValue("DriveStartup")]
        public string LogFilePattern => (string)this[nameof(LogFilePattern)];

        /// <summary>
        /// The default "20, 20" is converted to a Point with X 20 and Y 20.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("20, 20")]
        public Point Location { get => (Point)this[nameof(Location)]; set => this[nameof(Location)] = value; }

        /// <summary>
        /// The default "1024, 768" is converted to a Size with width 1024 and height 768.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1024, 768")]
        public Size Size { get => (Size)this[nameof(Size)]; set => this[nameof(Size)] = value; }

        /// <summary>The window state as its enum name (empty: not saved yet).</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string WindowState { get => (string)this[nameof(WindowState)]; set => this[nameof(WindowState)] = value; }
    }
}
