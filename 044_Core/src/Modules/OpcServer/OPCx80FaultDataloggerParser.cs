/*
 * Reads a fault datalogger file from a drive, or takes one already in memory, and turns it into a
 * DataloggerConfiguration and per-signal sample arrays. The byte buffer is split into 32-bit words
 * and walked as a chain of blocks. A leading type-0 block gives the block count, a type-57 block
 * fills the DlogDataHeader and signal list and creates the DlogData store, and type-58 blocks
 * append interleaved samples to that store. After the walk, each signal's parameter is resolved to
 * a ParameterDTO through the given parameter source or the drive's server, and each signal's raw
 * words are scaled and given a start time. The parser keeps its tables in instance fields, so
 * calls on one instance must not overlap.
 */
namespace Core.Modules.OpcServer
{
  using Core.Lib.BaseClass;
  using Core.Lib.Interface;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Runtime.CompilerServices;

  internal class OPCx80FaultDataloggerParser
  {
    /// <summary>
    /// Filled from the type-57 block. Only its Signals list is cleared at the start of each parse,
    /// so the other fields keep the last values read until a new type-57 block overwrites them.
    /// </summary>
    private readonly DlogDataHeader m_dlogDataHeaderTable;
    /// <summary>
    /// Every block read during the last parse, in file order, including block types that are
    /// stepped over; cleared at each parse.
    /// </summary>
    private readonly List<Header>   m_headerTable;
    /// <summary>
    /// Created by a type-57 block with one list per signal. It is not reset at the start of a
    /// parse, so it stays null until the first header block seen on this instance.
    /// </summary>
    private          DlogData       m_dlog;

    /// <summary>
    /// Fetches the file named FaultDatalogger_ plus the log number in invariant digits from the
    /// drive's sys/ folder; for example, 3 gives FaultDatalogger_3. A nonzero ReadFile result
    /// returns false with a new, empty config. Otherwise the buffer is parsed with no parameter
    /// source, so signal parameters are looked up through the drive's server.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ReadAndParseFaultDataLogger(uint faultDataLog, out DataloggerConfiguration config, out DataloggerSampleSets samples, Wrapper.OpcDrive drive)
    {
      var retVal = false;
      byte[] buffer;

      config  = new DataloggerConfiguration();
      samples = default(DataloggerSampleSets);

      if (drive.GetServer().ReadFile(drive.Channel, drive.DriveNode, "sys/", "FaultDatalogger" + "_" + faultDataLog.ToString(CultureInfo.InvariantCulture), out buffer) != 0)
      {
        retVal = false;
      }
      else
      {
        retVal = this.ParseFaultLogData(buffer, out config, out samples, null, drive);
      }

      return retVal;
    }

    /// <summary>
    /// Parses a buffer already in hand. When driveParams is given, it is used for parameter lookup
    /// and drive is not asked; when it is null, lookup falls back to the drive's server.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ReadAndParseFaultDataLogger(byte[] buffer, out DataloggerConfiguration config, out DataloggerSampleSets samples, Wrapper.OpcDrive drive, IDriveParameterSource driveParams = null)
  {
      var retVal = this.ParseFaultLogData(buffer, out config, out samples, driveParams, drive);
      return retVal;
    }

    /// <summary>
    /// Divides a raw word by ten to the power displayFormat. For data types 16, 4 and 1 the word is
    /// first read as a signed 32-bit value, so 0xFFFFFF9C with format 2 gives -100 / 100 = -1.0.
    /// Other types stay unsigned, so 12345 with format 3 gives 12.345.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static double ScaleToDouble(uint value, uint displayFormat, uint dataType)
  {
      double mul = 10.0;
      double retVal;

      if (dataType == 16 || dataType == 4 || dataType == 1)
      {
        // these types are cast to int before we convert it
        int val = (Int32)value;

        mul = Math.Pow(10.0, displayFormat);
        retVal = val / mul;
      }
      else
      {
        retVal = Convert.ToDouble(value);
        mul = Math.Pow(10.0, displayFormat);
        retVal = Convert.ToDouble(value) / mul;
      }

      return retVal;
    }

    /// <summary>
    /// Returns false on a malformed block, a thrown exception or a multiplier above 65535; config
    /// and samples are then only partly filled. The block loop must finish before the
    /// post-processing, because the parameter lookup and scaling read the signal list and sample
    /// store that the loop builds.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal bool ParseFaultLogData(byte[] buf, out DataloggerConfiguration config, out DataloggerSampleSets samples, IDriveParameterSource parSource, Wrapper.OpcDrive drive)
    {
      var retVal = true;

      config = new DataloggerConfiguration { DriveParameterSource = parSource };
      samples = default(DataloggerSampleSets);
      // The header table and sample store are members, so one instance cannot parse two files at
      // once; the signal list is cleared here so a second parse on the same instance starts from
      // an empty list.
      this.m_headerTable.Clear();
      this.m_dlogDataHeaderTable.Signals.Clear();

      // Words are copied raw in machine byte order, and trailing bytes that do not fill a whole
      // word are dropped; for example, a 10-byte buffer gives 2 words.
      var bf = new uint[buf.Length / 4];
      Buffer.BlockCopy(buf, 0, bf, 0, bf.Length * 4);

      try
      {
        // i counts the blocks read and index is how many blocks to read. index starts at 1, so
        // only the first block is read until a type-0 first block supplies the total, and that
        // total includes the first block itself.
        uint i = 0;
        uint index = 1;
        uint offset = 0;

        while (i < index)
        {
          var err = new Header();
          err.LANSARA  = bf[offset];
          err.type = bf[offset + 1];
          err.size = bf[offset + 2];

          // Each block is a three-word prefix (LANSARA, type, size) followed by size - 3 payload
          // words; size counts whole 32-bit words, so a size below 3 or past the end of the buffer
          // ends parsing as a failure.
          if (err.size < 3 || err.size > bf.Length - offset)
          {
            retVal = false;
            break;
          }

          err.data = new uint[err.size - 3];

          for (uint j = 0; j < err.size - 3; j++)
          {
            err.data[j] = bf[offset + 3 + j];
          }

          // Only a type-0 block in first position sets the count. If the first block has another
          // type, index stays 1 and the loop stops after that block.
          if (i == 0 && err.type == 0)
          {
            index = err.data[0];
          }
          else if (err.type == 57)
          {
            // Header block: payload words 0 to 29 are fixed fields, then four words per signal
            // follow from word 30. A payload shorter than 30 words makes an index throw, which the
            // catch turns into failure. Days is the low half of word 1 and Source is the high
            // half.
            this.m_dlogDataHeaderTable.Ticks = err.data[0];
            this.m_dlogDataHeaderTable.Source = (ushort)(err.data[1] >> 16);

            this.m_dlogDataHeaderTable.Days = (ushort)(err.data[1] & 0x0000FFFF);
            this.m_dlogDataHeaderTable.Timelevel = err.data[2];
            this.m_dlogDataHeaderTable.Multiplier = err.data[3];
            this.m_dlogDataHeaderTable.LoggerID = err.data[4];
            this.m_dlogDataHeaderTable.SignalCount = err.data[5];
            this.m_dlogDataHeaderTable.FileType = err.data[6];
            this.m_dlogDataHeaderTable.SWVersion = err.data[7];
            this.m_dlogDataHeaderTable.DVer1 = err.data[8];
            this.m_dlogDataHeaderTable.DVer2 = err.data[9];
            this.m_dlogDataHeaderTable.DVer3 = err.data[10];
            this.m_dlogDataHeaderTable.TVer1 = err.data[11];
            this.m_dlogDataHeaderTable.TVer2 = err.data[12];
            this.m_dlogDataHeaderTable.TVer3 = err.data[13];
            this.m_dlogDataHeaderTable.SampleCount = err.data[14];
            this.m_dlogDataHeaderTable.PostTriggerSampleCount = err.data[15];

            // Each Foo field holds the sum of two adjacent words, computed in uint before it is
            // widened to ulong.
            var ticks = new FiredTrigger();
            ticks.TriggerID = err.data[16];
            ticks.OperationMode = err.data[17];
            ticks.DataType = err.data[18];
            ticks.Days = err.data[19];
            ticks.Source = err.data[20];
            ticks.Ticks = err.data[21];
            ticks.Foo1 = err.data[22] + err.data[23];
            ticks.Foo2 = err.data[24] + err.data[25];
            ticks.Foo3 = err.data[26] + err.data[27];
            ticks.Foo4 = err.data[28] + err.data[29];
            this.m_dlogDataHeaderTable.Trigger = ticks;

            // Rejects a signal count that the payload cannot hold. For example, 38 payload words
            // leave room for (38 - 30) / 4 = 2 signal entries, so a count of 3 fails.
            if (this.m_dlogDataHeaderTable.SignalCount > (uint)(err.data.Length - 30) / 4)
            {
              retVal = false;
              break;
            }

            for (uint raw2 = 0; raw2 < this.m_dlogDataHeaderTable.SignalCount; raw2++)
            {
              var enu2 = new DLogSignal();
              enu2.SourceType = err.data[30 + (raw2 * 4)];
              enu2.DataType = err.data[1 + 30 + (raw2 * 4)];
              enu2.Signal = err.data[2 + 30 + (raw2 * 4)];
              enu2.DispFormatAndUnit = err.data[30 + (raw2 * 4) + 3];
              this.m_dlogDataHeaderTable.Signals.Add(enu2);
            }

            // Replacing the store here discards samples from any earlier header block or earlier
            // parse.
            this.m_dlog = new DlogData(this.m_dlogDataHeaderTable.SignalCount);
          }
          else if (err.type == 58)
          {
            // A sample block that comes before any header block stops the loop without setting
            // failure.
            if (this.m_dlog == null)
            {
              break;
            }

            var signalCount = this.m_dlogDataHeaderTable.SignalCount;
            if (signalCount == 0)
            {
              retVal = false;
              break;
            }

            // Samples are interleaved by signal, with one word per signal in each row. With 2
            // signals and size 9 there are 6 payload words and 3 rows, read as a0 b0 a1 b1 a2 b2.
            // Words left over after the last full row are ignored, and later type-58 blocks keep
            // appending to the same lists.
            var rowCount = (err.size - 3) / signalCount;
            uint position = 0;

            for (uint row = 0; row < rowCount; row++)
            {
              for (var col = 0; col < signalCount; col++)
              {
                this.m_dlog.AddSignal(col, err.data[position]);
                position++;
              }
            }
          }

          // size counts the prefix too, so the next block starts right after this block's payload.
          // Blocks of any other type are stepped over and only recorded.
          offset += err.size;
          this.m_headerTable.Add(err);
          ++i;
        }
      }
      catch
      {
        // Any out-of-range index or other exception during the walk ends as a failed parse.
        retVal = false;
      }

      if (!retVal)
      {
        return retVal;
      }

      config.LoggerID = this.m_dlogDataHeaderTable.LoggerID;
      config.TimeLevel = this.m_dlogDataHeaderTable.Timelevel;
      // Convert.ToUInt16 throws OverflowException for multipliers above 65535, so such a
      // multiplier makes the parse fail.
      if (this.m_dlogDataHeaderTable.Multiplier > ushort.MaxValue)
      {
        return false;
      }

      config.Multiplier = Convert.ToUInt16(this.m_dlogDataHeaderTable.Multiplier);
      config.PostTriggerCount = this.m_dlogDataHeaderTable.PostTriggerSampleCount;

      foreach (var signal in this.m_dlogDataHeaderTable.Signals)
      {
        // Each signal word packs a parameter index above a one-byte subindex; for example, 2817
        // gives index 11 and subindex 1.
        var parIndex = (int)signal.Signal / 256;
        var parSubIndex = (int)signal.Signal & 0xFF;

        ParameterDTO item = null;
        if (parSource != null)
        {
          // An unknown parameter still gets a placeholder named index,subindex with value 0 and
          // text -, so every signal has an entry when a parameter source is given.
          var parameterViewModel = (ParameterViewModel)parSource.GetParameterViewModel(parIndex, parSubIndex);
          if (parameterViewModel == null)
          {
            item = new ParameterDTO(string.Empty, "Index", string.Format("{0},{1}", parIndex, parSubIndex), parIndex, parSubIndex, 0, "-");
          }
          else
          {
            item = new ParameterDTO(string.Empty, "Index", parameterViewModel.Name, parIndex, parSubIndex, parameterViewModel.ValueAsObject, parameterViewModel.Value);
          }
        }
        else if (drive != null && drive.GetServer() != null)
        {
          // Without a parameter source, the drive's server is asked. A null result is not added,
          // so SignalDTOTable can then be shorter than the signal list, and its positions no
          // longer match the sample sets.
          item = (ParameterDTO)drive.GetServer().TestParameter(drive.Channel, drive.DriveNode, parIndex, parSubIndex);
        }

        if (item != null)
        {
          config.SignalDTOTable.Add(item);
        }
      }

      // One sample set is made per declared signal, in the same order as the header's signal list.
      samples.SampleSet = new DataloggerSampleSet[this.m_dlogDataHeaderTable.SignalCount];

      for (uint uid = 0; uid < samples.SampleSet.Length; uid++)
      {
        DLogSignal signal = this.m_dlogDataHeaderTable.Signals[(int)uid];
        var scaled = new double[this.m_dlog.SignalCount((int)uid)];
        var values = this.m_dlog.GetSignals((int)uid);

        for (var raw0 = 0; raw0 < scaled.Length; raw0++)
        {
          // Only source type 1 is scaled. Its display format sits in bits 8 to 15 of
          // DispFormatAndUnit, so 0x0203 gives 2. A format of 10 or more, and every other source
          // type, keeps the raw word as a double.
          if (signal.SourceType == 1)
          {
            var displayFormat = (signal.DispFormatAndUnit & 0x00FF00) / 256;
            if (displayFormat < 10)
            {
              scaled[raw0] = ScaleToDouble(values[raw0], displayFormat, signal.DataType);
            }
            else
            {
              scaled[raw0] = values[raw0];
            }
          }
          else
          {
            scaled[raw0] = values[raw0];
          }
        }

        samples.SampleSet[uid].Samples = scaled;

        // Every sample set gets the same start time. Days counts from 1 on the base date given
        // here, and Ticks are tenths of a microsecond, so Days 1 with Ticks 10,000,000 adds
        // exactly 1,000 ms.
        var timeSpan = new DateTime(1980, 1, 1);
        timeSpan = timeSpan.AddDays(this.m_dlogDataHeaderTable.Days - 1);
        timeSpan = timeSpan.AddMilliseconds(this.m_dlogDataHeaderTable.Ticks / 10000.0);
        samples.SampleSet[uid].SampleTimeStart = timeSpan;
      }

      return retVal;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public OPCx80FaultDataloggerParser()
    {
      this.m_dlogDataHeaderTable = new DlogDataHeader();
      this.m_headerTable = new List<Header>();
    }

    /// <summary>
    /// One block as read from the buffer: the three prefix words plus a copy of its payload.
    /// </summary>
    internal class Header
    {
      public uint LANSARA { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint[] data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint size { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint type { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public Header()
      {
      }
    }

    /// <summary>
    /// The four words that describe one signal in the header block, in file order SourceType,
    /// DataType, Signal, DispFormatAndUnit.
    /// </summary>
    internal struct DLogSignal
    {
      public uint DataType;
      public uint DispFormatAndUnit;
      public uint Signal;
      public uint SourceType;
    }

    /// <summary>
    /// Trigger fields taken from header payload words 16 to 29.
    /// </summary>
    internal struct FiredTrigger
    {
      public uint DataType;
      public uint Days;
      public ulong Foo1;
      public ulong Foo2;
      public ulong Foo3;
      public ulong Foo4;
      public uint OperationMode;
      public uint Source;
      public uint Ticks;
      public uint TriggerID;
    }

    /// <summary>
    /// Header fields decoded from a type-57 block. The constructor starts with an empty signal list
    /// and a zeroed trigger.
    /// </summary>
    internal class DlogDataHeader
    {
      public ushort Days { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint DVer1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint DVer2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint DVer3 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint FileType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint LoggerID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint Multiplier { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint PostTriggerSampleCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint SampleCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint SignalCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public List<DLogSignal> Signals { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public ushort Source { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint SWVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint Ticks { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint Timelevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public FiredTrigger Trigger { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint TVer1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint TVer2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
      public uint TVer3 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public DlogDataHeader()
      {
        this.Trigger = new FiredTrigger();
        this.Signals = new List<DLogSignal>();
      }
    }

    /// <summary>
    /// Per-signal sample store indexed by signal position. An id outside the count given at
    /// construction throws.
    /// </summary>
    internal class DlogData
    {
      private readonly List<List<uint>> m_data;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public DlogData(uint signals)
      {
        this.m_data = new List<List<uint>>();
        for (var i = 0; i < signals; i++)
        {
          this.m_data.Add(new List<uint>());
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void AddSignal(int id, uint value)
      {
        this.m_data[id].Add(value);
      }

      /// <summary>
      /// Returns a copy, so changing the returned array does not alter the store.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public uint[] GetSignals(int id)
      {
        return this.m_data[id].ToArray();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int SignalCount(int id)
      {
        return this.m_data[id].Count;
      }
    }
  }
}
