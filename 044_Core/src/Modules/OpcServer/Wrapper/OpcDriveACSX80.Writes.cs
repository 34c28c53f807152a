/*
 * Writes data logger, trigger and parameter settings to a drive through an OPC server, building
 * every item address from Channel and DriveNode. Data logger and trigger settings go through
 * server.WriteValueOnly, which returns integer codes. Parameter writes go through serverOpc as
 * VT_R8 doubles and are read back to report the value the drive holds. The data logger write
 * suspends the server's item value updater and resumes it on both the success and the failure
 * path. The file also lists parameter groups under "DCPGroup", reopens the DCP with a fallback
 * command, and provides a descending date comparer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using UffTool;
using System.Windows;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper
{
	public partial class OpcDriveACSX80 : OpcDrive
	{
		/// <summary>
		/// Writes the data logger configuration.
		/// </summary>
		/// <param name="loggerID">The data logger ID.</param>
		/// <param name="dlConf">The data logger configuration.</param>
		/// <returns>Information whether the configuration is successfully applied.</returns>
		public int WriteDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
		{
			string loggerAddress = string.Empty;
			string value = string.Empty;
			try
			{
				((OpcServer)this.server).ItemValueUpdater.Suspend(true);
				// Waits one second after suspending the updater, before the first read from the
				// logger.
				Thread.Sleep(1000);
				string countAddress = string.Format("{0}.{1}.dataLogger{2}.numberOfSignals", this.Channel, this.DriveNode, loggerID);
				// The signal count is read from the drive before the table is rewritten; if the
				// value is not a boxed int, the cast throws and the catch block returns -1.
				int signalCount = (int)this.server.ReadValue(countAddress);
				loggerAddress = string.Format("{0}.{1}.dataLogger{2}", this.Channel, this.DriveNode, loggerID);
				this.server.WriteValueOnly(loggerAddress + ".targetFile", dlConf.TargetFile);
				this.server.WriteValueOnly(loggerAddress + ".maxNumbOfSamples", dlConf.NumberOfSampleSets);
				this.server.WriteValueOnly(loggerAddress + ".samplingInterval", dlConf.TimeLevel);
				this.server.WriteValueOnly(loggerAddress + ".trigger", dlConf.Trigger);
				// Each signal slot is addressed by appending "{ci=" and the decimal index, for
				// example "...signalAddr{ci=3".
				loggerAddress += ".signalAddr";
				// Clears slots from signalCount down to 0, which is signalCount + 1 slots; with
				// signalCount 4 it clears 4, 3, 2, 1 and 0.
				for (int i = signalCount; i >= 0; i--)
				{
					value = "";
					this.server.WriteValueOnly(loggerAddress + "{ci=" + i.ToString("D"), value);
				}
				for (int signalIndex = 0; signalIndex < signalCount; signalIndex++)
				{
					// A slot past the end of the configuration's SignalTable keeps the empty value
					// from the clearing pass. Table entries at or beyond signalCount are never
					// written.
					if (signalIndex >= dlConf.SignalTable.Count)
					{
						continue;
					}
					DataLoggerSignal signal = dlConf.SignalTable[signalIndex];
					// For type 1 the Id is split into a quotient and a low byte: Id 258 gives h=1,
					// l=2. For Ids above 65535, h exceeds 255.
					if (signal.Type == 1U)
					{
						uint highByte = signal.Id / 256U;
						uint lowByte = signal.Id & 255U;
						value = "{h=" + highByte.ToString() + ", l=" + lowByte.ToString();
					}
					else if (signal.Type == 2U)
					{
						// For type 2 the top 8 bits form g and the lower 24 bits form l: Id
						// 0x05000010 gives g=5, l=16. Any other type leaves its slot empty.
						uint groupPart = signal.Id >> 24;
						uint lowPart = signal.Id & 16777215U;
						value = "{g=" + groupPart.ToString() + ", l=" + lowPart.ToString();
					}
					else
					{
						continue;
					}
					this.server.WriteValueOnly(loggerAddress + "{ci=" + signalIndex.ToString("D"), value);
				}
			}
			catch (Exception ex)
			{
				((OpcServer)this.server).ItemValueUpdater.Suspend(false);
				// Any failed read, cast or write ends here: the error is logged, the updater is
				// resumed and -1 is returned.
				this.Logger.Error(string.Format("(DCP) {0}", ex.ToString()));
				return -1;
			}
			((OpcServer)this.server).ItemValueUpdater.Suspend(false);
			return 0;
		}

		/// <summary>
		/// Writes the trigger settings.
		/// </summary>
		/// <param name="triggerID">The trigger id.</param>
		/// <param name="settings">The trigger settings.</param>
		/// <returns>Information whether the settings are successfully applied.</returns>
		public int WriteTriggerSettings(ushort triggerID, ref TriggerSettings settings)
		{
			// Collects the return codes of the counted writes; the method returns 0 only when
			// their sum is 0.
			int result = 0;
			string root = string.Format("{0}.{1}", this.Channel, this.DriveNode);
			string preTriggerAddress = root + string.Format(".trigger{0}.preTrigger", triggerID);
			string directionAddress = root + string.Format(".trigger{0}.direction", triggerID);
			// The doubled braces produce literal braces, for example ".trigger2.levelData{dsi=0}".
			string levelAddress = root + string.Format(".trigger{0}.levelData{{dsi={1}}}", triggerID, 0);
			string toleranceAddress = root + string.Format(".trigger{0}.tolerance{{dsi={1}}}", triggerID, 0);
			string triggerSignalAddress = root + string.Format(".trigger{0}.triggerSignalAddress{{dsi={1}}}", triggerID, 0);
			string lessThanAddress = root + string.Format(".trigger{0}.lessThan", triggerID);
			string equalToAddress = root + string.Format(".trigger{0}.equalTo", triggerID);
			string greaterThanAddress = root + string.Format(".trigger{0}.greaterThan", triggerID);
			string functionCodeAddress = root + string.Format(".trigger{0}.functionCode", triggerID);
			// The results of the function code, pre-trigger and direction writes are not added to
			// result.
			this.server.WriteValueOnly(functionCodeAddress, (uint)settings.Type);
			this.server.WriteValueOnly(preTriggerAddress, settings.PreTrigger);
			this.server.WriteValueOnly(directionAddress, settings.Direction);
			// Exactly one flag is set, indexed by Condition's numeric value; a value outside 0 to
			// 2 throws IndexOutOfRangeException, which this method does not catch.
			bool[] conditionFlags = new bool[3];
			conditionFlags[(int)settings.Condition] = true;
			TriggerType triggerType = settings.Type;
			// Only these level and edge types write a signal address, level and tolerance; other
			// types write only the function code, pre-trigger, direction and condition flags.
			if (triggerType == TriggerType.AboveLevel || triggerType == TriggerType.BelowLevel || triggerType == TriggerType.EqualToLevel || triggerType == TriggerType.RisingEdge || triggerType == TriggerType.FallingEdge)
			{
				string signalValue;
				// When VariableType is 1, Variable is split like a type 1 logger signal: 513 gives
				// "{h=2, l=1}". Otherwise an empty address is written.
				if (settings.VariableType != 1U)
				{
					signalValue = "";
				}
				else
				{
					uint variableHigh = settings.Variable / 256U;
					uint variableLow = settings.Variable & 255U;
					signalValue = string.Format("{{h={0}, l={1}}}", variableHigh, variableLow);
				}
				// A failed signal address write sets result to -1 and skips the level and
				// tolerance writes; the condition flags are still written.
				if (this.server.WriteValueOnly(triggerSignalAddress, signalValue) != 0)
				{
					result = -1;
				}
				else
				{
					// Only the tolerance write result is added to result; the level write result is
					// not checked.
					this.server.WriteValueOnly(levelAddress, settings.Level);
					result += this.server.WriteValueOnly(toleranceAddress, settings.Hysteresis);
				}
			}
			// The flags map to lessThan, equalTo and greaterThan through indices 0, 1 and 2.
			result += this.server.WriteValueOnly(lessThanAddress, conditionFlags[0]);
			result += this.server.WriteValueOnly(equalToAddress, conditionFlags[1]);
			result += this.server.WriteValueOnly(greaterThanAddress, conditionFlags[2]);
			if (result == 0)
			{
				return 0;
			}
			return -1;
		}
		
		/// <summary>
		/// Write a parameter.
		/// </summary>
		/// <param name="item">The parameter.</param>
		/// <param name="value">The value.</param>
		/// <param name="actualValue">the actual value of the parameter</param>
		/// <returns>Information whether the parameter is successfully written.</returns>
		public override ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
		{
			ParameterWriteResult result;
			try
			{
				// If OpcAddress is not a string, this cast throws and the outer catch reports
				// Failed.
				string key = (string)item.OpcAddress;
				if (OpcParameterAddress.IsParameterAddress(item.OpcAddress))
				{
					double doubleValue = 0.0;
					uint unsignedValue;
					long signedValue;
					// When the 4 bit of StatusWord is set, the value is taken as uint,
					// reinterpreted as a signed int and sent as a double: 4294967295 becomes -1.0.
					// The fallback unboxing cast succeeds only for a boxed uint.
					if ((item.StatusWord & 4U) != 0U)
					{
						try
						{
							unsignedValue = Convert.ToUInt32(value);
						}
						catch
						{
							unsignedValue = (uint)value;
						}
						signedValue = (long)((int)unsignedValue);
						doubleValue = (double)signedValue;
					}
					else
					{
						try
						{
							// If the value cannot be converted, the error is logged and Failed is
							// returned without writing anything.
							doubleValue = Convert.ToDouble(value);
						}
						catch (Exception ex)
						{
							this.Logger.Error(string.Concat(new string[]
							{
								"(DCP) Error converting ",
								value.ToString(),
								" to Double: ",
								ex.Message
							}));
							actualValue = null;
							return ParameterWriteResult.Failed;
						}
					}
					// After a successful write, the same address is read back so that actualValue
					// reflects the drive rather than the requested value.
					if (!this.serverOpc.WriteValue(key, doubleValue, OPC_COM_VARENUM.VT_R8))
					{
						actualValue = null;
						result = ParameterWriteResult.Failed;
					}
					else
					{
						object readBackValue;
						if (!this.serverOpc.ReadValue(key, out readBackValue, OPC_COM_VARENUM.VT_R8))
						{
							actualValue = null;
							result = ParameterWriteResult.Failed;
						}
						else
						{
							if ((item.StatusWord & 4U) != 0U)
							{
								try
								{
									// The read-back value is converted to long and truncated to
									// uint, which reverses the write mapping: -1.0 becomes
									// 4294967295. A conversion failure is logged and reported as
									// 0.
									signedValue = Convert.ToInt64(readBackValue);
								}
								catch (Exception ex2)
								{
									this.Logger.Error("(DCP) Error converting read value: " + ex2.Message);
									signedValue = 0L;
								}
								unsignedValue = (uint)signedValue;
								actualValue = unsignedValue;
							}
							else
							{
								actualValue = readBackValue;
							}
							result = ParameterWriteResult.Success;
						}
					}
				}
				else
				{
					// Addresses that are not parameter addresses are handled by the base class.
					result = base.WriteValue(item, value, out actualValue);
				}
			}
			catch (Exception ex3)
			{
				this.Logger.Error("(DCP) WriteValue failed: " + ex3.ToString());
				// Shows a modal message box on top of logging, so the calling thread waits until
				// it is dismissed.
				MessageBox.Show("ACSX80 WriteValue error: ", "OpcDriveACSX80", MessageBoxButton.OK, MessageBoxImage.Hand);
				actualValue = null;
				result = ParameterWriteResult.Failed;
			}
			return result;
		}
		
		/// <summary>
		/// Write value in requried format
		/// </summary>
		/// <param name="opcAddress">Opc address to write.</param>
		/// <param name="value">Value for writing.</param>
		/// <param name="format">Format of the value.</param>
		/// <returns>Boolean for successfull writing.</returns>
		public bool WriteValueInFormat(string opcAddress, object value, OPC_COM_VARENUM format)
		{
			// Performs a single write in the caller's chosen VARENUM, with no read-back and no
			// exception handling here.
			return this.serverOpc.WriteValue(opcAddress, value, format);
		}
		
		protected override IEnumerable<IDriveParameterGroup> GetGroups()
		{
			// Returns null when the "DCPGroup" child or its children are missing. Otherwise it
			// returns a deferred query, so CreateParameterGroup runs only when the result is
			// enumerated.
			IList<IOpcGroup> children = base.OpcGroups.GetChild("DCPGroup")?.Children;
			if (children == null)
			{
				return null;
			}
			return from g in children
			select this.CreateParameterGroup(g);
		}
		
		protected void ReOpenDCP()
		{
			if (this.server == null)
			{
				return;
			}
			try
			{
				// Sends the reopen command, then reads driveName as a check. If the write or read
				// fails, or the value is not a boxed uint, the catch tries the reLoadDCP route
				// instead.
				this.server.WriteValueOnly(OpcAddresses.OpcAddress.CreateString(this.Channel, this.DriveNode, OpcAddresses.OpcItemNames.ControlReopenDCP), 1);
				_ = (uint)this.server.ReadValue(this.GetDriveAddress() + "{dn=5} driveName");
			}
			catch
			{
				try
				{
					// The alternate route waits 20 ms before its check read. If this also fails, a
					// generic exception is thrown and the details of the original exception are
					// not kept.
					this.server.WriteValueOnly(this.GetDriveAddress() + "{dn=5} reLoadDCP", 1);
					Thread.Sleep(20);
					_ = (uint)this.server.ReadValue(this.GetDriveAddress() + "{dn=5} driveName");
				}
				catch
				{
					throw new Exception("DCP not loaded from the drive!");
				}
			}
		}
		
		protected override void SetItemsToUpdate()
		{
			this.AddItemsToUpdate();
		}
		
		/// <summary>
		/// Null sorts before non-null. Values that parse with the exact format are compared second
		/// to first, so later dates come first. If either value fails to parse, the
		/// culture-sensitive ascending string comparison is used instead.
		/// </summary>
		private static int CompareDatesDescending(object first, object second)
		{
			if (first == null)
			{
				return (second == null) ? 0 : (-1);
			}
			if (second == null)
			{
				return 1;
			}
			string firstText = first.ToString();
			string secondText = second.ToString();
			try
			{
				DateTime firstDate = DateTime.ParseExact(firstText, "dd.MM.yyyy HH:mm:ss", null);
				DateTime secondDate = DateTime.ParseExact(secondText, "dd.MM.yyyy HH:mm:ss", null);
				return secondDate.CompareTo(firstDate);
			}
			catch
			{
				return string.Compare(first.ToString(), second.ToString());
			}
		}
	}
}
