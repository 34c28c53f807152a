// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): a strip docked to one
// side of the container that lays out its windows by their zone areas.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    public class Zone : Panel
    {
        internal Zone(State state)
        {
            State = state;
        }

        public State State { get; }

        public List<Window> Windows => Controls.OfType<Window>().ToList();

        private bool Horizontal => State == State.DockTop || State == State.DockBottom;

        /// <summary>
        /// No splitters sit between windows here, so users cannot drag to resize them as in
        /// DotNetMagic's zones; sizes come only from ZoneArea.
        /// </summary>
        public void RelayoutContents()
        {
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var windows = Windows.Where(w => w.Visible).ToList();
            var total = windows.Sum(w => w.ZoneArea);
            var extent = Horizontal ? ClientSize.Width : ClientSize.Height;
            var position = 0;
            for (var i = 0; i < windows.Count; i++)
            {
                var length = i == windows.Count - 1 || total <= 0
                    ? extent - position
                    : (int)(extent * windows[i].ZoneArea / total);
                windows[i].Bounds = Horizontal
                    ? new Rectangle(position, 0, length, ClientSize.Height)
                    : new Rectangle(0, position, ClientSize.Width, length);
                position += length;
            }
        }
    }
}
