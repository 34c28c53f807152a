/*
 * Reads device information, drive command and status words, language lists, adaptive-block pin
 * connections and data logger configuration, properties and samples for the drive over an OPC
 * server connection. Most reads build an item address from Channel and DriveNode, plus a logger or
 * block number where needed, read it through server or serverOpc, and convert the raw values into
 * the caller's types. The data logger methods return 0 on success and -1 on failure, logging the
 * cause. They fill structures passed by ref, so data already written stays there when a later step
 * fails. The parameter source is created on first use and cached in driveParameterSource.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Converters;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.FaultLogger;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Modules.ParameterBrowser.ViewModel;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Core.Modules.OpcServer.Wrapper
{
   public partial class OpcDriveACSX80 : OpcDrive, IOpcDrive, IDeviceDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive, IDrivePropertiesLazyLoader
   {
      /// <summary>
      /// The product name comes from Name with format 34, without asking the server. Every other
      /// code is fetched from the server together with a display format number, and that number
      /// chooses how the value becomes display text. When the server returns a null value, the text
      /// stays empty and the null is returned with the format it sent.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override DevInfo GetDeviceInfo(DevInfoCode code)
      {
         if (code == DevInfoCode.PRD_NAME)
         {
            string driveName = Name;
            return new DevInfo(driveName, driveName, 34, DevInfoCode.PRD_NAME);
         }

         string displayText = string.Empty;
         object value;
         int format;

         ((IServer)server).GetDeviceInfoData(Channel, DriveNode, code, out value, out format);

         if (value != null)
         {
            // The parameter type is worked out before the switch but is only used by the default
            // branch.
            DriveParameterType parameterType = ACSX80DisplayFormat.GetType(format);

            switch ((ACSX80DisplayFormatEnum)format)
            {
               // These formats already hold text. If the value is not a string, the "as" cast
               // leaves displayText null.
               case ACSX80DisplayFormatEnum.StringASCII:
               case ACSX80DisplayFormatEnum.Date:
               case ACSX80DisplayFormatEnum.TimeOfDay:
               case ACSX80DisplayFormatEnum.Version:
                  displayText = value as string;
                  break;
               default:
                  // The view model is built without a parameter and used only for its
                  // value-to-text conversion.
                  ParameterViewModelACSX80 viewModel = new ParameterViewModelACSX80((IDriveParameter)null);
                  try
                  {
                     displayText = viewModel.ConvertToString(value, parameterType, format);
                  }
                  catch (FormatException)
                  {
                     // A FormatException from a string value falls back to the raw string, while
                     // other values keep empty text. Exceptions other than FormatException reach
                     // the caller.
                     if (value is string)
                     {
                        displayText = value as string;
                     }
                  }
                  break;
            }
         }

         return new DevInfo(value, displayText, format, code);
      }

      /// <summary>
      /// If the first read throws, this writes 1 to a second item, waits 20 ms and reads once more.
      /// Exceptions from that second read reach the caller. It returns null when the server returns
      /// null.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override uint? GetDriveCommandWord()
      {
         uint? commandWord = null;
         object value = null;

         try
         {
            value = ((IServer)server).ReadValue(GetDriveAddress() + "UNREADABLE_123626");
            if (value != null)
            {
               // Unboxing needs a boxed uint. Any other boxed type throws InvalidCastException,
               // which also leads to the write-and-retry path.
               commandWord = (uint)value;
            }
         }
         catch
         {
            server.WriteValue(GetDriveAddress() + "UNREADABLE_161068", 1);
            Thread.Sleep(20);
            value = ((IServer)server).ReadValue(GetDriveAddress() + "UNREADABLE_123626");
            if (value != null)
            {
               commandWord = (uint)value;
            }
         }

         return commandWord;
      }

      /// <summary>
      /// On any exception this calls ReOpenDCP and returns null, with no second read in this call.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override uint? GetDriveStatusWord()
      {
         uint? statusWord = null;

         try
         {
            object value = ((IServer)server).ReadValue(GetDriveAddress() + "UNREADABLE_47602");
            if (value != null)
            {
               statusWord = (uint)value;
            }
         }
         catch
         {
            ReOpenDCP();
         }

         return statusWord;
      }

      /// <summary>
      /// Requests the item as an array of doubles. It returns null when the read reports failure or
      /// the value is not a double[].
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public double[] GetEnumValues(string opcAddress)
      {
         object value;

         if (!serverOpc.ReadValue(opcAddress, out value, OPC_COM_VARENUM.VT_ARRAY | OPC_COM_VARENUM.VT_R8))
         {
            return null;
         }

         return value as double[];
      }

      /// <summary>
      /// Builds a new fault logger on every call. Unlike the parameter source, it is not cached.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override Core.Lib.BaseClass.FaultLogger GetFaultLogger()
      {
         return new FaultLoggerACSX80(this);
      }

      /// <summary>
      /// The language list is item property index 7. A missing or short property array gives an
      /// empty list, but a non-string-array entry gives null, so callers must handle both.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override List<string> GetLanguages()
      {
         string address = string.Format("UNREADABLE_165948", Channel, DriveNode);
         object[] properties = server.GetItemProperties(address);

         if (properties == null)
         {
            return new List<string>();
         }

         if (properties.Length < 8)
         {
            return new List<string>();
         }

         string[] languages = properties[7] as string[];
         if (languages == null)
         {
            return null;
         }

         return languages.ToList();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public override IDriveParameterSource GetParameterSource()
      {
         if (driveParameterSource == null)
         {
            driveParameterSource = new OpcParameterSourceAdapterACSX80(this);
         }

         return driveParameterSource;
      }

      /// <summary>
      /// With poll true, the item is marked online only if it is not already in ItemsToUpdate. With
      /// false, it is marked offline. A null item changes nothing, and the result is always true.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override bool PollActiveReference(bool poll)
      {
         if (poll)
         {
            if (ActiveReferenceDataItem != null && !ItemsToUpdate.Contains(ActiveReferenceDataItem))
            {
               ActiveReferenceDataItem.OnLine = true;
            }
         }
         else if (ActiveReferenceDataItem != null)
         {
            ActiveReferenceDataItem.OnLine = false;
         }

         return true;
      }

      /// <summary>
      /// Writes a three-word query and then reads the answer from the same address. It returns null
      /// if the write returns non-zero, the read throws, or the answer length is not a multiple of
      /// four.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public List<AdaptivePin> ReadAdaptiveBlockConnections(AdaptivePinType queryType, uint blockID)
      {
         List<AdaptivePin> pins = null;

         ushort[] query = new ushort[3];
         query[0] = (ushort)queryType;
         // Splits the low 16 bits of blockID into two words, so 0x1234 gives 0x12 and 0x34. Bits
         // above 16 are dropped.
         query[1] = (ushort)((blockID & 0xFFFF) >> 8);
         query[2] = (ushort)(blockID & 0xFF);

         string address = "UNREADABLE_34930" + Channel.ToString() + "UNREADABLE_34936" + DriveNode.ToString() + "UNREADABLE_166010";

         if (server.WriteValueOnly(address, query) == 0)
         {
            ushort[] response = null;
            try
            {
               response = (ushort[])((IServer)server).ReadValue(address);
            }
            catch (Exception ex)
            {
               Logger.Error("UNREADABLE_166064" + ex.Message);
               response = null;
            }

            if (response != null)
            {
               int length = response.Length;
               // Each pin takes four consecutive words.
               if (length % 4 == 0)
               {
                  pins = new List<AdaptivePin>();
                  double parsedValue = 0;

                  for (int index = 0; index < length; index += 4)
                  {
                     // Word 0 packs the display format in its high byte and the unit in its low
                     // byte, so 0x0305 gives format 3 and unit 5. Word 1 is the connection type.
                     AdaptivePin pin = new AdaptivePin
                     {
                        Type = queryType,
                        DisplayFormat = (ushort)(response[index] / 256),
                        Unit = (ushort)(response[index] & 0xFF),
                        PinConnectionType = response[index + 1]
                     };

                     // Words 2 and 3 form a 32-bit raw value with word 3 high, so 0x0001 and
                     // 0x0002 give 0x00020001 = 131073.
                     uint rawValue = (uint)response[index + 3] << 16;
                     rawValue += response[index + 2];
                     pin.RawValue = rawValue;

                     // The numeric value is parsed back from the formatted text using the current
                     // culture. Text that does not parse leaves Value null.
                     if (double.TryParse(ASCX80DisplayConverter.FormatToString((int)rawValue, pin.DisplayFormat, false, null), out parsedValue))
                     {
                        pin.Value = parsedValue;
                     }
                     else
                     {
                        pin.Value = null;
                     }

                     pins.Add(pin);
                  }
               }
               else
               {
                  Logger.Error("UNREADABLE_151868");
               }
            }
         }

         return pins;
      }

      /// <summary>
      /// Reads the signal count first, then four settings in one batch, then each signal name by
      /// index.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public int ReadDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
      {
         try
         {
            string signalCountAddress = string.Format("UNREADABLE_166138", Channel, DriveNode, loggerID);
            int signalCount = (int)((IServer)server).ReadValue(signalCountAddress);

            string[] addressFormats = { "UNREADABLE_166228", "UNREADABLE_166298", "UNREADABLE_166376", "UNREADABLE_166456" };
            string[] addresses = new string[addressFormats.Length];
            for (int index = 0; index < addressFormats.Length; index++)
            {
               addresses[index] = string.Format(addressFormats[index], Channel, DriveNode, loggerID);
            }

            object[] values = server.ReadValues(addresses, false);

            try
            {
               // Each value must be a boxed int. Otherwise the cast throws, the error is logged,
               // and -1 is returned before any signal is read.
               dlConf.Mode = (ushort)(int)values[0];
               dlConf.Multiplier = (ushort)(int)values[1];
               dlConf.PostTriggerCount = (uint)(int)values[2];
               dlConf.TimeLevel = (uint)(int)values[3];
            }
            catch (Exception ex)
            {
               Logger.Error("UNREADABLE_166566" + ex);
               return -1;
            }

            string signalAddress = string.Format("UNREADABLE_166634", Channel, DriveNode, loggerID);
            string signalName = "";
            DataLoggerSignal signal = default(DataLoggerSignal);

            // Reading stops at the first empty name, so the table can hold fewer entries than
            // signalCount.
            for (int index = 0; index < signalCount; index++)
            {
               signalName = (string)((IServer)server).ReadValue(signalAddress + index.ToString("UNREADABLE_166718"));
               if (string.IsNullOrEmpty(signalName))
               {
                  break;
               }

               // The signal type is chosen by which marker text the name contains. Names that
               // match none are not added.
               if (signalName.IndexOf("UNREADABLE_9108", 0) >= 0)
               {
                  signal.Type = 1;
                  signalName.Substring(2);
                  string[] parts = signalName.Split('.');
                  signal.Id = 0;
                  // The id is built from the second and third dot-separated parts as group * 256 +
                  // number, so "x.3.7" gives 3 * 256 + 7 = 775. Any other part count leaves Id 0.
                  if (parts.Length == 3)
                  {
                     uint group = Convert.ToUInt32(parts[1]);
                     uint number = Convert.ToUInt32(parts[2]);
                     signal.Id = group * 256 + number;
                  }
                  // Entries are appended, so anything already in SignalTable stays ahead of them.
                  dlConf.SignalTable.Add(signal);
               }
               else if (signalName.IndexOf("UNREADABLE_166726", 0) >= 0)
               {
                  signal.Type = 0;
                  dlConf.SignalTable.Add(signal);
               }
               else if (signalName.IndexOf("UNREADABLE_166736", 0) >= 0)
               {
                  signal.Type = 2;
                  dlConf.SignalTable.Add(signal);
               }
            }

            // LoggerID is set only after every read has succeeded. On failure, the signals already
            // added stay in SignalTable.
            dlConf.LoggerID = loggerID;
         }
         catch (Exception ex)
         {
            Logger.Error("UNREADABLE_166746" + ex.ToString());
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// The four items are read in one batch and converted one by one. The first failed conversion
      /// logs its result and returns -1, and fields set before it keep their new values.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public int ReadDataLoggerProperties(ushort loggerID, ref DataloggerProperties dlProps)
      {
         try
         {
            string[] addressFormats = { "UNREADABLE_166812", "UNREADABLE_166886", "UNREADABLE_166138", "UNREADABLE_166986" };
            string[] addresses = new string[addressFormats.Length];
            for (int index = 0; index < addressFormats.Length; index++)
            {
               addresses[index] = string.Format(addressFormats[index], Channel, DriveNode, loggerID);
            }

            object[] values = server.ReadValues(addresses, false);
            if (values == null || values.Length < 4)
            {
               Logger.Error("UNREADABLE_167072");
               return -1;
            }

            Result<DataloggerType> loggerType = dataloggerPropertyConverter.ConvertToDataLoggerType(values[0]);
            if (loggerType.IsFailed)
            {
               Logger.Error(loggerType.ToString());
               return -1;
            }
            dlProps.LoggerType = loggerType.Value;

            Result<uint[]> timeLevels = dataloggerPropertyConverter.ConvertToUint32Array(values[1]);
            if (timeLevels.IsFailed)
            {
               Logger.Error(timeLevels.ToString());
               return -1;
            }
            uint[] levels = timeLevels.Value;
            // Time levels are appended to the existing list rather than replacing it.
            for (int index = 0; index < levels.Length; index++)
            {
               dlProps.TimeLevels.Add(levels[index]);
            }

            Result<ushort> numberOfSignals = dataloggerPropertyConverter.ConvertToUInt16ThroughInt32(values[2]);
            if (numberOfSignals.IsFailed)
            {
               Logger.Error(numberOfSignals.ToString());
               return -1;
            }
            dlProps.NumberOfSignals = numberOfSignals.Value;

            Result<uint> bufferSize = dataloggerPropertyConverter.ConvertToUInt32ThroughInt32(values[3]);
            if (bufferSize.IsFailed)
            {
               Logger.Error(bufferSize.ToString());
               return -1;
            }
            dlProps.BufferSize = bufferSize.Value;
         }
         catch (Exception ex)
         {
            Logger.Error("UNREADABLE_167144" + ex);
            return -1;
         }

         return 0;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int ReadDataLoggerSamples(ushort loggerID, uint signals, ref DataloggerSampleSets dlSampleSet)
      {
         // Signal 0 is read on its own, and the remaining signals are read in a second batch with
         // the other flag value.
         string[] firstAddresses = { string.Format("UNREADABLE_167230", Channel, DriveNode, loggerID) };
         ItemState[] firstStates = serverOpc.ReadItemStates(firstAddresses, false);

         if (firstStates == null)
         {
            return -1;
         }

         if (firstStates.Length != firstAddresses.Length)
         {
            return -1;
         }

         List<string> addresses = new List<string>();
         // Builds addresses for signals 1 to signals - 1, so signals = 4 gives 1, 2 and 3, which
         // makes four sets in total with the first read. With signals 0 or 1 the list is empty.
         for (int signal = 1; signal < signals; signal++)
         {
            addresses.Add(string.Format("UNREADABLE_167280", Channel, DriveNode, loggerID, signal));
         }

         ItemState[] states = serverOpc.ReadItemStates(addresses.ToArray(), true);

         if (states == null)
         {
            return -1;
         }

         if (states.Length != addresses.Count)
         {
            return -1;
         }

         // SampleSet must already have room for index 0 plus one slot per batch state. Samples is
         // null when a state's value is not a double[].
         dlSampleSet.SampleSet[0] = new DataloggerSampleSet
         {
            SampleTimeStart = firstStates[0].TimeStamp,
            Samples = firstStates[0].Value as double[]
         };

         for (int index = 0; index < states.Length; index++)
         {
            dlSampleSet.SampleSet[1 + index] = new DataloggerSampleSet
            {
               SampleTimeStart = states[index].TimeStamp,
               Samples = states[index].Value as double[]
            };
         }

         return 0;
      }
   }
}
