using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace PSL2DataViewerModule.Models
{
    /// <summary>
    /// CSV document model
    /// </summary>

    public class CsvDocument
    {
        /// <summary>
        /// Stays 0 when no BU1_FAULTS header is found, so a missing column reads column 0 instead.
        /// </summary>
        public int bu1FaultsIndex;
        public int bu2FaultsIndex;
        public int sampleCtrIndex;
        public List<int> chFirstIndex; // index of IA
        public List<int> debugIndex;    // index of DEBUG-x
        public List<int> noCommLatchIndex; //index of no comm latched faults
        public List<int> linkErrIndex;     // index of link error faults
        public List<int> commErrIndex;     //index of comm faults
        public List<int> plFaultIndex;
        public List<int> psFaultIndex;
        public List<int> pfFaultIndex;
        /// <summary>
        /// One-based position of the BAMU column within chFirstIndex, taken right after it is
        /// added; -1 means no such header was seen.
        /// </summary>
        public int BAMUChnl = -1;

        /// <summary>
        /// Gets the headers.
        /// </summary>
        /// <value>The headers.</value>
        public string[] Headers { get; private set; }
        ///// <summary>
        ///// Gets the items.
        ///// </summary>
        ///// <value>The items.</value>
        public Collection<string[]> Items { get; private set; }
        public string TriggerDate { get; set; }
        public string TriggerTime { get; set; }

        /// <summary>
        /// Loads the specified filename.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// 

        public void Load(string fileName, char separator = '\0')
        {
            chFirstIndex = new List<int>();  // index of IA-11  IA-12 ... 
            debugIndex = new List<int>();    // index of DEBUG-0 .... DEBUG-7
            plFaultIndex = new List<int>();  // index of PL_FAULT ...
            psFaultIndex = new List<int>();  // index of PS_FAULT ...
            pfFaultIndex = new List<int>();  // index of PF_FAULT ...
            noCommLatchIndex = new List<int>(); //index of no comm latched faults
            linkErrIndex = new List<int>();     // index of link error faults
            commErrIndex = new List<int>();     //index of comm faults
            // FileShare.ReadWrite lets the log be opened while another process still has it open
            // for writing.
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var reader = new StreamReader(stream);

                //// read the headers line
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    // Runs before the null check below, so it relies on ReadLine not returning
                    // null while EndOfStream is false.
                    if (line.StartsWith("Time:")) {
                        // Drops the first six characters ("Time:" plus one more), then splits on
                        // ':'. A clock time with its own colons leaves only the hour in
                        // TriggerTime, and a line without a colon leaves it null.
                        var tDate = line.Remove(0,6);
                        TriggerDate = tDate.Split(':')[0];
                        TriggerTime = tDate.Split(':').ElementAtOrDefault(1);
                    }
                    if (line != null && line.StartsWith("Time (ms)"))
                    {

                        // With the default '\0' separator nothing is split, and the whole line
                        // becomes one header.
                        Headers = line.Split(separator);
                        int ctr = 0;
                        foreach (string h in Headers)
                        {
                            // Header prefixes are checked in this order and only the first match
                            // counts, so a header starting with DEBUG is never taken as a channel.
                            if (h.StartsWith("DEBUG"))
                            {
                                debugIndex.Add(ctr);
                            }
                            else if (h.StartsWith("IA"))
                            {
                                chFirstIndex.Add(ctr);
                            }
                            else if (h.StartsWith("BAMU MEAS2 (%)"))
                            {
                                 // The BAMU column is listed both as a channel and as a debug
                                 // signal.
                                 chFirstIndex.Add(ctr);
                                 debugIndex.Add(ctr);
                                 BAMUChnl = chFirstIndex.Count();
                            } 
                            else if (h.StartsWith("PL_FAULT")) {
                                plFaultIndex.Add(ctr);
                            }
                            else if (h.StartsWith("PS_FAULT"))
                            {
                                psFaultIndex.Add(ctr);
                            }
                            else if (h.StartsWith("PF_FAULT")) 
                            {
                                pfFaultIndex.Add(ctr);
                            }
                            else if(h.StartsWith("No Comm Latched")) {
                                noCommLatchIndex.Add(ctr);
                            }
                            else if (h.StartsWith("Link Error"))
                            {
                                linkErrIndex.Add(ctr);
                            }
                            else if (h.StartsWith("Comm Error"))
                            {
                                commErrIndex.Add(ctr);
                            }
                            else if (h.StartsWith("BU1_FAULTS")) {
                                bu1FaultsIndex = ctr;
                            }
                            else if (h.StartsWith("BU2_FAULTS"))
                            {
                                bu2FaultsIndex = ctr;
                            }
                            else if (h.StartsWith("Sample counter"))
                            {
                                sampleCtrIndex = ctr;
                            }
                            // The counter advances for every header, so stored indexes match the
                            // field positions in each data row.
                            ctr++;
                        }
                        // Stops at the first header line; any later "Time (ms)" line is read as
                        // data.
                        break;
                    }
                }
                // Without a header line every remaining line was already consumed, Items stays
                // empty and Headers stays null.
                Items = new Collection<string[]>();

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    // Empty lines are skipped, so Items holds only rows with content, each split
                    // the same way as the headers.
                    if (line != null && line.Length != 0)
                    {
                        Items.Add(line.Split(separator));
                    }
                }
            }
        }
        private int Count(string s, char c)
        {
            return s.Count(ch => ch == c);
        }

    }

}
