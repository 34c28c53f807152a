/*
 * Gives Panel and TreeView controls designer-visible properties for a caption that is painted
 * centered over the control while it has no child controls. Setting any of the three properties
 * attaches the control on first use. Attaching creates a per-control config object and hooks its
 * Resize, Paint, ControlAdded and ControlRemoved handlers. Reading a property on an unattached
 * control returns a default and does not attach it. The config's handlers invalidate the control
 * when it resizes or when its child count moves between zero and one, so the paint handler can
 * draw or drop the caption.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Controls
{
    [ProvideProperty("EmptyControlCaptionFont", typeof(Control))]
    [ProvideProperty("EmptyControlTextColor", typeof(Control))]
    [ProvideProperty("EmptyControlText", typeof(Control))]
    public class PanelEmptyTextExtender : Component, IExtenderProvider
    {
        /// <summary>
        /// Entries are added only by AttachControl, so a key being present means that control's
        /// events are already hooked to its config.
        /// </summary>
        private Dictionary<Control, PanelExtControlConfig> PanelExtendedProperties;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool CanExtend(object extendee)
        {
            // The `is` checks also accept classes derived from Panel or TreeView, so the designer
            // offers the properties on those too.
            if (extendee is Panel || extendee is TreeView)
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetEmptyControlText(Control control)
        {
            // A getter never attaches, so an unattached control reports an empty string, the same
            // value a new config starts with.
            if (PanelExtendedProperties.ContainsKey(control))
            {
                return PanelExtendedProperties[control].textToDisplay;
            }
            else
                return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetEmptyControlText(Control myControl, string value)
        {
            // Whichever property is set first creates the entry. Later sets of any of the three
            // properties reuse that config, so each control's events are hooked only once.
            if (!PanelExtendedProperties.ContainsKey(myControl))
            {
                AttachControl(myControl);
            }
            PanelExtendedProperties[myControl].textToDisplay = value;


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Font GetEmptyControlCaptionFont(Control control)
        {
            if (PanelExtendedProperties.ContainsKey(control))
            {
                return PanelExtendedProperties[control].textToDisplayFont;
            }
            else
                return PanelExtControlConfigDefaults.Font;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetEmptyControlCaptionFont(Control control, Font value)
        {
            if (!PanelExtendedProperties.ContainsKey(control))
            {
                AttachControl(control);
            }
            PanelExtendedProperties[control].textToDisplayFont = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Color GetEmptyControlTextColor(Control control)
        {
            if (PanelExtendedProperties.ContainsKey(control))
            {
                return PanelExtendedProperties[control].textColor;
            }
            return PanelExtControlConfigDefaults.Color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetEmptyControlTextColor(Control control, Color value)
        {
            if (!PanelExtendedProperties.ContainsKey(control))
            {
                AttachControl(control);
            }
            PanelExtendedProperties[control].textColor = value;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachControl(Control a)
        {
            // The config keeps a reference to the control because its handlers repaint and measure
            // extendedControl rather than the event sender.
            PanelExtControlConfig b = default(PanelExtControlConfig);
            b = new PanelExtControlConfig() {extendedControl = a};

            // Dictionary.Add throws on a duplicate key, which is why every setter checks
            // ContainsKey before calling this.
            PanelExtendedProperties.Add(a, b);
            a.Resize += new EventHandler(b.myControl_Resize);
            a.Paint += new PaintEventHandler(b.myControl_Paint);
            a.ControlAdded += new ControlEventHandler(b.ControlAdded);
            a.ControlRemoved += new ControlEventHandler(b.ControlRemoved);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PanelEmptyTextExtender()
        {
            PanelExtendedProperties = new Dictionary<Control, PanelExtControlConfig>();


        }

        /// <summary>
        /// The static constructor runs before the first use of these fields, creating one Arial 12
        /// font that every config shares until it is given its own.
        /// </summary>
        internal static class PanelExtControlConfigDefaults
        {
            static PanelExtControlConfigDefaults()
            {
                Font = new Font("Arial", 12);
                Color = Color.Black;
            }
            public static Font Font;
            public static Color Color;
        }
        internal class PanelExtControlConfig
        {
            public Control extendedControl;
            public string textToDisplay;
            public Font textToDisplayFont;
            public Color textColor;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void myControl_Resize(object sender, EventArgs e)
            {
                Refresh(extendedControl);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void myControl_Paint(object sender, PaintEventArgs e)
            {
                Rectangle rect = default(Rectangle);
                // The caption appears only while the control has no children. The client area is
                // filled with BackColor first, so the text is drawn on a clean background and
                // centered both ways.
                if (extendedControl.Controls.Count == 0)
                {
                    rect = extendedControl.ClientRectangle;
                    e.Graphics.FillRectangle(new SolidBrush(extendedControl.BackColor), rect);
                    TextRenderer.DrawText(e.Graphics, this.textToDisplay, this.textToDisplayFont, rect, this.textColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void ControlAdded(object sender, ControlEventArgs e)
            {
                Control control = default(Control);
                control = (sender as Control);
                // A count of 1 after an add means the control just went from empty to non-empty,
                // so the caption must be erased. For example, adding a first button gives 1 and
                // repaints, while adding a second gives 2 and does not.
                if (control.Controls.Count == 1)
                {
                    Refresh(control);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void ControlRemoved(object sender, ControlEventArgs e)
            {
                Control control = default(Control);
                control = (sender as Control);
                // A count of 0 after a removal means the last child is gone, so the caption must
                // reappear.
                if (control.Controls.Count == 0)
                {
                    Refresh(control);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PanelExtControlConfig()
            {
                this.textToDisplay = "";
                this.textToDisplayFont = PanelExtControlConfigDefaults.Font;
                this.textColor = PanelExtControlConfigDefaults.Color;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Refresh(Control a)
            {
                // Invalidate only queues a repaint, which later raises Paint and runs
                // myControl_Paint.
                a.Invalidate();
            }
        }
    }
}
