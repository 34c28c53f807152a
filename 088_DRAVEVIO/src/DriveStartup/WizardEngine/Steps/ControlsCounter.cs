/*
 * Keeps one process-wide count, shared through static members, that any caller can raise or lower
 * atomically with Interlocked and read back as an integer.
 */
using System.Threading;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public class ControlsCounter
    {
        private static int _value;

        public static int Value
        {
            get { return _value; }
        }

        public static void Decrement()
        {
            Interlocked.Decrement(ref _value);
        }

        public static void Increment()
        {
            Interlocked.Increment(ref _value);
        }
    }
}
