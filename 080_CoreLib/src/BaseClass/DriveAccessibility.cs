/*
 * Pairs an accessibility flag with an optional description and converts explicitly from bool and
 * implicitly to bool; the static constructor builds one shared accessible instance with an empty
 * description.
 */
namespace Core.Lib.BaseClass
{
    public partial class DriveAccessibility
    {
        private static readonly DriveAccessibility UnlockedInstance;
        private readonly string description;

        public DriveAccessibility(bool accessible)
            : this(accessible, string.Empty)
        {
        }

        public DriveAccessibility(bool accessible, string description)
        {
            IsAccessible = accessible;
            this.description = description;
        }

        public static DriveAccessibility Unlocked => UnlockedInstance;

        public string Description => description;

        public bool IsAccessible { get; }

        public static explicit operator DriveAccessibility(bool value) => new DriveAccessibility(value);

        /// <summary>
        /// Converting a null reference throws NullReferenceException, since IsAccessible is read
        /// without a check.
        /// </summary>
        public static implicit operator bool(DriveAccessibility value) => value.IsAccessible;

        /// <summary>
        /// Instances from the one-argument constructor print as an empty string.
        /// </summary>
        public override string ToString() => Description;

        static DriveAccessibility()
        {
            UnlockedInstance = new DriveAccessibility(true);
        }
    }
}
