using System;
using System.ComponentModel;

namespace DRAVEVIO.CommonUX.Utils
{
  public static class EnumExtensions
  {
    /// <summary>
    /// Gets the description string value.
    /// </summary>
    /// <typeparam name="T">Generic parameter.</typeparam>
    /// <param name="val">Generic object.</param>
    /// <returns>Returns string.</returns>
    public static string ToDescriptionString<T>(this T val)
    {
      // Reads DescriptionAttribute from the enum field named by val, and returns empty when it has
      // none. A value naming no field, such as combined flags, makes GetField return null, and the
      // call throws.
      DescriptionAttribute[] attributes = (DescriptionAttribute[])val.GetType().GetField(val.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
      return attributes.Length > 0 ? attributes[0].Description : String.Empty;
    }
  }
}
