/*
 * Holds a safety-parameter version section: a template version, a timestamp, a version number and
 * an 8-byte ASCII user name. The values come from the constructor or from DeSerialize, which reads
 * them in the same order that BuildClientData packs them into six ClientData words. Serialize
 * rebuilds ClientData from the current properties before the base class writes it. BuildNodeInfo
 * caches a text summary that NodeInfo and GetNode show, so it must run after the fields are set.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UffTool.UffSections
{
	public class UffSafetyParamVersion : UFFBase
	{
		public UffSafetyParamVersion(int templateVersion, DateTime dateAndTime, int version, string userName)
		{
			sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_VERSION;
			TemplateVersion = templateVersion;
			DateAndTime = dateAndTime;
			Version = version;
			// The name is set before BuildNodeInfo because the summary text includes UserName.
			SetUserName(userName);
			BuildNodeInfo();
		}

		private string strInfo;

		/// <summary>
		/// Fixed eight-byte, zero-padded ASCII buffer; BuildClientData packs it into ClientData[4]
		/// and [5].
		/// </summary>
		private readonly byte[] userNameBytes = new byte[8];

		private int _TemplateVersion;

		private DateTime _DateAndTime;

		private int _Version;

		private string _UserName;

		public int TemplateVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _TemplateVersion;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_TemplateVersion = value;
			}
		}

		public DateTime DateAndTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _DateAndTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_DateAndTime = value;
			}
		}

		public int Version
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Version;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_Version = value;
			}
		}

		public string UserName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _UserName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_UserName = value;
				if (value != null)
				{
					SetUserName(value);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Serialize(BinaryWriter writer)
		{
			// ClientData is rebuilt first so that property changes made after loading or
			// construction reach the base writer.
			BuildClientData();
			base.Serialize(writer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DeSerialize(BinaryReader reader)
		{
			int dayCount = 0;
			int secondsOfDay = 0;
			// Field order is template version, day count, seconds of day, version, then eight name
			// bytes, matching ClientData[0] to [5].
			TemplateVersion = reader.ReadInt32();
			dayCount = reader.ReadInt32();
			secondsOfDay = reader.ReadInt32();
			Version = reader.ReadInt32();
			for (int i = 0; i < 8; i++)
			{
				userNameBytes[i] = reader.ReadByte();
			}
			// Decodes all eight bytes, so zero padding stays in the string as trailing '\0'
			// characters.
			_UserName = Encoding.ASCII.GetString(userNameBytes);
			SetDateAndTime(dayCount, secondsOfDay);
			BuildNodeInfo();
			BuildClientData();
			base.DeSerialize(reader);
		}

		public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sectionType.ToString();
			}
		}

		public override string NodeInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return strInfo;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override UffTreeNode GetNode()
		{
			UffTreeNode uffTreeNode = new UffTreeNode(NodeName, "");
			// The section name is the parent node and the summary text is its single child.
			UffTreeNode uffTreeNode2 = new UffTreeNode("", NodeInfo);
			uffTreeNode.AddChildNode(uffTreeNode2);
			return uffTreeNode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetDateAndTime(int dayCount, int secondsOfDay)
		{
			// Day 0 is 1979-12-31, so dayCount 1 with secondsOfDay 3661 gives 1980-01-01 01:01:01.
			DateTime value = new DateTime(1979, 12, 31);
			DateTime dateTime = value.AddDays(dayCount);
			DateAndTime = dateTime.AddSeconds(secondsOfDay);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildNodeInfo()
		{
			strInfo = string.Concat(new string[]
			{
				"Template Version: ", TemplateVersion.ToString(), Environment.NewLine,
				"Date and Time: ", DateAndTime.ToString("yyyy-MM-dd HH:mm:ss"), Environment.NewLine,
				"Version: ", Version.ToString(), Environment.NewLine,
				"User Name: ", UserName
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildClientData()
		{
			int dayCount = default(int);
			DateTime date = DateAndTime;
			// The inverse of SetDateAndTime: whole days since 1979-12-31 from the date part, then
			// seconds from hour, minute and second, so milliseconds are dropped.
			TimeSpan timeSpan = new DateTime(date.Year, DateAndTime.Month, DateAndTime.Day) - new DateTime(1979, 12, 31);
			dayCount = timeSpan.Days;
			DateTime dateTime = DateAndTime;
			int secondsOfDay = dateTime.Hour * 3600 + DateAndTime.Minute * 60 + DateAndTime.Second;
			uint[] nameWords = new uint[2];
			// Little-endian packing: byte 0 is the low byte of word 0, so the name "AB" gives word
			// 0 = 0x4241 and word 1 = 0.
			nameWords[0] = userNameBytes[0];
			nameWords[0] |= (uint)userNameBytes[1] << 8;
			nameWords[0] |= (uint)userNameBytes[2] << 16;
			nameWords[0] |= (uint)userNameBytes[3] << 24;
			nameWords[1] = userNameBytes[4];
			nameWords[1] |= (uint)userNameBytes[5] << 8;
			nameWords[1] |= (uint)userNameBytes[6] << 16;
			nameWords[1] |= (uint)userNameBytes[7] << 24;
			ClientData = new uint[6];
			// GetBytes followed by ToUInt32 keeps the bit pattern of the signed int, so -1 is
			// stored as 0xFFFFFFFF.
			byte[] property_byte = BitConverter.GetBytes(TemplateVersion);
			ClientData[0] = BitConverter.ToUInt32(property_byte, 0);
			property_byte = BitConverter.GetBytes(dayCount);
			ClientData[1] = BitConverter.ToUInt32(property_byte, 0);
			property_byte = BitConverter.GetBytes(secondsOfDay);
			ClientData[2] = BitConverter.ToUInt32(property_byte, 0);
			property_byte = BitConverter.GetBytes(Version);
			ClientData[3] = BitConverter.ToUInt32(property_byte, 0);
			ClientData[4] = nameWords[0];
			ClientData[5] = nameWords[1];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetUserName(string p)
		{
			// A name of nine or more characters returns here, leaving the byte buffer and
			// _UserName as they were.
			if (p.Length >= 9)
			{
				return;
			}
			int byteIndex = 0;
			string userName = p;
			// Bytes past the name length are cleared, so a shorter name leaves no tail of the
			// earlier one.
			Array.Clear(userNameBytes, 0, userNameBytes.Length);
			for (int i = 0; i < userName.Length; i++)
			{
				char c = userName[i];
				if (c > '\u0080')
				{
					throw new ArgumentException("String contains unknown characters: " + p);
				}
				// Each character is written to one byte at the same index; the length check above
				// keeps the index within the eight bytes.
				userNameBytes[byteIndex++] = Convert.ToByte(c);
			}
			_UserName = p;
		}
	}
}
