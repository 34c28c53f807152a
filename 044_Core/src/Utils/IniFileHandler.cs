/*
 * Loads a text file of section headers, comment lines and key=value lines into an in-memory list
 * in file order, lets callers read or change values, and writes the list back to the same path.
 * ReadIniFile must run first, because GetIniItemValue, SetIniItemValue and SetIniItemValues only
 * search the list it fills. Changes reach disk only when WriteIniFile is called. Each entry
 * records the header line it followed, and lookups by section compare against that stored header
 * text.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Utils
{
	public class IniFileHandler
	{
		private readonly string fileName = string.Empty;

		/// <summary>
		/// One parsed line, which is a section header, a comment or a key/value entry; the two
		/// flags decide which fields WriteIniFile emits for it.
		/// </summary>
		private class KeyNamePair
		{
			public bool IsComment;

			public bool IsSectionName;

			public object KeyName;

			/// <summary>
			/// Holds the whole header line, delimiters included, of the section this line followed;
			/// it stays empty for lines before any header and for header entries themselves.
			/// </summary>
			public object SectionName;

			public object Value;

			public KeyNamePair()
			{
				IsComment = false;
				IsSectionName = false;
				SectionName = string.Empty;
				KeyName = string.Empty;
				Value = string.Empty;
			}
		}

		/// <summary>
		/// ReadIniFile fills this in file order and WriteIniFile replays it in the same order, so
		/// every kept line goes back out in its original position.
		/// </summary>
		private List<IniFileHandler.KeyNamePair> iniFileData;

		public IniFileHandler(string fileName)
		{
			this.iniFileData = new List<IniFileHandler.KeyNamePair>();
			this.fileName = fileName;
		}

		/// <summary>
		/// Returns an empty string when no entry matches, which includes a null or empty section or
		/// key.
		/// </summary>
		public string GetIniItemValue(string sectionName, string keyName)
		{
			string result = string.Empty;
			IniFileHandler.KeyNamePair keyNamePair = this.FindItem(sectionName, keyName);
			if (keyNamePair != null)
			{
				result = (string)keyNamePair.Value;
			}
			return result;
		}

		public bool ReadIniFile()
		{
			bool result = true;
			// Clearing first makes each read replace earlier contents rather than append to them,
			// and a failed open leaves the list empty.
			this.iniFileData.Clear();
			FileStream fileStream = null;
			try
			{
				// FileMode.Open throws when the file is missing; the error is logged, result
				// becomes false, and parsing is skipped because fileStream stays null.
				fileStream = new FileStream(this.fileName, FileMode.Open);
			}
			catch (Exception ex)
			{
				if (Logger.Instance != null)
				{
					((ICustomLogger)Logger.Instance).Error(this.fileName + GetString(4516) + ex.Message);
				}
				if (fileStream != null)
				{
					fileStream.Close();
				}
				result = false;
			}
			StreamReader streamReader = null;
			try
			{
				if (fileStream != null)
				{
					streamReader = new StreamReader(fileStream);
					string sectionName = string.Empty;
					while (!streamReader.EndOfStream)
					{
						string line = streamReader.ReadLine();
						// A line counts as a header only when it both starts with GetString(2054)
						// and ends with GetString(2060), and it becomes the section for all
						// following lines.
						if (line.StartsWith(GetString(2054)) && line.EndsWith(GetString(2060)))
						{
							sectionName = line;
							this.iniFileData.Add(new IniFileHandler.KeyNamePair
							{
								IsSectionName = true,
								Value = line
							});
						}
						else if (line.StartsWith(GetString(4526)))
						{
							this.iniFileData.Add(new IniFileHandler.KeyNamePair
							{
								IsComment = true,
								SectionName = sectionName,
								Value = line
							});
						}
						else
						{
							// For example, "a=b=c" splits into three parts and is dropped, as are
							// lines with no '=' (blank lines included), so WriteIniFile never
							// writes them back; keys and values keep any surrounding spaces.
							string[] keyAndValue = line.Split(new char[]
							{
								'='
							});
							if (keyAndValue.Length == 2)
							{
								this.iniFileData.Add(new IniFileHandler.KeyNamePair
								{
									SectionName = sectionName,
									KeyName = keyAndValue[0],
									Value = keyAndValue[1]
								});
							}
						}
					}
					streamReader.Close();
				}
			}
			catch
			{
				// An error while reading makes the result false but keeps the entries parsed so
				// far.
				result = false;
			}
			finally
			{
				if (streamReader != null)
				{
					streamReader.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Only an existing entry is updated; a missing key is not added and the method returns
		/// false.
		/// </summary>
		public bool SetIniItemValue(string sectionName, string keyName, string value)
		{
			bool result = true;
			IniFileHandler.KeyNamePair keyNamePair = this.FindItem(sectionName, keyName);
			if (keyNamePair == null)
			{
				result = false;
			}
			else
			{
				keyNamePair.Value = value;
			}
			return result;
		}

		/// <summary>
		/// Sets the key in every section where it appears; header and comment entries have an empty
		/// KeyName and never match, because FindItems rejects empty keys.
		/// </summary>
		public bool SetIniItemValues(string keyName, string value)
		{
			bool result = true;
			List<IniFileHandler.KeyNamePair> items = this.FindItems(keyName);
			if (items.Count <= 0)
			{
				result = false;
			}
			else
			{
				foreach (IniFileHandler.KeyNamePair item in items)
				{
					item.Value = value;
				}
			}
			return result;
		}

		public bool WriteIniFile()
		{
			bool result = true;
			FileStream fileStream = null;
			try
			{
				// FileMode.Create truncates an existing file before anything is written.
				fileStream = new FileStream(this.fileName, FileMode.Create);
			}
			catch (Exception ex)
			{
				if (Logger.Instance != null)
				{
					((ICustomLogger)Logger.Instance).Error(this.fileName + GetString(4516) + ex.Message);
				}
				if (fileStream != null)
				{
					fileStream.Close();
				}
				result = false;
			}
			StreamWriter streamWriter = null;
			try
			{
				if (fileStream != null)
				{
					streamWriter = new StreamWriter(fileStream);
					string content = string.Empty;
					foreach (IniFileHandler.KeyNamePair current in this.iniFileData)
					{
						if (current.IsSectionName)
						{
							content = (string)current.Value;
							streamWriter.WriteLine(content);
						}
						else if (current.IsComment)
						{
							content = (string)current.Value;
							streamWriter.WriteLine(content);
						}
						else
						{
							// Key entries are rebuilt as KeyName, then GetString(4532), then
							// Value.
							content = (string)current.KeyName + GetString(4532) + (string)current.Value;
							streamWriter.WriteLine(content);
						}
					}
					streamWriter.Close();
				}
			}
			catch
			{
				result = false;
			}
			finally
			{
				if (streamWriter != null)
				{
					streamWriter.Close();
				}
			}
			return result;
		}

		private IniFileHandler.KeyNamePair FindItem(string sectionName, string keyName)
		{
			IniFileHandler.KeyNamePair result = null;
			if (string.IsNullOrEmpty(sectionName) || string.IsNullOrEmpty(keyName))
			{
				return result;
			}
			// The section name is wrapped the same way header lines are stored, so "Main" is
			// compared with GetString(2054) + "Main" + GetString(2060); matching is
			// case-sensitive, and the first match wins.
			string text = GetString(2054) + sectionName + GetString(2060);
			foreach (IniFileHandler.KeyNamePair keyNamePair in this.iniFileData)
			{
				if ((string)keyNamePair.SectionName != text)
				{
					continue;
				}
				if ((string)keyNamePair.KeyName == keyName)
				{
					result = keyNamePair;
					break;
				}
			}
			return result;
		}

		private List<IniFileHandler.KeyNamePair> FindItems(string keyName)
		{
			List<IniFileHandler.KeyNamePair> result = new List<IniFileHandler.KeyNamePair>();
			if (!string.IsNullOrEmpty(keyName))
			{
				foreach (IniFileHandler.KeyNamePair keyNamePair in this.iniFileData)
				{
					if ((string)keyNamePair.KeyName == keyName)
					{
						result.Add(keyNamePair);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Every fixed string in this class is fetched here by its numeric id.
		/// </summary>
		private static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
