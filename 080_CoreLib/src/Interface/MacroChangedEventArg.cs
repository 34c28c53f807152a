/*
 * Holds one macro name string, set by the constructor and still writable afterwards.
 */
namespace Core.Lib.Interface
{
  public class MacroChangedEventArg
  {
    public string Macroname { get; set; }

    public MacroChangedEventArg(string macroname)
    {
      Macroname = macroname;
    }
  }
}
