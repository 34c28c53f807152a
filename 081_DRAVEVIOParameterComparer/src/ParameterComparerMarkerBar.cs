/*
 * Draws a marker strip that summarizes an array of comparison results. The bar's height is split
 * into slots of MarkerHeight, and each slot covers a consecutive run of results and collects one
 * color for each mismatch kind found in that run. Markers are rebuilt when results are assigned,
 * on resize and on Repaint, but only after results have been set.
 */
namespace DRAVEVIO.ParameterComparer
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using DRAVEVIO.ParameterComparer.Controls;

    public class ParameterComparerMarkerBar : MarkerBar
    {
        private ComparisonResult[] comparisonResults;
        private IContainer components;

        public ParameterComparerMarkerBar() => InitializeComponent();

        public ComparisonResult[] ComparisonResults
        {
            get => null;
            set
            {
                // Assigning null is ignored, so the previous results and markers stay in place.
                if (value == null)
                    return;
                comparisonResults = value;
                RefreshMarkers();
                Invalidate();
            }
        }

        public void Repaint()
        {
            RefreshMarkers();
            Refresh();
        }

        protected override void OnResize(EventArgs e)
        {
            // Markers are rebuilt for the new height before the control is repainted.
            RefreshMarkers();
            base.OnResize(e);
            Refresh();
        }

        private void RefreshMarkers()
        {
            if (comparisonResults == null)
                return;
            // When not even one marker fits, the old markers are kept instead of dividing by a
            // zero marker count below.
            if (Height / MarkerHeight < 1)
                return;

            Markers = new Marker[Height / MarkerHeight];
            ItemsPerMarker = comparisonResults.Length / Markers.Length;
            // For example, 10 results over 4 markers gives 2 per marker with 2 left over, so the
            // first two markers take 3 items each and the last two take 2.
            ItemsExcess = comparisonResults.Length % Markers.Length;

            int itemsExcess = ItemsExcess;
            int index = 0;
            for (int i = 0; i < Markers.Length; i++)
            {
                int count = ItemsPerMarker;
                if (itemsExcess != 0)
                {
                    ++count;
                    --itemsExcess;
                }
                Markers[i] = new Marker(index, count);

                // index carries on from the previous marker, so each result falls into exactly one
                // marker.
                for (int j = 0; index < comparisonResults.Length && j < count; index++, j++)
                {
                    var comparisonResult = comparisonResults[index];
                    Color color;
                    // Property mismatches take their colors from the kind of each sub-comparison
                    // instead of from their own kind.
                    if (comparisonResult.MismatchType == MismatchType.Property)
                    {
                        foreach (var subComparison in comparisonResult.SubComparisions)
                        {
                            color = ChangeType2Color(subComparison.MismatchType);
                            // Black stands for kinds that have no color and is never added, and
                            // each color appears at most once per marker.
                            if (color != Color.Black && !Markers[i].ColorMarkers.Contains(color))
                                Markers[i].ColorMarkers.Add(color);
                        }
                    }
                    else
                    {
                        color = ChangeType2Color(comparisonResult.MismatchType);
                        if (color != Color.Black && !Markers[i].ColorMarkers.Contains(color))
                            Markers[i].ColorMarkers.Add(color);
                    }
                }
            }
        }

        private Color ChangeType2Color(MismatchType comparisonType)
        {
            switch (comparisonType)
            {
                case MismatchType.OnlyReference:
                    return Color.Blue;
                case MismatchType.OnlySource:
                    return Color.Green;
                case MismatchType.Property:
                    return Color.Red;
                default:
                    // Any other kind maps to Black, which the marker loop skips.
                    return Color.Black;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() => this.SuspendLayout();
    }
}
