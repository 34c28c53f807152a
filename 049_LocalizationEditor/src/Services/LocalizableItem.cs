/*
 * Defines the help text, identifier and main name shared by the localizable item types.
 */
namespace LocalizationEditor.Services
{
    public abstract class LocalizableItem
    {
        #region Properties

        public Translation Help { get; set; }

        public string Identifier { get; set; }

        public Translation MainName { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Gives each item fresh translations and an empty identifier, so none start null.
        /// </summary>
        protected LocalizableItem()
        {
            Help = new Translation();
            Identifier = string.Empty;
            MainName = new Translation();
        }

        #endregion
    }
}
