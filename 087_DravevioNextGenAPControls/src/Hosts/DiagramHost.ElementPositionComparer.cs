/*
 * Orders diagram elements by ascending Y value, so sorting a list with it puts elements with
 * smaller Y first.
 */
using System.Collections.Generic;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.ConnectionElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Interaction logic for DiagramHost.xaml
    /// </summary>
    public partial class DiagramHost
    {
        #region Scaling

        public class ElementPositionComparer : IComparer<BaseElement>
        {
            /// <summary>
            /// Neither argument may be null, since both are dereferenced.
            /// </summary>
            public int Compare(BaseElement b1, BaseElement b2)
            {
                // For example, Y 40 against Y 10 returns 1, so the element at 10 sorts first.
                if (b1.Y > b2.Y)
                    return 1;

                if (b1.Y < b2.Y)
                    return -1;

                // Equal Y values return 0 and X is never checked, so an unstable sort such as
                // List.Sort may reorder elements sharing a row.
                return 0;
            }
        }

        #endregion
    }
}
