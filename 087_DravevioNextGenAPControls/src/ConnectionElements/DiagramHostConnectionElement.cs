/*
 * Diagram-host connection wire that takes its brush and thickness from the selection state of the
 * two BlockIoPlaceholder ends it joins, and picks which path points to draw. In print mode the
 * wire is gray and 1 thick. If either end is not a BlockIoPlaceholder, the brush is null and the
 * thickness is 0.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.ConnectionElements
{
    public class DiagramHostConnectionElement : BaseConnectionElement
    {
        public DiagramHostConnectionElement(Models.ConnectionFactory.BaseConnectionFactory connectionFactory, BaseElement outputElement, BaseElement inputElement) : base(connectionFactory, outputElement, inputElement)
        {
        }

        public DiagramHostConnectionElement()
        { }

        internal override Brush GetWireBrush()
        {
            if (IsPrintMode)
                return new SolidColorBrush(Colors.Gray);

            // A selected end lends its BorderBrush. The output's brush is used whenever the output
            // is selected, whatever the input's state. The input's brush is used when only the
            // input is selected. The output's brush is the fallback when neither is selected.
            if (OutputElement is BlockIoPlaceholder outputIo && InputElement is BlockIoPlaceholder inputIo)
            {
                //input and output are selected together
                if (outputIo.IoElement is { IsSelected: true } && inputIo.IoElement is { IsSelected: true })
                    return outputIo.BorderBrush;
                if (outputIo.IoElement is { IsSelected: true } && inputIo.IoElement is not { IsSelected: true })
                    return outputIo.BorderBrush;
                //only input is selected
                if ((outputIo.IoElement is null || outputIo.IoElement is not { IsSelected: true }) && inputIo.IoElement is { IsSelected: true })
                    return inputIo.BorderBrush;

                //default
                return outputIo.BorderBrush;
            }

            return null;
        }

        internal override int GetThickness()
        {
            if (IsPrintMode)
                return 1;

            // Mirrors GetWireBrush: the thickness is 3 when either end's IoElement is selected and
            // 1 when neither is. A null IoElement counts as unselected.
            if (OutputElement is BlockIoPlaceholder outputIo && InputElement is BlockIoPlaceholder inputIo)
            {
                //input and output are selected together
                if (outputIo.IoElement is { IsSelected: true } && inputIo.IoElement is { IsSelected: true })
                    return 3;

                //output is selected
                if (outputIo.IoElement is { IsSelected: true } && inputIo.IoElement is not { IsSelected: true })
                    return 3;

                //only input is selected
                if ((outputIo.IoElement is null || outputIo.IoElement is not { IsSelected: true }) && inputIo.IoElement is { IsSelected: true })
                    return 3;
                return 1;

            }
            return 0;
        }

        internal override IEnumerable<Point> GetPoints()
        {
            var points = Path.PathPoints.ToList();
            // A selected connection draws from Path.AllPoints instead of the copied PathPoints
            // list.
            if (IsSelected)
            {
                points = Path.AllPoints;
            }
            return points;
        }
    }
}
