/*
 * Records a crossing as a point plus an integer direction value. The point is created up front, so
 * it starts at zero rather than null.
 */
using System;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider.Entities
{
    [Serializable]
    public class CrossingInfoState
    {
        public CrossingInfoState()
        {
            this.Point = new PointState();
        }

        public PointState Point { get; set; }

        public int Directions { get; set; }
    }
}
