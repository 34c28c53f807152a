using System.Collections.Generic;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements.StructuredElements;
using Dravevio.NextGenAP.Controls.ConnectionElements;
using Dravevio.NextGenAP.Controls.Helpers;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Panels;
using Dravevio.NextGenAP.Controls.Dispatcher;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.Hosts.DragHelpers;
using Dravevio.NextGenAP.Controls.NextGenAP.Utilities.Messaging.UserMessaging;
using Dravevio.NextGenAP.Controls.StencilElements;
using Dravevio.NextGenAP.Controls.UndoRedo;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.NextGenAP.Core.Types;
using Dravevio.NextGenAP.Core.UndoRedo.Interface;
using Dravevio.NextGenAP.Core.UndoRedo.UndoRedoActions;
using Dravevio.NextGenAP.Core.UndoRedo.UndoRedoManager;
using Dravevio.NextGenAP.CrossCutting.Editors;
using Dravevio.NextGenAP.Core.Enums;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Abstract.ScalingSimulation;
using Dravevio.NextGenAP.Controls.Contactors;
using Dravevio.NextGenAP.Controls.DiagramConverter;
using Dravevio.NextGenAP.Controls.Hosts.Scaling;
using Dravevio.NextGenAP.Controls.Properties;
using Dravevio.NextGenAP.Core.Constants;
using Dravevio.NextGenAP.CrossCutting.Blocks;
using Dravevio.NextGenAP.AS.Common.Domain.Interfaces.Certificates;
using Dravevio.NextGenAP.AS.Common.Domain.Interfaces.LLDL;
using Dravevio.NextGenAP.Miscellaneous;
using CrossCuttingConstants = Dravevio.NextGenAP.Core.Constants.CrossCuttingConstants;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// Interaction logic for DiagramHost.xaml
    /// </summary>
    public partial class DiagramHost
    {
        #region Scaling

        /// <summary>
        /// Orders diagram elements by their Y coordinate, so sorting with it puts elements from top
        /// to bottom. X is never compared, so two elements at the same height count as equal
        /// whatever their horizontal position.
        /// </summary>
        public class ElementPositionComparer : IComparer<BaseElement>
        {
            /// <summary>
            /// Both arguments are dereferenced without a null check, so sorting a list that holds
            /// null makes Compare throw.
            /// </summary>
            public int Compare(BaseElement b1, BaseElement b2)
            {
                if (b1.Y > b2.Y)
                    return 1;

                // If either Y is NaN, both tests fail and the result is 0. That can break the
                // consistency a sort relies on.
                if (b1.Y < b2.Y)
                    return -1;

                // Equal heights return 0, and List.Sort is not stable, so the order of elements at
                // the same height is not kept.
                return 0;
            }
        }

        #endregion
    }
}
