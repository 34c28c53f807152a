/*
 * States of the sanity check: Stopped, Idle, Running and Ready, valued 0 to 3.
 */
namespace SafetySetting2.Models
{
    public enum SanityCheckState
    {
        Stopped,
        Idle,
        Running,
        Ready
    }
}
