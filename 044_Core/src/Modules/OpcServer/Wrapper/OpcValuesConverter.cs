/*
 * Turns values of enumerated OPC items into numbers and passes all other values through unchanged;
 * ConvertValues walks values and item types in parallel and calls ConvertToEnumValue for each
 * enumerated entry.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper
{
  public static class OpcValuesConverter
  {
    public static object ConvertToEnumValue(object value)
    {
      if (value == null)
        return 0u;

      try
      {
        if (value is int)
            return (int)value;
        else if (value is long)
            return (long)value;
        else
        {
            // Values other than int or long are unboxed as double; any other type throws and ends
            // at 0u, while 3.6 rounds to 4.
            var d = (long)Convert.ToInt64((double)value);
            return (uint) d;
        }
      }
      catch
      {
      }
      return 0u;
    }

    public static object[] ConvertValues(object[] values, ItemType[] itemTypes)
    {
      if (values == null)
        return values;

      // On missing or mismatched types the same input array is returned, not a copy.
      if (itemTypes == null || values.Length != itemTypes.Length)
        return values;

      List<object> return_values = new List<object>();
      
      for (int i = 0; i < values.Length; i++)
      {
        if (itemTypes[i] == ItemType.Enumerated)
        {
          return_values.Add(ConvertToEnumValue(values[i]));
        }
        else
        {
          return_values.Add(values[i]);
        }
      }

      return return_values.ToArray();
    }
  }
}
