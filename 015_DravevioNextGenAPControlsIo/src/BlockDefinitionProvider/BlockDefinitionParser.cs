/*
 * Reads a block definition, given either as a raw block definition stream or wrapped in a UFF
 * container, into header values and typed list collections. ReadFile opens a path and hands the
 * stream to ReadStream. ReadStream keeps a byte copy of the whole input to return, tries the UFF
 * route through GetBlockDefinition, and on any exception reparses the original stream as raw data.
 * ParseStream fills the header and routes each list to its collection by type code, while
 * ParseVersion reads only the leading version. ApEngineVersion must be set before parsing because
 * it decides the header layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities;
using UffTool.UffSections;

namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider
{
	public class BlockDefinitionParser
	{
		public uint Version { get; internal set;}

		public uint MemSize { get; internal set;}

		public ushort BlockLimit { get; internal set; }

		public byte StateLimit { get; internal set;}

		public byte ApConfig { get; internal set;}

		public uint Reserved { get; internal set;}

		public ushort ListCount { get; internal set; }

		public Outputs Outputs { get; internal set; }

		public Inputs Inputs { get; internal set; }

		public States States { get; internal set; }

		public Blocks BooleanBlocks { get; internal set; }

		public Blocks NumericBlocks { get; internal set; }

		public Groups BlockGroups { get; internal set; }

		public Groups OutputGroups { get; internal set; }

		public Groups InputGroups { get; internal set; }

		public BlockDefinitionParser()
		{
			// Stays false unless a parse reads the extended header; a parse without that header
			// leaves this and the other extended fields at their earlier values.
			SequenceProgrammingSupported = false;
		}

		#region Block Definition v2 and above

		/// <summary>
		/// Not read from the data: callers set it before parsing, and when BinaryHelper.GetMajor
		/// gives 2 or more, ParseStream reads eight extra header bytes.
		/// </summary>
		public uint ApEngineVersion { get; set; }

		public bool SequenceProgrammingSupported { get; private set; }
		#endregion

		/// <summary>
		/// Parse a block definition file
		/// </summary>
		/// <param name="filePath">Path with extension to block definition file</param>
		public byte[] ReadFile(string filePath)
		{
			FileStream fileStream = null;
			// A missing path fails before any stream is opened; once opened, the finally block
			// disposes the stream even if parsing throws.
			if (File.Exists(filePath))
			{
				fileStream = File.OpenRead(filePath);
			}
			else
			{
				throw new FileNotFoundException("File not found");
			}

			try
			{
				return ReadStream(fileStream, false);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
				}
			}
		}

		/// <summary>
		/// Parse a block definition chunk from a uff stream or bdf stream
		/// If a uff stream, the first found block definition chunk will be parsed
		/// </summary>
		/// <param name="stream">Stream containing unparsed block definition data. Both ufffile and bdffile format is supported</param>
		public byte[] ReadStream(Stream stream, bool parseOnlyVersion = false)
		{
			byte[] result = null;
			using (MemoryStream memorystream = new MemoryStream())
			{
				// The returned array is this full copy of the input, not the extracted block
				// definition; resetting Position needs a seekable stream.
				stream.CopyTo(memorystream);
				result = memorystream.ToArray();
				stream.Position = 0;
			}
			try
			{
				// GetBlockDefinition returns null when no matching section exists, which makes the
				// MemoryStream constructor throw and sends control to the raw fallback.
				using (MemoryStream memorystream = new MemoryStream(GetBlockDefinition(stream)))
				{
					if (parseOnlyVersion)
					{
						ParseVersion(memorystream);
					}
					else
					{
						ParseStream(memorystream);
					}
				}
			}
			catch
			{
				// Any failure above, from UFF deserialization through parsing, leads to a second
				// attempt that reads the input as a plain block definition. The BinaryReader in
				// the parse methods disposes the stream it wraps, so this path closes the caller's
				// stream.
				try
				{
					stream.Position = 0;
					if (parseOnlyVersion)
					{
						ParseVersion(stream);
					}
					else
					{
						ParseStream(stream);
					}
				}
				catch (Exception e)
				{
					throw new Exception("Unable to parse block definition file", e);
				}
			}

			return result;
		}

		private byte[] GetBlockDefinition(Stream b)
		{
			byte[] result = null;
			UffContainer container = new UffContainer();
			// Uses the payload of the first UffEndAndNonUffData section, inflated with zlib when
			// it is flagged as compressed, and ignores later sections.
			foreach (UFFBase section in container.DeSerialize(b, true))
			{
				var blockDefinitionStream = section as UffEndAndNonUffData;
				if (blockDefinitionStream != null)
				{
					try
					{
						if (blockDefinitionStream.IsCompressed)
						{
							result = Ionic.Zlib.ZlibStream.UncompressBuffer(blockDefinitionStream.UncompressedPayload.ToArray());
						}
						else
						{
							result = blockDefinitionStream.UncompressedPayload.ToArray();
						}
						break;
					}
					catch (Exception e)
					{
						throw new Exception("Error uncompressing Block Definition section, " + e.Message);
					}
				}
			}

			return result;
		}

		void ParseStream(Stream b)
		{
			using (BinaryReader r = new BinaryReader(b))
			{
				if (r.BaseStream.Length == 0)
				{
					throw new Exception("Data is empty");
				}

				Version = r.ReadUInt32();
				MemSize = r.ReadUInt32();
				// With a major of 2 the header is 4 bytes Version, 4 MemSize, 2 BlockLimit, 1
				// StateLimit, 1 ApConfig and 4 Reserved, so ListCount sits at offset 16; below 2
				// it sits at offset 8.
				if (BinaryHelper.GetMajor(ApEngineVersion) >= 2)
				{
					BlockLimit = r.ReadUInt16();
					StateLimit = r.ReadByte();
					ApConfig = r.ReadByte();
					SequenceProgrammingSupported = BinaryHelper.GetBit(ApConfig, 0);
					Reserved = r.ReadUInt32();
				}
				ListCount = r.ReadUInt16();

				// Each collection is replaced before the lists are read, so a list type missing
				// from the data leaves a freshly constructed collection rather than one from an
				// earlier parse.
				Outputs = new Outputs();
				Inputs = new Inputs();
				BooleanBlocks = new Blocks();
				NumericBlocks = new Blocks();
				States = new States();
				InputGroups = new Groups();
				OutputGroups = new Groups();
				BlockGroups = new Groups();

				for (ushort i = 0; i < ListCount; i++)
				{
					// List types without a case here (Variables, Comments, Parameters, or unknown
					// values) are skipped whole: their count, their size, and that many bytes.
					BlockDefinitionParser.ListType t = (BlockDefinitionParser.ListType)r.ReadUInt16();
					switch (t)
					{
						case BlockDefinitionParser.ListType.Outputs:
							Outputs.ListType = t;
							Outputs.Parse(r);
							break;
						case BlockDefinitionParser.ListType.Inputs:
							Inputs.ListType = t;
							Inputs.Parse(r);
							break;
						case BlockDefinitionParser.ListType.BooleanBlocks:
							BooleanBlocks.ListType = t;
							BooleanBlocks.Parse(r);
							break;
						case BlockDefinitionParser.ListType.NumericBlocks:
							NumericBlocks.ListType = t;
							NumericBlocks.Parse(r);
							break;
						case BlockDefinitionParser.ListType.SequenceStates:
							States.ListType = t;
							States.Parse(r);
							break;
						case BlockDefinitionParser.ListType.InputGroups:
							InputGroups.ListType = t;
							InputGroups.Parse(r);
							break;
						case BlockDefinitionParser.ListType.OutputGroups:
							OutputGroups.ListType = t;
							OutputGroups.Parse(r);
							break;
						case BlockDefinitionParser.ListType.BlockGroups:
							BlockGroups.ListType = t;
							BlockGroups.Parse(r);
							break;
						default:
							r.ReadUInt16();
							for (uint size = r.ReadUInt32(); size > 0; size--)
							{
								r.ReadByte();
							}
							break;
					}
				}

				// Fewer than four leftover bytes are accepted only as zero padding: three zero
				// bytes pass, while four zero bytes or any nonzero byte throw.
				if (r.BaseStream.Position != r.BaseStream.Length)
				{
					if (r.BaseStream.Length - r.BaseStream.Position >= 4)
					{
						throw new Exception("Unexpected data after block definition lists");
					}
					long remaining = r.BaseStream.Length - r.BaseStream.Position;
					for (long j = 0; j < remaining; j++)
					{
						if (r.ReadByte() != 0)
						{
							throw new Exception("Unexpected data after block definition lists");
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads just the leading 32-bit Version and leaves every other property untouched; the
		/// BinaryReader disposes the given stream.
		/// </summary>
		public void ParseVersion(Stream stream)
		{
			using (BinaryReader r = new BinaryReader(stream))
			{
				if (r.BaseStream.Length == 0)
				{
					throw new Exception("Data is empty");
				}

				Version = r.ReadUInt32();
			}
		}

		#region ParserType
		/// <summary>
		/// Codes for the 16-bit value read at the start of each list; Variables, Comments and
		/// Parameters have no case in ParseStream and are skipped.
		/// </summary>
		public enum ListType : ushort
		{
			Outputs = 0,
			Inputs = 1,
			BooleanBlocks = 2,
			NumericBlocks = 3,
			SequenceStates = 4,
			Variables = 5,
			Comments = 6,
			Parameters = 7,
			BlockGroups = 8,
			OutputGroups = 9,
			InputGroups = 10
		};

		public enum TextType : byte
		{
			TextID32 = 0,
			TextID64 = 1,
			UTF8 = 2,
			TextID32andUTF8 = 3,
			TextID64andUTF8 = 4
		}
		#endregion
	}
}
