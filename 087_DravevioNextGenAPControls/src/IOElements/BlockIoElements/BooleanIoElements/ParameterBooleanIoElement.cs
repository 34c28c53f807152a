
using Dravevio.NextGenAP.Controls.Abstract;

using Dravevio.Tools.Common.Messaging;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;




namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements
{
    /// <summary>
    /// Boolean input bound to a drive parameter; shows either its value or its address text, and
    /// encodes the address as a numeric parameter index.
    /// </summary>
    public class ParameterBooleanIoElement : BooleanIoElement
    {
        public ParameterBooleanIoElement()
        {
        }

        public ParameterBooleanIoElement(string name, string shortName) : base(name, shortName)
        {
        }

        #region === EventHandlers ===

        protected override void OnLoaded()
        {
            base.OnLoaded();

            this.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();

            // A new delegate for the same method matches the one added in OnLoaded, so
            // RemoveHandler still detaches it.
            this.RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
        }

        #endregion

        #region === overrides ===

        protected override string GetDefaultDisplayName()
        {
            return Dravevio.NextGenAP.Localization.Localization.GetString("PARAMETER");
        }

        protected override string GetDefaultShortName()
        {
            return Dravevio.NextGenAP.Localization.Localization.GetString("PARAMETER_SHORTNAME");
        }

        public override Visibility GetBitListVisibility()
        {
            return Visibility.Visible;
        }

        internal override UIElement ValueViewer
        {
            get
            {
                return GetValueViewer();
            }
        }

        protected override UIElement GetValueViewer()
        {
            if (DisplayMode == IoDisplayMode.Value)
            {
                return ValueCheckBox;
            }

            // The address text is recoloured on every call, so the brush resource must be
            // resolvable from this element.
            TextBlock textBox = AddressViewBox.Child as TextBlock;
            if (textBox != null)
            {
                textBox.Foreground = this.FindResource("Label_Address_ForegroundBrush") as System.Windows.Media.Brush;
            }

            return AddressViewBox;
        }

        protected override void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if (element == null)
            {
                return;
            }

            if (this.DisplayMode == IoDisplayMode.Value)
            {
                base.ArrangeViewer(element, arrangeBounds);
                return;
            }

            // Mimic the position of an empty box
            element.Arrange(new Rect(0, this.DesiredSize.Height / 2d - element.DesiredSize.Height / 2d,
                element.DesiredSize.Width, element.DesiredSize.Height));
        }

        /// <summary>Validate the parameter</summary>
        public override void UpdateParameterAddress(bool isUnitTest = false)
        {
            // A blank or whitespace address is stored as empty and ParameterAddress keeps its
            // previous value.
            if (string.IsNullOrWhiteSpace(FormattedParameterAddress))
            {
                this.FormattedParameterAddress = string.Empty;
                return;
            }

            // Validation
            Byte groupByte, ionIndexByte, bitByte, ovrByte;
            int ovrValue = 0, groupIndex, ionIndex;

            ParameterValidationHelper.ParseGroupIndexAndBit(this.FormattedParameterAddress, out groupIndex, out ovrValue, out ionIndex);

            // Save state to be used later when adding an Undo/Redo state
            //   and dispose at validation, in case the EQ neighbor was updated.
            if (isUnitTest == false)
            {
                // Unit tests skip this so validation can run without an undo/redo manager.
                SavePreviousState();
            }

            //  From DRAIVE_Applications_CB_EN_3AUA0000077454_RevD.pdf
            //  Group no –
            //     0=Text connections (e.g. signal name)
            //     1=Boolean connections
            //     2=Integer connections
            //     3=Real connections
            //     4=Image connections
            //     5=PDO part of fieldbus communication frame
            //     6=Free integer data within fieldbus communication frame
            //     7=Free real data within fieldbus communication frame
            groupByte = BitConverter.GetBytes(groupIndex)[0];
            // ion_index (4 bytes) –
            //    23-15 Bit index 0…511
            //    14-7 Group index 0…255
            //    6-1 Unit number 0…63
            //    0 RO/RW flag (0=read only signal, 1=read write parameter)
            ovrByte = BitConverter.GetBytes(ovrValue)[0];

            //    bit (32 bits) – Bit number:
            //    3 (actual signal/parameter) – Boolean bit number
            //    4 (Destination or source for fieldbus communication frame) – Group number 0…7

            // Get bytes of the page and bit, reverse them; BigEndian - LittleEndian, convert them to a page-bit number and convert it back to byte[]
            bitByte = BitConverter.GetBytes(ionIndex)[0];
            // The lowest byte of the index is always zero.
            ionIndexByte = BitConverter.GetBytes(0)[0];


            // After reversing, the uint reads ovr, group, bit, zero from high byte to low on a
            // little-endian machine, for example ovr 1, group 3, bit 5 gives 0x01030500.
            uint setParameterIndex = BitConverter.ToUInt32(Enumerable.Reverse(new byte[4] { ionIndexByte, bitByte, groupByte, ovrByte }).ToArray(), 0);

            ParameterAddress = setParameterIndex;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Size desiredSize = base.MeasureOverride(constraint);

            // A tooltip is shown only while the value viewer is a child; otherwise it is cleared
            // so a stale tooltip is not kept.
            if (this.Children.Contains(ValueViewer))
            {
                this.DisplayErrorToolTip = this.CreateBooleanToolTip();

                if (ValueCheckBox != null)
                {
                    ValueCheckBox.BooleanValueCheckBox.ToolTip = this.DisplayErrorToolTip;
                }
            }
            else
            {
                this.DisplayErrorToolTip = null;
            }

            return desiredSize;
        }
        #endregion
    }
}
