/*
 * Builds the shell's Tools menu from the tools listed in each package's application configuration,
 * adding one item per distinct tool path that starts that file when clicked. Repeated Configure
 * calls add to the items already there. Unconfigure removes all items, forgets the seen paths and
 * disables the menu.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.PackageRelatedTasks
{
    public class ToolsMenuBuilder : IPackageConfigurable<PackageInformation>
    {
        private readonly DriveStartupShellBase _shell;

        /// <summary>
        /// Holds the lower-cased full paths already added, so a tool listed by several packages, or
        /// differing only in letter case, gets a single menu item.
        /// </summary>
        private List<string> _tools;

        public ToolsMenuBuilder(DriveStartupShellBase shell)
        {
            _shell = shell;
            _tools = new List<string>();
        }

        public void Configure(IEnumerable<PackageInformation> packageInformation) {
            foreach (var info in packageInformation)
            {
                var package = (DriveStartupPackage) info.Package;
                var tools = package.ApplicationConfiguration.Tools;

                if (tools == null || !tools.Any()) {
                    continue;
                }
                foreach (var tool in  tools) {
                    // A tool path is resolved against its package's folder, unless it is already
                    // rooted, in which case Path.Combine returns it as is.
                    var path = Path.Combine(package.Path, tool.Path);
                    if (! _tools.Contains(path.ToLower())) {
                        _tools.Add(path.ToLower());
                        var menuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem {
                            Text = tool.Alias,
                            ToolTipText = path,
                        };
                        menuItem.Click += (s, e) => {
                            try {
                                // A failure to start the tool is shown in a message box instead of
                                // escaping the click handler.
                                Process.Start(path);
                            } catch (Exception ex) {
                                MessageBox.Show(ex.Message);
                            }
                        };
                        _shell.InvokeOnGui(shell => _shell.toolsToolStripMenuItem.DropDownItems.Add(menuItem));
                    }
                }
            }
            // The menu is enabled only when it has at least one item, counting items added by
            // earlier Configure calls.
            _shell.InvokeOnGui((shell) => _shell.toolsToolStripMenuItem.Enabled = _shell.toolsToolStripMenuItem.DropDownItems.Count > 0);
        }

        public void Unconfigure() {
            _shell.toolsToolStripMenuItem.DropDownItems.Clear();
            // Forgetting the seen paths lets a later Configure add the same tools again.
            _tools.Clear();
            _shell.InvokeOnGui((shell) => _shell.toolsToolStripMenuItem.Enabled = false);
        }
    }
}
