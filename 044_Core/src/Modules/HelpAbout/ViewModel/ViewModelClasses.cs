/*
 * Holds a port name with a number drawn from the digits in that name, and a language entry whose
 * locale and name both start empty.
 */
using System.Linq;


namespace Core.Modules.HelpAbout.ViewModel
{
    public class ComPortId
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ComPortId(string name)
        {
            Name = name;
            // Number is derived only here, so a later change to Name leaves it unchanged.
            Number = ExtractNumber(name);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ExtractNumber(string text)
        {
            // All digits are joined in order, so "COM12" gives 12 and "A1B2" also gives 12; no
            // digits, or too many to fit an int, gives 0.
            if (!int.TryParse(new string(text.Where(char.IsDigit).ToArray()), out var number))
            {
                return 0;
            }
            return number;
        }

        public string Name { get; set; }
        public int Number { get; set; }
    }

    public class DriveLanguage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DriveLanguage()
        {
            Locale = string.Empty;
            Name = string.Empty;
        }

        public string Locale { get; set; }
        public string Name { get; set; }
    }
}
