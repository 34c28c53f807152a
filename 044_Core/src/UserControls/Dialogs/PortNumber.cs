namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Container class for serial port name and number.
    /// </summary>
    public class PortNumber
    {
        /// <summary>
        /// store the port name.
        /// </summary>
        private string name;

        /// <summary>
        /// store the port number.
        /// </summary>
        private int number;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortNumber"/> class.
        /// </summary>
        /// <param name="name">name of the port.</param>
        public PortNumber(string name)
        {
            this.Name = name;
            // Name has to be set first because the number is parsed from it.
            this.Number = this.FindNumberInName();
        }

        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the number of the port.
        /// </summary>
        public int Number
        {
            get { return this.number; }
            set { this.number = value; }
        }

        /// <summary>
        /// Find the absolute number in the port name.
        /// </summary>
        /// <returns>return an int containing the number.</returns>
        private int FindNumberInName()
        {
            // Gathers every digit in the name, even when they are not next to each other, so
            // "A1B2" gives 12.
            string digits = string.Empty;
            int length = this.Name.Length;
            for (int i = 0; i < length; i++)
            {
                var letter = this.Name[i];
                if (char.IsDigit(letter))
                {
                    digits += letter;
                }
            }

            // When the name holds no digits, or too many to fit in an int, TryParse fails and the
            // result is 0.
            int.TryParse(digits, out int number);
            return number;
        }
    }
}
