/*
 * Loads a zipped offline safety-setting file and works out which safety parameters a wizard should
 * show. ReadOfflineFile checks every zip entry for zip slip, extracts the non-.txt entries to a
 * temp folder, then ReadSafetyFiles copies the SRE and SCD files into two memory streams,
 * deserializes them as UFF containers and passes their non-UFF payloads to AddInMemoryFile, which
 * parses tagged function lines into an FSO list and a Drive list. AnalyzeFunctions turns those
 * lists into matched functions and version-parameter group/index pairs. The XML parameter file is
 * then parsed into VisibleParameters_old, and RefreshSafetyParameterList filters it into
 * VisibleParameters. Unless a zip-slip check returned early, the extracted files are deleted last.
 */
namespace SafetySetting2.ViewModel
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Windows;
	using System.Xml;
	using Core.Lib.Files.Zip;
	using Core.Lib.Interface;
	using Core.Lib.Utils;
	using Ionic.Zip;
	using SafetySetting2.Models;
	using UffTool.UffSections;

	/// <summary>
	/// Owns two memory streams that are recreated on each load and closed by Dispose.
	/// </summary>
	public class SafetyWizardParameters : IDisposable
	{
		#region Constructors and Destructor

		public SafetyWizardParameters(IZipSlipChecker zipSlipChecker, ICustomLogger logger)
		{
			this.ListOfFunctions = new List<SafetyFunction>();
			this.FileScdContentNew = new List<SafetyFunction>();
			this.FileScdContentOld = new List<SafetyFunction>();
			this.logger = logger;
			this.GroupsUsedInWizard = new List<SafetyFunctionGrpIndex>();
			this.zipSlipChecker = zipSlipChecker;

			this.Version = -1; // default invalid
			this.User = string.Empty;
			// Zero ticks is kept unless the XML supplies a positive TimeStamp.
			this.TimeStamp = new DateTime(0L);
			this.MemoryStreamDrive = new MemoryStream();
			this.MemoryStreamFSO = new MemoryStream();

			this.VisibleParameters = new List<SafetyParameter>();
			this.VisibleParameters_old = new List<SafetyParameter>();

			this.FsoRevision = string.Empty;
			this.FsoType = string.Empty;
		}

		#endregion

		#region Properties

		public string FsoRevision { get; private set; }

		public string FsoType { get; private set; }

		public DateTime TimeStamp { get; private set; }

		public string User { get; private set; }

		public int Version { get; private set; }

		public string VersionAsString
		{
			get
			{
				var s = String.Empty;
				var bytes = this.ToByteArray();
				for (var i = bytes.Length - 1; i >= 0; i--)
				{
					s = s + bytes[i];
					if (i > 0)
					{
						s = s + ".";
					}
				}

				return s;
			}
		}

		public List<SafetyParameter> VisibleParameters { get; private set; }

		#endregion

		#region Public Methods and Operators

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns false for a blank path, a zip-slip entry, any exception while extracting or
		/// parsing, a wrong XML root element, or a parameter that fails to read; otherwise true.
		/// </summary>
		public bool ReadOfflineFile(string safetyOfflineFile)
		{
			if (string.IsNullOrWhiteSpace(safetyOfflineFile))
			{
				return false;
			}

			var result = true;
			// The temp folder is shared by every load, so extraction overwrites files from an
			// earlier call.
			var pathToSafetySettingTempFolder = Path.Combine(Core.Lib.Utils.ApplicationFoldersProvider.Instance.ComposerDocuments, "SafetySettingTemp");
			var pathToScd = Path.Combine(pathToSafetySettingTempFolder, "DRIVE.SCD");
			var pathToSre = Path.Combine(pathToSafetySettingTempFolder, "DRIVE.SRE");
			var pathToXml = Path.Combine(pathToSafetySettingTempFolder, "SafetyParameter.xml");

			try
			{

				// Every entry is checked before any is extracted, so a single unsafe entry aborts
				// the load with nothing written.
				using (ZipFile zip = ZipFile.Read(safetyOfflineFile))
				{
					foreach (ZipEntry safetyFile in zip)
					{
						if (zipSlipChecker.IsZipSlip(safetyFile, pathToSafetySettingTempFolder) != false)
						{
							logger.Error("Zip slip detected when trying to read extracted files from offline file " + safetyOfflineFile + ".");
							return false;
						}

					}
					//extract in to temp folder
					foreach (ZipEntry safetyFile in zip)
					{
						if (!safetyFile.FileName.EndsWith(".txt"))
						{
							safetyFile.Extract(pathToSafetySettingTempFolder, ExtractExistingFileAction.OverwriteSilently);
						}
					}
				}
				// Fresh streams are needed first because ReadSafetyFiles appends to them; without
				// this a second load would hold the previous file's bytes too.
				this.Initialize();
				// Its bool result is not looked at; only an exception marks this stage as failed.
				this.ReadSafetyFiles(pathToSre, pathToScd);

			}
			catch (Exception ex2)
			{
				result = false;
				logger.Error("Error when loading offline file: " + ex2.Message);
			}
			// read stored parameters
			if (result)
			{
				try
				{
					// The XML file is decoded as UTF-16.
					var xreader = XmlReader.Create(new System.IO.StringReader(File.ReadAllText(pathToXml, Encoding.Unicode)));
					xreader.MoveToContent();
					if (xreader.Name != "SafetyParameterSetting2")
					{
						result = false;
					}
					else
					{
						var nodeValue = "";
						var driveRevision = "";
						var timeStampStr = 0L;
						var numberOfParameter = -1;
						// Text nodes store their value and end elements dispatch on their name.
						// Because Read() runs before the count check, the loop leaves the reader
						// one node past the NumberOfParam end tag, and that is where
						// SafetyParameter.ReadFromXml starts.
						while (xreader.Read() && numberOfParameter == -1)
						{

							switch (xreader.NodeType)
							{
								case XmlNodeType.Text:
									nodeValue = xreader.Value;
									// Inside a switch within a loop, continue moves on to the next
									// node.
									continue;
								case XmlNodeType.EndElement:
									break;
								default:
									// A start element clears the stored text, so an empty element
									// like User yields an empty string rather than the previous
									// node's text.
									nodeValue = "";
									continue;

							}
							switch (xreader.Name)
							{
								case "ApplicationVersion":
									driveRevision = nodeValue;
									break;
								case "NumberOfParam":
									// Non-numeric text throws and is caught below, so the whole
									// load returns false.
									numberOfParameter = Convert.ToInt32(nodeValue);
									break;
								case "TimeStamp":
									timeStampStr = Convert.ToInt64(nodeValue);
									break;
								case "User":
									this.User = nodeValue;
									break;
								default:
									break;
							}
						}

						// ApplicationVersion may be a plain integer; if that parse fails it is
						// read as a dotted form.
						if (!string.IsNullOrWhiteSpace(driveRevision))
						{
							var success = true;
							try
							{
								this.Version = Convert.ToInt32(driveRevision);
							}
							catch
							{
								success = false;
							}
							if (!success)
							{
								// versions are stored red endian, invert
								try
								{
									var byteNumbers = driveRevision.Split(new[] { '.' });
									var bytesRead = new byte[4];
									for (var i = 0; (i <= byteNumbers.GetUpperBound(0)) && (i < 4); i++)
									{
										bytesRead[i] = Convert.ToByte(byteNumbers[i]);
									}
									byte[] bytesSafely = new byte[4];
									bytesSafely[0] = bytesRead[3];
									bytesSafely[1] = bytesRead[2];
									bytesSafely[2] = bytesRead[1];
									bytesSafely[3] = bytesRead[0];
									// If parsing fails, Version keeps its previous value (-1 after
									// construction).
									this.Version = this.FromByteArray(bytesSafely);

								}
								catch
								{
									// shadow exception
								}
							}
						}
						if (timeStampStr > 0)
						{
							this.TimeStamp = new DateTime(timeStampStr);
						}
						var tuples = new List<SafetyParameter>();
						// If NumberOfParam was never read the count stays -1 and no parameters are
						// read.
						for (var i = 0; i < numberOfParameter; i++)
						{
							var p = new SafetyParameter();
							if (!p.ReadFromXml(xreader))
							{
								result = false;
								break;
							}
							// Looks up the entry whose name equals the stored text value and
							// copies its value into ValueAsObject.
							for (var j = 0; j < p.ValueNameList.Count; j++)
							{
								if (p.ValueNameList[j].Name == p.Value)
								{
									p.ValueAsObject = p.ValueNameList[j].Value;
									break;
								}
							}
							tuples.Add(p);
						}
						// The stored list and the visible list are replaced only when every
						// parameter was read; after a failure both keep their previous content.
						if (result)
						{
							xreader.Close();
							this.VisibleParameters_old = tuples;
							this.RefreshSafetyParameterList();
						}
					}
				}
				catch (Exception)
				{
					// Any exception here, including a missing XML file, makes the method return
					// false without logging.
					result = false;
				}

			}
			try
			{
				// A failed delete is only logged and does not change the returned result.
				File.Delete(pathToXml);
				File.Delete(pathToSre);
				File.Delete(pathToScd);
			}
			catch (Exception e2)
			{
				logger.Error("Error when deleting temporary files" + e2.Message);
			}
			return result;
		}

		/// <summary>
		/// Keeps the caller's list instance, so a later RefreshSafetyParameterList clears and
		/// refills that same list.
		/// </summary>
		public bool SetParameterList(List<SafetyParameter> list)
		{
			this.VisibleParameters = list;
			return true;
		}

		#endregion

		#region Methods

		internal void UpdateFsoTypeAndRevision(string fsoType, string fsoRevision)
		{
			this.FsoType = fsoType;
			this.FsoRevision = fsoRevision;
		}


		#endregion

		#region Fields

		/// <summary>
		/// Marker lines that switch parsing on and off in AddInMemoryFile; only lines between a
		/// begin and end marker are parsed.
		/// </summary>
		private const string FirstSegmentBegin = "<SEGMENT_1_BEGIN>";

		private const string FirstSegmentEnd = "<SEGMENT_1_END>";

		private const string SecondSegmentBegin = "<SEGMENT_2_BEGIN>";

		private const string SecondSegmentEnd = "<SEGMENT_2_END>";

		/// <summary>
		/// A function line must start and end with these two tags, and the name, version,
		/// version-parameter and parameter-list fields sit between their own start/end tag pairs.
		/// </summary>
		private const string FunctionLineStart = "<FUNCTION_LINE_START>";

		private const string FunctionLineEnd = "<FUNCTION_LINE_END>";

		private const string NameStart = "<NAME_START>";

		private const string NameEnd = "<NAME_END>";

		private const string VersionStart = "<VERSION_START>";

		private const string VersionEnd = "<VERSION_END>";

		private const string VersionParameterStart = "<VERSION_PARAMETER_START>";

		private const string VersionParameterEnd = "<VERSION_PARAMETER_END>";

		private const string ParameterListStart = "<PARAMETER_LIST_START>";

		private const string ParameterListEnd = "<PARAMETER_LIST_END>";

		/// <summary>
		/// FSO functions that also appear in the Drive list with the same name and version.
		/// </summary>
		private readonly List<SafetyFunction> ListOfFunctions;

		/// <summary>
		/// Functions parsed from the SRE file (FSO source); FileScdContentOld below holds those
		/// from the SCD file (Drive source).
		/// </summary>
		private readonly List<SafetyFunction> FileScdContentNew;

		private readonly List<SafetyFunction> FileScdContentOld;
		
		private readonly ICustomLogger logger;

		/// <summary>
		/// Group/index pairs of version parameters used by the wizard; nothing in this class clears
		/// it, so pairs stay across loads.
		/// </summary>
		private readonly List<SafetyFunctionGrpIndex> GroupsUsedInWizard;

		private readonly IZipSlipChecker zipSlipChecker;

		private MemoryStream MemoryStreamDrive;

		private MemoryStream MemoryStreamFSO;

		/// <summary>
		/// Full parameter list read from the XML; VisibleParameters receives only its entries that
		/// are not hidden.
		/// </summary>
		private List<SafetyParameter> VisibleParameters_old;

		#endregion

		/// <summary>
		/// Releases only the memory streams, and only when called from Dispose().
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			if (this.MemoryStreamDrive != null)
			{
				this.MemoryStreamDrive.Close();
				this.MemoryStreamDrive = null;
			}

			if (this.MemoryStreamFSO != null)
			{
				this.MemoryStreamFSO.Close();
				this.MemoryStreamFSO = null;
			}
		}

		/// <summary>
		/// Reads the first four bytes in machine byte order; a shorter array gives 0.
		/// </summary>
		private int FromByteArray(byte[] a)
		{
			if (a.Length < 4)
			{
				return 0;
			}
			var i = new int[1];
			// PRQA S 2985 1
			Buffer.BlockCopy(a, 0, i, 0, 4);
			return i[0];
		}

		// PRQA S 2322 1
		private bool AnalyzeFunctions()
		{
			// Always returns true.
			var result = true;
			foreach (var sfr in this.FileScdContentNew)
			{
				// build group of functions used in wizard

				foreach (var sfo in this.FileScdContentOld)
				{
					// One FSO function can match several Drive entries and be added once per
					// match.
					if ((sfo.Name != sfr.Name) || (sfo.Version != sfr.Version))
					{
						continue;
					}

					// function with same name and version exists in both files
					this.ListOfFunctions.Add(sfr);
					this.GroupsUsedInWizard.Add(sfr.VersionParameter);
				}
				// FSO-target functions add their pair even with no match, so one pair can appear
				// more than once.
				if (sfr.Target == SafetyFuncSource.FSO)
				{
					this.GroupsUsedInWizard.Add(sfr.VersionParameter);
				}
			}
			return result;
		}

		private void AddInMemoryFile(MemoryStream memoryStreamSource, SafetyFuncSource source)
		{
			if (memoryStreamSource == null)
			{
				return;
			}
			try
			{
				var functionBlockStart = string.Empty;
				var isProcessSegment = new bool[2];
				// Disposing the reader also closes the stream passed in.
				using (var sr = new StreamReader(memoryStreamSource))
				{
					while (sr.Peek() >= 0)
					{
						functionBlockStart = sr.ReadLine();
						if (functionBlockStart == FirstSegmentBegin)
						{
							isProcessSegment[0] = true;
						}
						else if (functionBlockStart == FirstSegmentEnd)
						{
							isProcessSegment[0] = false;
						}
						else if (functionBlockStart == SecondSegmentBegin)
						{
							isProcessSegment[1] = true;
						}
						else if (functionBlockStart == SecondSegmentEnd)
						{
							isProcessSegment[1] = false;
						}

						if (!isProcessSegment[0] && !isProcessSegment[1])
						{
							continue;
						}

						// Segment marker lines fail this test, so they toggle a flag and are never
						// parsed as functions.
						if (!functionBlockStart.StartsWith(FunctionLineStart) || !functionBlockStart.EndsWith(FunctionLineEnd))
						{
							continue;
						}

						var fu = new SafetyFunction();
						int subStrLength;

						var blockStart = functionBlockStart.IndexOf(NameStart);
						var blockEnd = functionBlockStart.IndexOf(NameEnd);
						// Example: for "<FUNCTION_LINE_START><NAME_START>ABC<NAME_END>...",
						// blockStart is 21, the name starts at 21+12=33, NameEnd is at 36, so the
						// length is 3 and the name is "ABC".
						if ((blockStart > 0) && (blockEnd > blockStart))
						{
							subStrLength = blockEnd - (blockStart + NameStart.Length);
							fu.Name = functionBlockStart.Substring(blockStart + NameStart.Length, subStrLength);
						}

						blockStart = functionBlockStart.IndexOf(VersionStart);
						blockEnd = functionBlockStart.IndexOf(VersionEnd);
						if ((blockStart > 0) && (blockEnd > blockStart))
						{
							subStrLength = blockEnd - (blockStart + VersionStart.Length);
							// A non-numeric version throws into the catch below, which ends
							// parsing of the rest of this payload; functions added before it stay.
							fu.Version = Convert.ToUInt32(functionBlockStart.Substring(blockStart + VersionStart.Length, subStrLength));
						}

						blockStart = functionBlockStart.IndexOf(VersionParameterStart);
						blockEnd = functionBlockStart.IndexOf(VersionParameterEnd);
						if ((blockStart > 0) && (blockEnd > blockStart))
						{
							subStrLength = blockEnd - (blockStart + VersionParameterStart.Length);
							var parts = functionBlockStart.Substring(blockStart + VersionParameterStart.Length, subStrLength).Split('.');
							// A value with no dot leaves VersionParameter unchanged.
							if (parts.Length > 1)
							{
								var functionBlockVersionParameter = new SafetyFunctionGrpIndex();
								functionBlockVersionParameter.Group = Convert.ToInt32(parts[0]);
								functionBlockVersionParameter.Index = Convert.ToInt32(parts[1]);
								fu.VersionParameter = functionBlockVersionParameter;
							}
						}

						blockStart = functionBlockStart.IndexOf(ParameterListStart);
						blockEnd = functionBlockStart.IndexOf(ParameterListEnd);
						if ((blockStart > 0) && (blockEnd > blockStart))
						{
							subStrLength = blockEnd - (blockStart + ParameterListStart.Length);
							// Each comma-separated entry is handed to AddToList.
							var param = functionBlockStart.Substring(blockStart + ParameterListStart.Length, subStrLength).Split(',');
							for (var i = 0; i < param.Length; i++)
							{
								fu.AddToList(param[i]);
							}
						}

						// The source decides the list: FSO goes to FileScdContentNew and Drive to
						// FileScdContentOld.
						if (source == SafetyFuncSource.FSO)
						{
							this.FileScdContentNew.Add(fu);
						}
						else if (source == SafetyFuncSource.Drive)
						{
							this.FileScdContentOld.Add(fu);
						}
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error("Failed to add . " + ex.Message);
			}
		}

		// PRQA S 1532 1
		private void Initialize()
		{
			// Replaces both streams with empty ones so bytes from a previous load are not kept.
			if (this.MemoryStreamDrive != null)
			{
				this.MemoryStreamDrive.Close();
				this.MemoryStreamDrive = null;
			}

			if (this.MemoryStreamFSO != null)
			{
				this.MemoryStreamFSO.Close();
				this.MemoryStreamFSO = null;
			}

			this.MemoryStreamFSO = new MemoryStream();
			this.MemoryStreamDrive = new MemoryStream();
		}

		/// <summary>
		/// Hides every parameter, then shows group rows and version parameters found in
		/// GroupsUsedInWizard. It shows or hides the matching function's parameters depending on
		/// the version value, and rebuilds VisibleParameters from what stays visible.
		/// </summary>
		private void RefreshSafetyParameterList()
		{
			// hide all parameters first
			foreach (var p in this.VisibleParameters_old)
			{
				p.IsHidden = true;
			}
			// iterate over parameters of scd files and list functions
			SafetyParameter s1 = null;
			foreach (var p in this.VisibleParameters_old)
			{
				if (p.IsGroup)
				{
					p.IsHidden = false; // only structure, always display
					continue;
				}
				s1 = null;
				foreach (var g in this.GroupsUsedInWizard)
				{
					if ((p.Group != g.Group) || (p.Index != g.Index))
					{
						continue;
					}
					// parameter holds the version of a function used in the wizard
					s1 = p;
					break;
				}

				if (s1 == null)
				{
					continue;
				}

				s1.IsHidden = false;

				// Functions present in both files are tried first, then the FSO list alone.
				var function = FindFunction(this.ListOfFunctions, s1);
				if (function == null)
				{
					function = FindFunction(this.FileScdContentNew, s1);
				}

				if (function == null)
				{
					continue;
				}

				var isNew = true;
				// A version value of 0.0 counts as new and hides the function's parameters; any
				// other value shows them and fills empty values with their defaults.
				if (s1.ValueAsDouble != 0.0)
				{
					isNew = false;
				}
				else
				{
					isNew = true;
				}

				// show parameters of the function, set default where no value is present
				foreach (var s in function.GetParameters())
				{
					try
					{
						foreach (var t in this.VisibleParameters_old)
						{
							if ((t.Group == s.Group) && (t.Index == s.Index))
							{
								t.IsHidden = isNew;
								if (!isNew && string.IsNullOrEmpty(t.Value))
								{
									t.Value = t.Default;
								}
								break;
							}
						}
					}
					catch (Exception e)
					{
						this.logger.Error("Problem with wizard" + e.Message);
					}
				}
			}

			// Clearing and refilling keeps the same list instance that callers may hold.
			this.VisibleParameters.Clear();

			// refresh table
			foreach (var p in this.VisibleParameters_old)
			{
				if (p.IsHidden)
				{
					continue;
				}

				this.VisibleParameters.Add(p);
			}
		}

		/// <summary>
		/// Matches on group and index first, then compares the version parameter's numeric value
		/// with the function version; Convert.ToUInt32 rounds half to even, so 2.5 gives 2, and a
		/// negative value throws and that function is skipped.
		/// </summary>
		private static SafetyFunction FindFunction(List<SafetyFunction> functions, SafetyParameter versionParameter)
		{
			foreach (var fu in functions)
			{
				if ((fu.VersionParameter.Group != versionParameter.Group) || (fu.VersionParameter.Index != versionParameter.Index))
				{
					continue;
				}

				uint version;
				try
				{
					version = Convert.ToUInt32(versionParameter.ValueAsDouble);
				}
				catch
				{
					continue;
				}

				if (version == fu.Version)
				{
					return fu;
				}
			}

			return null;
		}

		/// <summary>
		/// Copies file a into the FSO stream and file b into the Drive stream; ReadOfflineFile
		/// passes the SRE and SCD paths in that order. Returns false if a stream is missing, a path
		/// is empty or a file is empty.
		/// </summary>
		private bool ReadSafetyFiles(string a, string b)
		{
			if (this.MemoryStreamFSO == null)
			{
				return false;
			}

			if (this.MemoryStreamDrive == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(a))
			{
				return false;
			}

			if (string.IsNullOrEmpty(b))
			{
				return false;
			}

			using (var sreFile = new FileStream(a, FileMode.Open, FileAccess.Read))
			{
				var bytesSRE = new byte[sreFile.Length];
				// The whole file is read with a single Read call into a buffer sized to its
				// length.
				sreFile.Read(bytesSRE, 0, (int)bytesSRE.Length);
				this.MemoryStreamFSO.Write(bytesSRE, 0, bytesSRE.Length);
			}

			using (var scdFile = new FileStream(b, FileMode.Open, FileAccess.Read))
			{
				var bytesSCD = new byte[scdFile.Length];
				scdFile.Read(bytesSCD, 0, (int)bytesSCD.Length);
				this.MemoryStreamDrive.Write(bytesSCD, 0, bytesSCD.Length);
			}

			this.FileScdContentNew.Clear();
			this.FileScdContentOld.Clear();
			this.ListOfFunctions.Clear();

			if ((this.MemoryStreamDrive == null) || (this.MemoryStreamFSO == null)
				|| (this.MemoryStreamDrive.Length <= 0) || (this.MemoryStreamFSO.Length <= 0))
			{
				MessageBox.Show("LANSARA-(ScdFile_Old) does not match with safety drives configuration. Please execute LANSARA-(ScdFile_Old) correctly", "Safety setting");
				return false;
			}

			var fsoContainer = new UffContainer();
			// Writing left the position at the end, so it must be rewound before deserializing.
			this.MemoryStreamFSO.Seek(0L, SeekOrigin.Begin);
			var sections = fsoContainer.DeSerialize(this.MemoryStreamFSO, false);
			this.AddUffSections(sections, SafetyFuncSource.FSO);

			var driveContainer = new UffContainer();
			sections.Clear();
			this.MemoryStreamDrive.Seek(0L, SeekOrigin.Begin);
			sections = driveContainer.DeSerialize(this.MemoryStreamDrive, false);
			this.AddUffSections(sections, SafetyFuncSource.Drive);

			this.AnalyzeFunctions();
			return true;
		}

		/// <summary>
		/// Only sections that are UffEndAndNonUffData but not UffNonUffDataInfo are parsed; each
		/// payload is copied into its own stream.
		/// </summary>
		private void AddUffSections(List<UFFBase> sections, SafetyFuncSource source)
		{
			foreach (var section in sections)
			{
				if (!(section is UffNonUffDataInfo) && (section is UffEndAndNonUffData))
				{
					using (var stream = new MemoryStream(((UffEndAndNonUffData)section).UncompressedPayload.ToArray()))
					{
						this.AddInMemoryFile(stream, source);
					}
				}
			}
		}

		private byte[] ToByteArray()
		{
			// The int is copied in machine byte order, the reverse of FromByteArray.
			var b = new byte[4];
			// PRQA S 2985 1
			Buffer.BlockCopy(new int[] { this.Version }, 0, b, 0, 4);
			return b;
		}
	}
}
