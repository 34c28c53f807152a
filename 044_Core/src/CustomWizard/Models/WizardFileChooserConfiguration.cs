using System;
using Core.CustomWizard.Models;

namespace Core.CustomWizard.Models
{
    /// <summary>
    /// Configuration of a file chooser component.
    /// </summary>
    public class WizardFileChooserConfiguration : WizardComponentConfiguration, IEquatable<WizardFileChooserConfiguration>
    {
        /// <summary>
        /// Gets or sets the OldValue
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// Gibt eine Kopie dieses Objekts zurück.
        /// </summary>
        /// <returns> Eine Kopie dieses Objekts </returns>
        public override object Clone()
        {
            // The shared Empty component is returned rather than copied, the same rule the wizard
            // configuration uses for its own Empty.
            if (ReferenceEquals(this, WizardComponentConfiguration.Empty))
            {
                return WizardComponentConfiguration.Empty;
            }

            // OldValue is set on the copy first; CopyProperties then fills in the properties
            // inherited from the base configuration.
            WizardFileChooserConfiguration fileChooserCopy = new WizardFileChooserConfiguration();

            fileChooserCopy.OldValue = this.OldValue;

            this.CopyProperties(fileChooserCopy);

            return fileChooserCopy;
        }

        /// <summary>
        /// Überprüft, ob das angegebene Objekt mit dieser Instanz gleich ist.
        /// </summary>
        /// <param name="obj">Das Objekt, das mit dieser Instanz verglichen werden soll..</param>
        /// <returns>
        /// True, wenn das angegebene Objekt mit dieser Instanz übereinstimmt, andernfalls falsch
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as WizardFileChooserConfiguration);
        }

        /// <summary>
        /// Überprüft, ob das angegebene Objekt mit dieser Instanz gleich ist.
        /// </summary>
        /// <param name="other">Das Objekt, das mit dieser Instanz verglichen werden soll..</param>
        /// <returns>
        /// True, wenn das angegebene Objekt mit dieser Instanz übereinstimmt, andernfalls falsch
        /// </returns>
        public bool Equals(WizardFileChooserConfiguration other)
        {
            // The base comparison must pass before other is used, so it decides what happens with
            // a null or mismatched argument.
            if (base.Equals(other) == false)
            {
                return false;
            }

            // Compared ordinally and case-sensitively, and two null values count as equal.
            return this.OldValue == other.OldValue;
        }

        /// <summary>
        /// Liefert den Hash-Wert für diese Instanz.
        /// </summary>
        /// <returns>
        /// Ein 32-Bit-Zeichenfolgen-Hash-Code.
        /// </returns>
        public override int GetHashCode()
        {
            // Mixes the base hash with OldValue; a null OldValue adds 0. With a base hash of 5 and
            // no OldValue: (391+5)*23 = 9108. Overflow wraps.
            return (unchecked((17 * 23) + base.GetHashCode()) * 23) + (this.OldValue?.GetHashCode() ?? 0);
        }
    }
}
