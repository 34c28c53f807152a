/*
 * Builds toolbox entries for generic control types. Initialize lets the base class fill in the
 * type, then sets the display name from the generic arguments and the icon from the first
 * argument's toolbox bitmap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms;

[Serializable]
public class GenericTypeToolboxItem : ToolboxItem
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Initialize(Type type)
	{
		base.Initialize(type);
		SetDisplayName(type);
		SetBitmap(type);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Bitmap GetToolboxBitmap(Type type)
	{
		if (type == null)
		{
			return null;
		}
		// TypeDescriptor finds inherited attributes too; with no attribute the item's Bitmap ends
		// up null.
		ToolboxBitmapAttribute attribute = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxBitmapAttribute)];
		if (attribute == null)
		{
			return null;
		}
		return attribute.GetImage(type) as Bitmap;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string GetGenericDisplayName(Type type)
	{
		string name = string.Empty;
		if (type.IsGenericType)
		{
			Type[] arguments = type.GetGenericArguments();
			for (int i = 0; i < arguments.Length; i++)
			{
				Type argument = arguments[i];
				if (argument.IsSubclassOf(typeof(Control)))
				{
					// Only a DisplayNameAttribute declared on the argument itself counts, and the
					// first one found replaces the composed name.
					object[] attributes = argument.GetCustomAttributes(typeof(DisplayNameAttribute), false);
					if (attributes.Length != 0)
					{
						return ((DisplayNameAttribute)attributes[0]).DisplayName;
					}
				}
				name = name + argument.Name + DecodeString(78);
			}
		}
		// Cuts the arity suffix. For example, Foo`1 with argument Bar gives Bar, then the
		// DecodeString(78) text, then Foo. A name without a backtick makes Remove throw.
		return name + type.Name.Remove(type.Name.IndexOf('`'));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetBitmap(Type type)
	{
		// Only the first generic argument supplies the icon, so a non-generic type makes this
		// index throw.
		Type  argument = type.GetGenericArguments()[0];
		Bitmap = GetToolboxBitmap(argument);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void SetDisplayName(Type type)
	{
		DisplayName = GetGenericDisplayName(type);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string DecodeString(int id)
	{
		return (string)oC5qpQUJEP6TDFdin2.h85OQPrtbSFeEwibJ3.k04PeKrLlt(id);
	}
}
