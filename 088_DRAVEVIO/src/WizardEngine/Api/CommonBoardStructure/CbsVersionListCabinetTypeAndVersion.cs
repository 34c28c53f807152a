using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
	/// <summary>
	/// Common board structure list version cabinet type class.
	/// </summary>
	public class CbsVersionListCabinetType : ICloneable
	{
		private string m_id;
		private List<CbsVersionListCabinet> m_cabinets;
		private string m_name;

		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		public virtual string Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		/// <summary>
		/// Gets or sets the cabinets.
		/// </summary>
		[XmlArrayItem("Cabinet")]
		[XmlArray("Cabinets")]
		public virtual List<CbsVersionListCabinet> Cabinets
		{
			get { return m_cabinets; }
			set { m_cabinets = value; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public virtual string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CbsVersionListCabinetType"/> class.
		/// </summary>
		public CbsVersionListCabinetType()
		{
			// Starts every field non-null so that Clone can add straight into the new instance's
			// Cabinets list and an object built by XmlSerializer has a list even when the XML has
			// no Cabinets element.
			Id = string.Empty;
			Cabinets = new List<CbsVersionListCabinet>();
			Name = string.Empty;
		}

        /// <summary>
		/// Clones this instance.
		/// </summary>
		public virtual object Clone()
		{
			// Id and Name are strings, so copying the references is enough. Only the cabinet list
			// needs element-by-element copying.
			var result = new CbsVersionListCabinetType();
			result.Id = Id;
			// Each cabinet is cloned, so editing the copy's cabinets leaves the original alone. A
			// null Cabinets list or a null entry in it throws here.
			result.Cabinets.AddRange(Cabinets.Select(x => (CbsVersionListCabinet)x.Clone()));
			result.Name = Name;
			return result;
		}
	}

	/// <summary>
	/// Common board structure list version class.
	/// </summary>
	public class CbsVersionListVersion : ICloneable
	{
		private string m_id;
		private bool m_defaultVersion;
		private string m_value;
		private bool m_visible;

		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		public virtual string Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this 
		/// <see cref="CbsVersionListVersion"/> is default version.
		/// </summary>
		/// <value><c>true</c> if default version; otherwise, <c>false</c>.</value>
		public virtual bool DefaultVersion
		{
			get { return m_defaultVersion; }
			set { m_defaultVersion = value; }
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public virtual string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this 
		/// <see cref="CbsVersionListVersion"/> is visible.
		/// </summary>
		public virtual bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CbsVersionListVersion"/> class.
		/// </summary>
		public CbsVersionListVersion()
		{
			Id = string.Empty;
			// New versions start hidden and not marked as the default until the caller or the XML
			// sets these flags.
			DefaultVersion = false;
			Value = string.Empty;
			Visible = false;
		}

        /// <summary>
		/// Clones this instance.
		/// </summary>
		public virtual object Clone()
		{
			// Every field is a string or a bool, so copying the fields gives a fully independent
			// copy.
			var result = new CbsVersionListVersion();
			result.Id = Id;
			result.DefaultVersion = DefaultVersion;
			result.Value = Value;
			result.Visible = Visible;
			return result;
		}
	}
}
