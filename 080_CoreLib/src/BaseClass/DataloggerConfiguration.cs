/*
 * Collects the settings of one data logger setup: its identifier, type, mode, multiplier,
 * sample-set and post-trigger counts, time level, trigger, target file and two signal lists. Both
 * lists are created once with the object and are exposed without setters, so callers fill them in
 * place. Nothing here keeps SignalTable and SignalDTOTable the same length or in the same order.
 * BytesPerSample is recomputed from SignalTable on every read, so it follows whatever has been
 * added.
 */
using System.Collections.Generic;
using Core.Lib.Interface;

namespace Core.Lib.BaseClass
{
    public class DataloggerConfiguration
    {
        /// <summary>
        /// Readonly with a getter-only property: the list instance is never replaced, only its
        /// contents change, so references held elsewhere stay valid.
        /// </summary>
        private readonly List<ParameterDTO> _signalDTOTable = new List<ParameterDTO>();

        private readonly List<DataLoggerSignal> _signalTable = new List<DataLoggerSignal>();

        private IDriveParameterSource _driveParameterSource;
        private uint _loggerID;
        private DataloggerType _loggerType;
        private ushort _mode;
        private ushort _multiplier;
        private uint _numberOfSampleSets;
        private uint _postTriggerCount;
        private uint _timeLevel;

        public DataloggerConfiguration()
        {
            DriveParameterSource = null;
        }

        public IDriveParameterSource DriveParameterSource
        {
            get => _driveParameterSource;
            set => _driveParameterSource = value;
        }

        public uint LoggerID
        {
            get => _loggerID;
            set => _loggerID = value;
        }

        public DataloggerType LoggerType
        {
            get => _loggerType;
            set => _loggerType = value;
        }

        public ushort Mode
        {
            get => _mode;
            set => _mode = value;
        }

        public ushort Multiplier
        {
            get => _multiplier;
            set => _multiplier = value;
        }

        public uint NumberOfSampleSets
        {
            get => _numberOfSampleSets;
            set => _numberOfSampleSets = value;
        }

        public uint PostTriggerCount
        {
            get => _postTriggerCount;
            set => _postTriggerCount = value;
        }

        public List<ParameterDTO> SignalDTOTable
        {
            get { return _signalDTOTable; }
        }

        /// <summary>
        /// BytesPerSample reads this list's Count: three signals give 4 × 3 = 12 bytes per sample,
        /// and an empty table gives 0.
        /// </summary>
        public List<DataLoggerSignal> SignalTable
        {
            get { return _signalTable; }
        }

        public uint TimeLevel
        {
            get => _timeLevel;
            set => _timeLevel = value;
        }

        /// <summary>The file the ACS x80 drive writes the samples to, and its trigger.</summary>
        public string TargetFile { get; set; }

        public uint Trigger { get; set; }

        /// <summary>A sample holds one 4-byte value of each signal.</summary>
        public uint BytesPerSample => 4u * (uint)SignalTable.Count;
    }

    /// <summary>
    /// As a value type, an element read from SignalTable is a copy. To change one, modify a local
    /// copy and assign it back to the list index, because setting a property directly on the
    /// indexer result does not compile.
    /// </summary>
    public struct DataLoggerSignal
    {
        private uint _dataFormat;
        private uint _id;
        private uint _type;

        public uint DataFormat
        {
            get => _dataFormat;
            set => _dataFormat = value;
        }

        public uint Id
        {
            get => _id;
            set => _id = value;
        }

        public uint Type
        {
            get => _type;
            set => _type = value;
        }
    }
}
