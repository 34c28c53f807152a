// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): the contents a
// docking manager holds.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    public class ContentCollection : Collection<Content>
    {
        private readonly DockingManager manager;

        internal ContentCollection(DockingManager manager)
        {
            this.manager = manager;
        }

        /// <summary>The content added under this name, or null.</summary>
        public Content this[string name] => this.FirstOrDefault(c => c.Name == name);

        public Content Add(Control control, string name)
        {
            var content = new Content(control, name);
            Add(content);
            return content;
        }

        protected override void RemoveItem(int index)
        {
            if (this[index].Window != null)
            {
                manager.Detach(this[index]);
            }

            base.RemoveItem(index);
        }
    }
}
