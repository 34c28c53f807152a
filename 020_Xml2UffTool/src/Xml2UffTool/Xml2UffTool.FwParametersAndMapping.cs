/*
 * Reads two kinds of XML input and turns them into UFF objects kept on the Xml2UffTool instance.
 * ModifyFwParameters strips CDATA markers and deserializes a modified_params document. It turns
 * each parameter value, either a literal or a packed pointer word, into a default through
 * ModifyNonProtectedParams, and appends a conditional section holding those defaults to
 * TSVb8d1KK4. It then merges the document's protections into the container stored in jnObNXKLjc by
 * reading it back, extending it and rewriting it. AddApplicationParam2VarMapping spreads mapping
 * items over as many mapping objects as their limits require, under one section also appended to
 * TSVb8d1KK4, and the path overloads open the file and delegate to the stream overloads, which
 * turn exceptions into Xml2UffStatus values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using UffTool;
using Xml2CppConverter;
using UffLansara = UffTool.Lansara16;

namespace Xml2UffTool
{
	public partial class Xml2UffTool
	{
		/// <summary>
		/// Applies one modified_params document, returning Success only when every value and
		/// protection was processed; a failure partway leaves FwParDefaults partly filled and may
		/// leave TSVb8d1KK4 unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Xml2UffStatus ModifyFwParameters(Stream srcStream)
		{
			try
			{
				// FwParDefaults is replaced on each call, so only defaults from this document
				// reach the section built below.
				FwParDefaults = new List<UffSections.UFFBase>();

				// read stream and remove CDATA tags from content
				string readerStr = new StreamReader(srcStream).ReadToEnd();
				// The markers are removed anywhere in the text, not only around CDATA blocks, so
				// the enclosed text is deserialized as ordinary element content.
				readerStr = readerStr.Replace("<![CDATA[", "").Replace("]]>", "");

				// De-serialize from XML
				var xmlDoc = new XmlSerializer(typeof (modified_params)).Deserialize(new StringReader(readerStr)) as modified_params;
				// A null result from the cast is reported as XmlDeserializationFailed instead of
				// being processed.
				if (xmlDoc != null)
				{
					// UFF sections which needs to be added  
					var uffSection8 = new UffSections.UffIfSection((byte) UffSections.UFFType.PARAMFW, 229, UffSections.CompFunc.Assert, 0x02);
					// This one store section is passed unchanged to every ModifyNonProtectedParams
					// call, unlike the per-parameter section built in the call itself.
					var uffSection11 = new UffSections.UffParameterStoreSection(0, 0, 0, (int) UffSections.AddrSpace.Unspecified);

					// Add provided FW parameters/value to UFF structure
					if (xmlDoc.param_values != null)
					{
						foreach (var paramValue in xmlDoc.param_values)
						{
							UffSections.ValueDataType valDataType;

							switch (paramValue.type)
							{
								case modified_paramsParam_valueType.ext_int32:
									valDataType = UffSections.ValueDataType.Int;
									break;
								case modified_paramsParam_valueType.ext_uint32:
									valDataType = UffSections.ValueDataType.Unsigned;
									break;
								case modified_paramsParam_valueType.ext_real32:
									valDataType = UffSections.ValueDataType.Float;
									break;
								default:
									// This exception is caught by the general handler below, which
									// logs it and returns XmlDeserializationFailed.
									throw new Exception("Unsupported data type = " + paramValue.type.ToString());
							}

							// Pointer words are built as uint and widened to double, which holds
							// every 32-bit value exactly.
							var valueData = (double) 0;
							// Find type of pointer for value data
							if (paramValue.Item.GetType() == typeof (modified_paramsParam_valueValue_pointer))
							{
								var ptr = paramValue.Item as modified_paramsParam_valueValue_pointer;
								// Sets bit 30 and packs param_id_app into bits 8 and up and
								// data_block_id into the low bits; for example param_id_app 5 and
								// data_block_id 3 give 0x40000503.
								valueData = (uint) ((1U << 30) | (ptr.param_id_app << 8) | (ptr.data_block_id));
							}
							else if (paramValue.Item.GetType() == typeof (modified_paramsParam_valueBit_pointer))
							{
								var ptr = paramValue.Item as modified_paramsParam_valueBit_pointer;
								// Same as the value pointer, with bit_id also shifted into bits 16
								// and up; bit_id 2, param_id_app 5 and data_block_id 3 give
								// 0x40020503.
								valueData = (uint) ((1U << 30) | (ptr.bit_id << 16) | (ptr.param_id_app << 8) | (ptr.data_block_id));
							}
							else if (paramValue.Item.GetType() == typeof(double))
							{
								valueData = (double) paramValue.Item;
							}
							else
							{
								throw new Exception("Unsupported Pointer type");
							}

							// Update parameter's default value for UFF structure
							var status = ModifyNonProtectedParams(FwParDefaults, paramValue.param_id, paramValue.data_block_id, valueData, uffSection11,
							                                      valDataType, paramValue.name, DisplayFormatValues[paramValue.display_format], new UffSections.UffParameterStoreSection(paramValue.data_block_id, paramValue.param_id, 0, (int) UffSections.AddrSpace.Unspecified));
							// The first non-success status is returned at once, before uffSection8
							// is added to TSVb8d1KK4.
							if (status != Xml2UffStatus.Success)
								return status;
						}
						// Add parameters to UFF, if there are any (here only unprotected parameters are added)
						foreach (var unprotectedParam in FwParDefaults)
						{
							// Whatever FwParDefaults holds after the loop goes into the section;
							// with no entries an empty section is still appended.
							uffSection8.AddUffObject(unprotectedParam); // UFF in const section
						}
						// Add section to associated list
						TSVb8d1KK4.Add(uffSection8);
					}


					// Add provided FW parameters protections to UFF structures
					if (xmlDoc.protections != null)
					{
						// CONST data protections
						var constParamProtection = new UffSections.UffContainer();
						try
						{
							// Reuses protections stored by an earlier run; MemoryStream.ToArray
							// still returns the contents after the stream was closed at the end of
							// that run.
							constParamProtection.DeSerialize(new MemoryStream(jnObNXKLjc.ToArray()));
						}
						catch
						{
							// Any failure to read the stored container, such as an empty or
							// missing stream, starts a new container seeded with one visibility
							// set entry.
							constParamProtection = new UffSections.UffContainer();
							var uffParVisibilitySet = new UffSections.UffParVisibilitySet(UffSections.UffParVisibilitySet.FileLevel.ApplicationDataOrFW, UffSections.UffParVisibilitySet.FileApplicationType.NonSpecific);
							uffParVisibilitySet.AddParamWithVisibilityFlag(0, 0x01, UffSections.UffParVisibilitySet.VisibilityFlags.Visible);
							constParamProtection.AddUffObject(uffParVisibilitySet);
						}

						// Const section parameters protection conditions
						if (xmlDoc.protections.parameters != null && xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.protected_read_only).Count() > 0)
						{
							// Builds one flag object per distinct protection group, collecting
							// every protected_read_only parameter of that group.
							foreach (var grpId in xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.protected_read_only).Select(s => s.protection_grp_id).Distinct())
							{
								var uffPtpParFlag = new UffSections.UffParFlag(UffSections.FlagAttribute.ConditionReadonlyForCrafts, grpId);
								// Check if safety
								if (DefinesEx.IsSafety && grpId != (sbyte) ERoles.ADMIN)
								{
									// In a safety build every group except ADMIN gets the safety
									// variant of the flag with the same attribute and group.
									uffPtpParFlag = new UffSections.UffSafetyParFlag(UffSections.FlagAttribute.ConditionReadonlyForCrafts, grpId);
								}

								foreach (var param in xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.protected_read_only && w.protection_grp_id == grpId))
								{
									// Packs the block into the high byte and the parameter into
									// the low byte; data_block_id 2 and param_id 7 give 519.
									uffPtpParFlag.AddParUser((ushort) ((param.data_block_id << 8) + param.param_id));
								}
								constParamProtection.AddUffObject(uffPtpParFlag);
							}
						}
						// Const section parameters protection conditions
						if (xmlDoc.protections.parameters != null && xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.read_only).Count() > 0)
						{
							foreach (var grpId in xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.read_only).Select(s => s.protection_grp_id).Distinct())
							{
								// The read_only visibility maps to ConditionReadonlyForUsers,
								// built the same way as the protected_read_only block above.
								var uffPtpParFlag = new UffSections.UffParFlag(UffSections.FlagAttribute.ConditionReadonlyForUsers, grpId);
								// Check if safety
								if (DefinesEx.IsSafety && grpId != (sbyte) ERoles.ADMIN)
								{
									uffPtpParFlag = new UffSections.UffSafetyParFlag(UffSections.FlagAttribute.ConditionReadonlyForUsers, grpId);
								}

								foreach (var param in xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.read_only && w.protection_grp_id == grpId))
								{
									uffPtpParFlag.AddParUser((ushort) ((param.data_block_id << 8) + param.param_id));
								}
								constParamProtection.AddUffObject(uffPtpParFlag);
							}
						}

						// Const section parameters protection conditions
						if (xmlDoc.protections.parameters != null && xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.no_read_permission).Count() > 0)
						{
							foreach (var grpId in xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.no_read_permission).Select(s => s.protection_grp_id).Distinct())
							{
								// The no_read_permission visibility maps to NoReadForUsers, again
								// one flag per distinct group.
								var uffPtpParFlag = new UffSections.UffParFlag(UffSections.FlagAttribute.NoReadForUsers, grpId);
								// Check if safety
								if (DefinesEx.IsSafety && grpId != (sbyte) ERoles.ADMIN)
								{
									uffPtpParFlag = new UffSections.UffSafetyParFlag(UffSections.FlagAttribute.NoReadForUsers, grpId);
								}

								foreach (var param in xmlDoc.protections.parameters.Where(w => w.visibility == modified_paramsProtectionsParameterVisibility.no_read_permission && w.protection_grp_id == grpId))
								{
									uffPtpParFlag.AddParUser((ushort) ((param.data_block_id << 8) + param.param_id));
								}
								constParamProtection.AddUffObject(uffPtpParFlag);
							}
						}

						// Const section group protection conditions
						if (xmlDoc.protections.groups != null && xmlDoc.protections.groups.Where(w => w.visibility == modified_paramsProtectionsGroupVisibility.read_only).Count() > 0)
						{
							foreach (var grpId in xmlDoc.protections.groups.Where(w => w.visibility == modified_paramsProtectionsGroupVisibility.read_only).Select(s => s.protection_grp_id).Distinct())
							{
								// Group flags carry no group id; grpId only selects which entries
								// are collected and whether the safety variant is used.
								var uffPtpParFlag = new UffSections.UffParFlag(UffSections.FlagAttribute.ReadonlyForCrafts);
								// Check if safety
								if (DefinesEx.IsSafety && grpId != (sbyte) ERoles.ADMIN)
								{
									uffPtpParFlag = new UffSections.UffSafetyParFlag(UffSections.FlagAttribute.ReadonlyForCrafts);
								}

								foreach (var param in xmlDoc.protections.groups.Where(w => w.visibility == modified_paramsProtectionsGroupVisibility.read_only && w.protection_grp_id == grpId))
								{
									// Group entries add the parameter group id itself rather than
									// a packed block and parameter key.
									uffPtpParFlag.AddParUser((ushort) param.param_grp_id);
								}
								constParamProtection.AddUffObject(uffPtpParFlag);
							}
						}

						// Const section group protection conditions
						if (xmlDoc.protections.groups != null && xmlDoc.protections.groups.Where(w => w.visibility == modified_paramsProtectionsGroupVisibility.no_read_permission).Count() > 0)
						{
							foreach (var grpId in xmlDoc.protections.groups.Where(w => w.visibility == modified_paramsProtectionsGroupVisibility.no_read_permission).Select(s => s.protection_grp_id).Distinct())
							{
								// The group no_read_permission visibility maps to NoReadForCrafts.
								var uffPtpParFlag = new UffSections.UffParFlag(UffSections.FlagAttribute.NoReadForCrafts);
								// Check if safety
								if (DefinesEx.IsSafety && grpId != (sbyte) ERoles.ADMIN)
								{
									uffPtpParFlag = new UffSections.UffSafetyParFlag(UffSections.FlagAttribute.NoReadForCrafts);
								}

								foreach (var param in xmlDoc.protections.groups.Where(w => w.visibility == modified_paramsProtectionsGroupVisibility.no_read_permission && w.protection_grp_id == grpId))
								{
									uffPtpParFlag.AddParUser((ushort) param.param_grp_id);
								}
								constParamProtection.AddUffObject(uffPtpParFlag);
							}
						}


						// The old stream is replaced rather than appended to, so the container
						// read above, plus any new flags, is the full stored result.
						jnObNXKLjc = new MemoryStream();
						// Save modified protection section
						constParamProtection.Serialize(jnObNXKLjc);
						jnObNXKLjc.Flush();
						// Closing is harmless for later reads because they take the bytes through
						// ToArray.
						jnObNXKLjc.Close();
					}
				}
				else
				{
					// Reached only when the deserializer yields no modified_params object.
					return Xml2UffStatus.XmlDeserializationFailed;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				// These handlers apply only to exceptions not already handled by the inner catch
				// around the stored container.
				return Xml2UffStatus.InputValueOutOfRange;
			}
			catch (FileNotFoundException)
			{
				return Xml2UffStatus.FileOpenFailed;
			}
			catch (DirectoryNotFoundException)
			{
				return Xml2UffStatus.FileOpenFailed;
			}
			catch (Exception e)
			{
				ConsoleLayer.Write_to_Console("xml2uff: Fw Modifier exception: " + xml2uff.ExceptionOutput(e));
				// Every other failure, including unsupported types and pointers, is logged and
				// reported as a deserialization failure.
				return Xml2UffStatus.XmlDeserializationFailed;
			}
			return Xml2UffStatus.Success;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Xml2UffStatus AddApplicationParam2VarMapping(string sourceXmlPath)
		{
			Stream srcStream = OpenSourceXml(sourceXmlPath);
			// A null stream from OpenSourceXml is reported as FileOpenFailed without parsing.
			return srcStream == null ? Xml2UffStatus.FileOpenFailed : AddApplicationParam2VarMapping(srcStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Xml2UffStatus AddApplicationParam2VarMapping(Stream srcStream)
		{
			try
			{
				// De-serialize from XML
				var xmlDoc = new XmlSerializer(typeof (ParameterToVariableMapping)).Deserialize(srcStream) as ParameterToVariableMapping;
				if (xmlDoc != null)
				{
				// UFF sections which needs to be added  
					var uffSection13 = new UffSections.UffIfSection((byte) UffSections.UFFType.PARAMFW, 229, UffSections.CompFunc.Assert, 0x02);
					// Holds mapping rules until one reports EXCEEDING_LIMIT, then it is closed
					// into uffSection13 and a new one takes over.
					var parMappingSection = new UffSections.UffParToApplVarMapping();

					// Add provided AF to parameters mapping rule
					foreach (var mapping in xmlDoc.ParameterToVariableMappingItem)
					{
						// A null item list throws here and is reported as XmlDeserializationFailed
						// by the general handler.
						var status = parMappingSection.SetAfMappingRule(mapping.AppFuncId, mapping.AfPhyInput, mapping.AfPhyOutput, mapping.AfInternal, mapping.AfInput, mapping.AfOutput, mapping.AfElectrical, mapping.AfMotor, mapping.AfPower, mapping.AfUser);
						// In case of failed set or maximum link reached, then add UFF section and start over
						if (status == eUffSecRetVal.EXCEEDING_LIMIT)
						{
							uffSection13.AddUffObject(parMappingSection);
							parMappingSection = new UffSections.UffParToApplVarMapping();
							// The rule is retried on an empty mapping object; if it fails even
							// there, the whole call aborts through the general handler.
							status = parMappingSection.SetAfMappingRule(mapping.AppFuncId, mapping.AfPhyInput, mapping.AfPhyOutput, mapping.AfInternal, mapping.AfInput, mapping.AfOutput, mapping.AfElectrical, mapping.AfMotor, mapping.AfPower, mapping.AfUser);
							if (status != eUffSecRetVal.NO_ERROR)
								throw new Exception("Error writing xml file. No parameters where mapped. Doublicate values may exist.");
						}
					}

					// Always add remaing list in final step
					uffSection13.AddUffObject(parMappingSection);
					// Add section to associated list
					TSVb8d1KK4.Add(uffSection13);
				}
				else
				{
					return Xml2UffStatus.XmlDeserializationFailed;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				return Xml2UffStatus.InputValueOutOfRange;
			}
			catch (FileNotFoundException)
			{
				return Xml2UffStatus.FileOpenFailed;
			}
			catch (DirectoryNotFoundException)
			{
				return Xml2UffStatus.FileOpenFailed;
			}
			catch (Exception e)
			{
				ConsoleLayer.Write_to_Console("xml2uff: Mapping of Application Parameter -> Variables exception: " + xml2uff.ExceptionOutput(e));
				return Xml2UffStatus.XmlDeserializationFailed;
			}
			return Xml2UffStatus.Success;
		}

		/// <summary>
		/// Helper method to calculate LANSARA16 value
		/// </summary>
		/// <param name="data">
		/// Array of the data to calculate LANSARA16 from
		/// </param>
		/// <param name="rows">
		/// Amout of rows to use in LANSARA16 calculation
		/// </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static uint LansaraCalcAndPopulate(Array data, int rows)
		{
			// The words are passed in buffer order, so the byte order of data decides the result.
			var calc = new UffLansara();

			// The buffer length is rows, not derived from data, so rows sets how many words enter
			// the calculation.
			var buffer = new uint[rows];

			// data must be a byte[] whose length is a multiple of 4, and rows must be at least
			// Length / 4. Example: 8 bytes fill 2 words. Extra rows stay zero and still enter the
			// LANSARA.
			for (var k = 0; k < data.Length; k += 4)
			{
				// BitConverter reads each group of four bytes in the machine's byte order.
				buffer[k / 4] = BitConverter.ToUInt32((byte[]) (data), k);
			}

			var lansara = calc.Calculate(buffer);
			return lansara;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Xml2UffStatus AddApplicationInfo(string sourceXmlPath)
		{
			Stream srcStream = OpenSourceXml(sourceXmlPath);
			// Same file handling as the mapping overload: a null stream becomes FileOpenFailed.
			return srcStream == null ? Xml2UffStatus.FileOpenFailed : AddApplicationInfo(srcStream);
		}
	}
}
