/*
 * A serializable pair of double coordinates, both zero on construction.
 */
using System;

namespace Dravevio.NextGenAP.Controls.Io.StateProvider.Entities
{
    [Serializable]
    public class PointState
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}
