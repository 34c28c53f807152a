using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer
{
   /// <summary>
  /// User interface extension site to plugin into the parent application menu strip.
  /// </summary>
  public class MenuExtensionSite : IUIExtensionSite
  {
    private MenuStrip _menuStrip;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="menuStrip">Menu strip object to create the extension.</param>
    public MenuExtensionSite(MenuStrip menuStrip)
    {
      _menuStrip = menuStrip;
    }

    /// <summary>
    /// Get the name of the extension site.
    /// </summary>
    public string Name
    {
      get
      {
        return _menuStrip.Name;
      }
    }

    /// <summary>
    /// Add extension to the associated container.
    /// </summary>
    /// <param name="extension">Extension to add.</param>
    public void AddExtension(object extension)
    {
      ToolStripItem menuItem = null;
      // Anything that is not a ToolStripItem, including null, is ignored without error.
      menuItem =extension as ToolStripItem;
      if (menuItem != null)
      {
        // The new item goes just before the menu's last item, so that item stays last; with 4
        // items the index is 3. An empty menu strip gives -1, which Insert rejects with an
        // exception.
        int index = _menuStrip.Items.Count - 1;
        _menuStrip.Items.Insert(index, menuItem);
      }
     
    }

    /// <summary>
    /// Remove the extension from the associated container.
    /// </summary>
    /// <param name="extension">Extension to remove.</param>
    public void RemoveExtension(object extension)
    {
      ToolStripItem menuItem;
      // Only ToolStripItem extensions can be removed; any other object is ignored.
      menuItem = extension as ToolStripItem;
      if (menuItem != null)
      {
        _menuStrip.Items.Remove(menuItem);
      }
    }
  }

}
