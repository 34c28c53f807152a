/*
 * Supplies designer drop-down values for a command property. It asks the context for
 * IExtenderListService, takes the first CommandExtender among the extender providers, and lists
 * the names of the fields of that extender's CommandSource type. The values are offered but not
 * enforced, so other text can still be entered.
 */
using DRAVEVIO.DriveStartup.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;

namespace DriveStartup.Converters
{
  internal class CommandSourceConverter : TypeConverter
  {
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext c)
    {
      // With no context, no service, no CommandExtender or a null CommandSource, the method falls
      // through to an empty list.
      if (c != null)
      {
        IExtenderListService service = CommandSourceConverter.GetService(c, CommandSourceConverter.GetTypeFromHandle(typeof (IExtenderListService).TypeHandle)) as IExtenderListService;
        if (service != null)
        {
          CommandExtender commandExtender = Enumerable.FirstOrDefault<CommandExtender>(Enumerable.OfType<CommandExtender>((IEnumerable) CommandSourceConverter.GetExtenderProviders(service)));
          if (commandExtender != null && CommandSourceConverter.TypesDiffer(CommandSourceConverter.GetCommandSource(commandExtender), null))
            return new TypeConverter.StandardValuesCollection(Enumerable.ToArray<string>(Enumerable.Select<FieldInfo, string>(CommandSourceConverter.GetCommandSource(commandExtender).GetFields(), f => f.Name)));
        }
      }
      return new TypeConverter.StandardValuesCollection(new string[0]);
    }

    /// <summary>
    /// Returning false allows typed values that are not in the list.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext c) => false;

    public override bool GetStandardValuesSupported(ITypeDescriptorContext c) => true;

    internal static Type GetTypeFromHandle(RuntimeTypeHandle c) => Type.GetTypeFromHandle(c);

    internal static object GetService(object c, Type e) => ((IServiceProvider) c).GetService(e);

    internal static object GetExtenderProviders(object c) => ((IExtenderListService) c).GetExtenderProviders();

    internal static Type GetCommandSource(object c) => ((CommandExtender) c).CommandSource;

    internal static bool TypesDiffer(Type c, Type e) => c != e;
  }
}
