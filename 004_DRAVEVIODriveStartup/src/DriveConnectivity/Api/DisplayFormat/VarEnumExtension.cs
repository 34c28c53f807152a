/*
 * Maps a COM VARTYPE code to the .NET type that holds its value, covering listed scalar types and
 * those same element types combined with the VT_ARRAY flag.
 */
using System;
using System.Runtime.InteropServices;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
	/// <summary>
	/// VarEnum Extension
	/// https://msdn.microsoft.com/en-us/library/system.runtime.interopservices.varenum(v=vs.110).aspx
	/// </summary>
	public static class VarEnumExtension
	{
		/// <summary>
		/// Gets the underlying system type for the specified VARTYPE.
		/// </summary>
		/// <param name="input">The VARTYPE whose underlying system type is to be determined.</param>
		public static Type GetSystemType(this VarEnum input)
		{
			// The switch compares the whole value, so a VARTYPE carrying any other flag, such as
			// VT_BYREF, or any unlisted type matches no case and reaches the default branch.
			switch (input)
			{
				// VT_EMPTY gives null instead of a Type, so callers must allow for a null result.
				case VarEnum.VT_EMPTY: return null;
				case VarEnum.VT_I1: return typeof(sbyte);
				case VarEnum.VT_UI1: return typeof(byte);
				case VarEnum.VT_I2: return typeof(short);
				case VarEnum.VT_UI2: return typeof(ushort);
				case VarEnum.VT_I4: return typeof(int);
				case VarEnum.VT_UI4: return typeof(uint);
				case VarEnum.VT_I8: return typeof(long);
				case VarEnum.VT_UI8: return typeof(ulong);
				case VarEnum.VT_R4: return typeof(float);
				case VarEnum.VT_R8: return typeof(double);
				case VarEnum.VT_CY: return typeof(decimal);
				case VarEnum.VT_BOOL: return typeof(bool);
				case VarEnum.VT_DATE: return typeof(DateTime);
				case VarEnum.VT_BSTR: return typeof(string);

				// Array cases are the element VARTYPE OR'd with the VT_ARRAY flag and map to a
				// one-dimensional array of the scalar type; for example, VT_ARRAY | VT_I4 gives
				// int[].
				case VarEnum.VT_ARRAY | VarEnum.VT_I1: return typeof(sbyte[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_UI1: return typeof(byte[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_I2: return typeof(short[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_UI2: return typeof(ushort[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_I4: return typeof(int[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_UI4: return typeof(uint[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_I8: return typeof(long[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_UI8: return typeof(ulong[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_R4: return typeof(float[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_R8: return typeof(double[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_CY: return typeof(decimal[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_BOOL: return typeof(bool[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_DATE: return typeof(DateTime[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_BSTR: return typeof(string[]);
				case VarEnum.VT_ARRAY | VarEnum.VT_VARIANT: return typeof(object[]);
				case VarEnum.VT_VARIANT: return typeof(int);
				// Unmatched inputs raise ArgumentException rather than returning null, so null
				// always means VT_EMPTY.
				default: throw new ArgumentException("Unknown VarType");
			}

		}
	}
}
