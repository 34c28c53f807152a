/*
 * Stores a serializable connection between an output element and an input element, both named by
 * string, along with its point lists and crossing records. The constructor starts all four lists
 * empty so that callers can append to them at once.
 */
using System;
using System.Collections.Generic;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider.Entities
{
    [Serializable]
    public class ConnectionState
    {
        public ConnectionState()
        {
            this.PathPoints = new List<PointState>();
            this.AllPoints = new List<PointState>();
            this.MergedPoints = new List<PointState>();
            this.CrossingInfos = new List<CrossingInfoState>();
        }

        public string Id { get; set; }

        public string OutputElement { get; set; }

        public string InputElement { get; set; }

        public List<PointState> PathPoints { get; set; }

        public List<PointState> AllPoints { get; set; }

        public List<PointState> MergedPoints { get; set; }

        public bool IsFound { get; set; }

        public List<CrossingInfoState> CrossingInfos { get; set; }
    }
}
