using System.Windows.Input;

namespace EthernetScannerTool
{
    public class CharChecker : ICharChecker
    {
        #region Public Methods

        /// <summary>
        ///     Checks numeric change from the text composition event args.
        /// </summary>
        /// <param name="e">It is an argument event passed for checking numeric characters.</param>
        /// <returns>returns false or true.</returns>
        public bool IsNumericChange(TextCompositionEventArgs e)
        {
            // Only the first character of a composition is tested. A null event or empty text
            // counts as not numeric.
            return e != null && !string.IsNullOrEmpty(e.Text) && IsNumericCharacter(e.Text[0]);
        }
        internal static bool IsNumericCharacter(char character)
        {
            // char.IsDigit accepts any Unicode decimal digit, not only ASCII 0 to 9.
            return char.IsDigit(character);
        }

        #endregion
    }
}
