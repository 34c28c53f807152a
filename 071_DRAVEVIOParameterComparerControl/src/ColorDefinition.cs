using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.ParameterComparer.Controls
{
	/// <summary>
	/// One attribute's highlight colour and switch. Clone copies all three fields; the Attribute
	/// reference is shared, which is harmless since enum values are immutable.
	/// </summary>
	public class ColorDefinition : ICloneable
	{
		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		public Color Color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [enabled].
		/// </summary>
		public bool Enabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		/// <summary>
		/// Gets or sets the attribute.
		/// </summary>
		/// <value>
		/// The attribute.
		/// </value>
		[Browsable(false)]
		public Enum Attribute
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		/// <summary>
		/// Gets the name of the attribute.
		/// </summary>
		/// <value>
		/// The attribute name.
		/// </value>
		[DisplayName("Attribute")]
		public string AttributeName
		{
			// Throws NullReferenceException when Attribute is null, and the grid reads this for
			// every row.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Attribute.ToString(); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorDefinition"/> class.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <param name="color">The color.</param>
		/// <param name="enabled">if set to <see langword="true" /> [enabled].</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorDefinition(Enum attribute, Color color, bool enabled)
		{
			Attribute = attribute;
			Color = color;
			Enabled = enabled;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>Clone of this instance.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			// Later edits to the copy or the original leave the other unchanged.
			return new ColorDefinition(Attribute, Color, Enabled);
		}
	}
}
