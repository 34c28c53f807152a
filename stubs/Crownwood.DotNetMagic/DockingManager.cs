// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): holds the contents
// of a container and shows them in zones docked to its sides or in floating forms. Auto-hide, colours and
// the docking context menu are display only and do nothing here.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
    public class DockingManager : IDisposable
    {
        private Control innerControl;

        public DockingManager(Control container, VisualStyle visualStyle)
        {
            Container = container;
            VisualStyle = visualStyle;
            Contents = new ContentCollection(this);
        }

        public delegate void ContentHandler(Content c, EventArgs cea);

        public delegate void ContentHidingHandler(Content c, CancelEventArgs cea);

        public delegate void ContextMenuHandler(ContextMenuStrip cms, CancelEventArgs cea);

        public event ContentHandler ContentShown;

        public event ContentHandler ContentHidden;

        public event ContentHandler ContentAutoHideOpening;

        public event ContentHidingHandler ContentHiding;

        public event ContextMenuHandler ContextMenu;

        public Control Container { get; }

        public VisualStyle VisualStyle { get; }

        public ContentCollection Contents { get; }

        public bool AutoResize { get; set; }

        public bool AllowResize { get; set; }

        /// <summary>The control that fills what the zones leave of the container.</summary>
        public Control InnerControl
        {
            get => innerControl;
            set
            {
                innerControl = value;
                if (value == null)
                {
                    return;
                }

                value.Dock = DockStyle.Fill;
                if (value.Parent != Container)
                {
                    Container.Controls.Add(value);
                }

                // The control in front is laid out last, so it takes the middle.
                value.BringToFront();
            }
        }

        public void ResetColors()
        {
        }

        public Zone CreateZoneForContent(State state)
        {
            var zone = new Zone(state) { Dock = DockFor(state), Size = new Size(200, 200) };
            Container.Controls.Add(zone);
            return zone;
        }

        public void ReorderZoneToInnerMost(Zone zone)
        {
            var index = innerControl != null && innerControl.Parent == Container ? Container.Controls.GetChildIndex(innerControl) + 1 : 0;
            Container.Controls.SetChildIndex(zone, Math.Min(index, Container.Controls.Count - 1));
        }

        public void ReorderZoneToOuterMost(Zone zone)
        {
            zone.SendToBack();
        }

        public Window AddContentToZone(Content content, Zone zone, int index)
        {
            var window = Detach(content);
            zone.Controls.Add(window);
            zone.Controls.SetChildIndex(window, Math.Min(Math.Max(index, 0), zone.Controls.Count - 1));
            // A zone created empty takes the content's size across its docking direction.
            var horizontal = zone.State == State.DockTop || zone.State == State.DockBottom;
            if (horizontal && zone.Height == 0)
            {
                zone.Height = content.DisplaySize.Height > 0 ? content.DisplaySize.Height : 200;
            }
            else if (!horizontal && zone.Width == 0)
            {
                zone.Width = content.DisplaySize.Width > 0 ? content.DisplaySize.Width : 200;
            }

            zone.RelayoutContents();
            SetVisible(content, true);
            return window;
        }

        public Window CreateWindowForContent(Content content)
        {
            var window = Detach(content);
            var size = content.FloatingSize.IsEmpty ? new Size(300, 200) : content.FloatingSize;
            var form = new Form
            {
                Text = content.Title,
                ClientSize = size,
                ShowInTaskbar = false,
                Owner = Container.FindForm()
            };
            window.Dock = DockStyle.Fill;
            form.Controls.Add(window);
            // Closing the floating form hides the content instead of destroying it.
            form.FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    HideContent(content);
                }
            };
            content.FloatingForm = form;
            SetVisible(content, true);
            return window;
        }

        public void AddContentWithState(Content content, State state)
        {
            if (state == State.Floating)
            {
                CreateWindowForContent(content);
                return;
            }

            Zone zone = null;
            foreach (Control control in Container.Controls)
            {
                if (control is Zone z && z.State == state && !z.IsDisposed)
                {
                    zone = z;
                }
            }

            AddContentToZone(content, zone ?? CreateZoneForContent(state), int.MaxValue);
        }

        public void ShowContent(Content content)
        {
            if (content.Window == null)
            {
                AddContentWithState(content, State.DockLeft);
                return;
            }

            SetVisible(content, true);
        }

        public void HideContent(Content content)
        {
            if (!content.Visible)
            {
                return;
            }

            var args = new CancelEventArgs();
            ContentHiding?.Invoke(content, args);
            if (!args.Cancel)
            {
                SetVisible(content, false);
            }
        }

        public void ToggleContentAutoHide(Content content)
        {
        }

        public void Dispose()
        {
            foreach (var content in Contents)
            {
                content.FloatingForm?.Dispose();
            }
        }

        /// <summary>Takes the content's window out of its zone or floating form; returns the window.</summary>
        internal Window Detach(Content content)
        {
            var window = content.Window ?? (content.Window = new WindowContentTabbed(content));
            var zone = window.ParentZone;
            window.Parent?.Controls.Remove(window);
            zone?.RelayoutContents();
            if (content.FloatingForm != null)
            {
                content.FloatingForm.Dispose();
                content.FloatingForm = null;
            }

            return window;
        }

        private static DockStyle DockFor(State state)
        {
            switch (state)
            {
                case State.DockTop:
                    return DockStyle.Top;
                case State.DockBottom:
                    return DockStyle.Bottom;
                case State.DockRight:
                    return DockStyle.Right;
                default:
                    return DockStyle.Left;
            }
        }

        private void SetVisible(Content content, bool visible)
        {
            var changed = content.Visible != visible;
            content.Visible = visible;
            content.Window.Visible = visible;
            if (content.FloatingForm != null)
            {
                content.FloatingForm.Visible = visible;
            }

            content.Window.ParentZone?.RelayoutContents();
            if (changed)
            {
                (visible ? ContentShown : ContentHidden)?.Invoke(content, EventArgs.Empty);
            }
        }
    }
}
