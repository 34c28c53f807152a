/*
 * Checks, cleans and splits activation key text. KeyManager chains the steps: the input must match
 * keyMask, then KeyCleaner strips all whitespace, then KeySplitter cuts the result into blocks of
 * blocksize characters. Empty input or a failed step makes KeyManager return null.
 */
using System;
using System.Text.RegularExpressions;

namespace Core.Utils
{
    public class ActivationDialogHelper
    {
        public const int ProperKeyLength = 32;

        public static Regex keyCleaner = new Regex(@"\s");
        /// <summary>
        /// Accepts 8-character hex groups (digits or A–F in either case) separated by whitespace,
        /// and the text must end with a full group. Because the group before each whitespace is
        /// optional, leading or repeated whitespace also passes, e.g. " ABCD1234  00000000".
        /// </summary>
        public static Regex keyMask = new Regex(@"^((\d{8}|[A-Fa-f0-9]{8})?\s)*(\d{8}|[A-Fa-f0-9]{8})$");

        public static bool IsInputValid(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            return keyMask.IsMatch(text);
        }

        public static string KeyCleaner(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            string result = keyCleaner.Replace(text, "");

            if (string.IsNullOrEmpty(result))
                return null;

            return result;
        }

        public static string[] KeyManager(string text, uint blocksize)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            if (IsInputValid(text))
            {
                string key = KeyCleaner(text);

                if (string.IsNullOrEmpty(key))
                    return null;

                return KeySplitter(key, blocksize);
            }

            return null;
        }

        public static string[] KeySplitter(string text, uint blockSize)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            string[] result;

            // Ceiling division: 20 characters with blockSize 8 gives 20 % 8 = 4, so 3 slots, the
            // last one holding 4 characters.
            if (text.Length % blockSize != 0u)
                result = new string[(text.Length / blockSize) + 1];
            else
                result = new string[(text.Length / blockSize)];

            for (int i = 0, j = 0; i < text.Length; i++)
            {
                // A slot starts as null, and concatenating null with a character yields just that
                // character.
                result[j] += text[i];

                if (i % blockSize == (blockSize - 1))
                    j++;
            }

            return result;
        }
    }
}
