/*
 * Fills the public static delegate fields of a type with delegates. The type is resolved by
 * metadata token from this assembly's manifest module, and each delegate is created from a method
 * also found by token.
 */
using System;
using System.Reflection;
using System.Windows;
namespace DelegateBinding
{
	internal class DelegateFieldBinder
	{
		internal static Module module;

		static DelegateFieldBinder()
		{
			module = typeof(DelegateFieldBinder).Assembly.ManifestModule;
		}

		internal static void BindFields(int typeToken)
		{
			// The incoming token is offset by a fixed constant before resolving, and each field's
			// own token, shifted by another constant, picks the method bound to that field.
			Type type = module.ResolveType(33554432 + typeToken);
			FieldInfo[] fields = type.GetFields();
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				MethodInfo method = (MethodInfo)module.ResolveMethod(field.MetadataToken + 100663296);
				// The delegate has the resolved type itself, and the null target in SetValue
				// requires the fields to be static.
				field.SetValue(null, (MulticastDelegate)Delegate.CreateDelegate(type, method));
			}
		}

		internal delegate void ObjectCallback(object o);
	}
}
