using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "4.0.30319.1")]
[DebuggerStepThrough]
[XmlType(AnonymousType = true, Namespace = "http://fi.dravevio.com/schemas/drives/Codesys/2010/09/15")]
[DesignerCategory("code")]
public partial class ParameterToVariableMappingItem
{
	private byte groupField;

	private byte parameterField;

	private byte variableSizeField;

	private byte areaIndexField;

	private int variableOffsetField;

	private ushort taskIdField;

	private ParameterToVariableMappingMappingItemMapping_direction mappingDirectionField;

	private ParameterToVariableMappingMappingItemMapping_type mappingTypeField;

	private byte bitNumberField;

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public byte group
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return groupField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			groupField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public byte parameter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return parameterField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			parameterField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public byte variable_size
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return variableSizeField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			variableSizeField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public byte area_index
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return areaIndexField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			areaIndexField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public int variable_offset
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return variableOffsetField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			variableOffsetField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public ushort task_id
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return taskIdField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			taskIdField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public ParameterToVariableMappingMappingItemMapping_direction mapping_direction
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mappingDirectionField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mappingDirectionField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public ParameterToVariableMappingMappingItemMapping_type mapping_type
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mappingTypeField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			mappingTypeField = value;
		}
	}

	[XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public byte bit_number
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return bitNumberField;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			bitNumberField = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ParameterToVariableMappingItem()
	{
		InitializeRuntime();
		u8EJSGsbyFZwtc8pt2b(this);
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
