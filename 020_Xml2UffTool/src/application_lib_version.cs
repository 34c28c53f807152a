using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[Serializable]
[XmlRoot(Namespace = "http://fi.dravevio.com/schemas/drives/Codesys/2010/09/15", IsNullable = false)]
[XmlType(AnonymousType = true, Namespace = "http://fi.dravevio.com/schemas/drives/Codesys/2010/09/15")]
[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("xsd", "4.0.30319.1")]
public partial class application_lib_version
{
	private string[] librariesField;

	[XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	[XmlArrayItem("lib_item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
	public string[] libraries
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return librariesField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			librariesField = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public application_lib_version()
	{
		InitializeRuntime();
		XrQCy3B9dhv32PXqr6R(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool AlwaysTrue()
	{
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool AlwaysFalse()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void InitializeRuntime()
	{
		cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.VHNNZ0sznHmnD();
	}
}
