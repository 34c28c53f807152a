using System;
using System.Linq;

namespace DRAVEVIO.CommonUX.Utils
{
  /// <summary>
  /// Attribute used to tag <c>to be hidden from documentation</c> members and classes.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
  public class HideFromDocumentationAttribute: Attribute
  {
  }
}
