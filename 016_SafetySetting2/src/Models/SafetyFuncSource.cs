/*
 * Names the source of safety functions: FSO, Drive or Undefined, valued 0 to 2.
 */
namespace SafetySetting2.Models
{
    public enum SafetyFuncSource
    {
        FSO,
        Drive,
        Undefined
    }
}
