/*
 * Fills the host shell's Help menu with manual entries taken from the loaded packages and later
 * removes them again. Configure fetches the open-manual command, picks the primary
 * DriveStartupPackage, binds the fixed commissioning manual item to that package's manual path,
 * then adds one submenu per software package that has manuals: the primary package's first, then
 * those of the other distinct packages. Every entry is bound to the same command together with a
 * manual's full path. All menu changes go through the shell's GUI invoke helpers. Unconfigure
 * finds the added submenus by their marker type, unbinds and removes them, and unbinds and hides
 * the commissioning manual item.
 */
namespace DRAVEVIO.DriveStartup.PackageRelatedTasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DRAVEVIO.DriveStartup.Commands;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.Packaging;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
    using DRAVEVIO.DriveStartup.WizardEngine.Packaging;

    using global::DRAVEVIO.WizardEngine.Api;
    using global::DRAVEVIO.WizardEngine.Api.Packaging;

    /// <summary>
    ///     Provides feature <b>Build <i>Help</i> menu</b> for Drive Startup Tool application (package).
    /// </summary>
    public class HelpMenuBuilder : IPackageConfigurable<PackageInformation>
    {
        #region Fields

        /// <summary>
        /// Invoked on each Configure call to obtain the command repository that supplies the
        /// open-manual command.
        /// </summary>
        private readonly ServiceFactory<ICommandRepository> commandServiceFactory;
        /// <summary>
        /// Owns the Help menu and the commissioning manual item, and is used to post every menu
        /// change through BeginInvokeOnGui or InvokeOnGui.
        /// </summary>
        private readonly DriveStartupShellBase shell;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new <see cref="HelpMenuBuilder" /> instance.
        /// </summary>
        /// <param name="shell">
        ///     The host shell.
        /// </param>
        /// <param name="commandServiceFactory">
        ///     The commands repository factory.
        /// </param>
        /// <remarks>
        ///     DI constructor.
        /// </remarks>
        public HelpMenuBuilder(DriveStartupShellBase shell, ServiceFactory<ICommandRepository> commandServiceFactory)
        {
            this.shell = shell;
            this.commandServiceFactory = commandServiceFactory;
        } // HelpMenuBuilder()

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the <b><i>Help</i></b> menu of the host shell.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem HelpMenu
        {
            get
            {
                return this.shell.helpToolStripMenuItem;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Constructs <b><i>Help</i></b> menu contents.
        /// </summary>
        /// <param name="packageInformation">
        ///     The package information.
        /// </param>
        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            // One command instance serves the commissioning manual item and every documentation
            // entry; what each item opens comes from the path bound with it.
            var openManualCommand = this.commandServiceFactory().GetCommand<OpenManualCommand>();

            // First throws when no entry is primary or when the primary entry's package is not a
            // DriveStartupPackage, since OfType drops it; with several primary entries the first
            // one wins.
            var primaryPackage =
                packageInformation.Where(info => info.IsPrimary)
                    .Select(info => info.Package)
                    .OfType<DriveStartupPackage>()
                    .First();
            this.BuildManual(openManualCommand, primaryPackage);
            this.BuildSoftwareDocumentation(packageInformation, openManualCommand);
        } // Configure()

        /// <summary>
        ///     Cleans <b><i>Help</i></b> menu content.
        /// </summary>
        public void Unconfigure()
        {
            // Only items of the marker type DmHelpMenuItem are removed, so the Help menu's fixed
            // entries stay in place.
            this.shell.BeginInvokeOnGui(
                a =>
                    {
                        // unbind and remove dynamically added menu items
                        this.RemoveSoftwareDocumentationItems();

                        this.shell.commisioningManualToolStripMenuItem.UnBind();
                        this.shell.commisioningManualToolStripMenuItem.Visible = false;
                    });
        } // Unconfigure()

        /// <summary>
        ///     Builds <i><b>Commissioning Manual</b></i> item.
        /// </summary>
        /// <param name="command">
        ///     The <i><b>Commissioning Manual</b></i> command.
        /// </param>
        /// <param name="primaryPackage">
        ///     The primary Drive Startup Package
        /// </param>
        private void BuildManual(ICommand command, DriveStartupPackage primaryPackage)
        {
            this.shell.BeginInvokeOnGui(
                a =>
                    {
                        // The item is bound even when the path is null or empty; in that case the
                        // next step leaves it bound but hidden.
                        this.shell.commisioningManualToolStripMenuItem.BindTo(
                            command,
                            primaryPackage.ApplicationConfiguration.CommissioningManual.FullPath);
                        this.shell.commisioningManualToolStripMenuItem.Visible =
                            !string.IsNullOrEmpty(primaryPackage.ApplicationConfiguration.CommissioningManual.FullPath);
                    });
        } // BuildManual()

        /// <summary>
        ///     Builds <i><b>Software <info> Documentation</i></b> sub menu.
        /// </summary>
        /// <param name="packageInformation">
        ///     The packages information.
        /// </param>
        /// <param name="openManualCommand">
        ///     The <i><b>Open Manual</b></i> command.
        /// </param>
        private void BuildSoftwareDocumentation(IEnumerable<PackageInformation> packageInformation, ICommand openManualCommand)
        {
            // Same selection as in Configure; the primary package is built first so its submenus
            // are created before those of the other packages.
            var primaryPackage =
                packageInformation.Where(info => info.IsPrimary)
                    .Select(info => info.Package)
                    .OfType<DriveStartupPackage>()
                    .First();

            // Grouping by the package collapses several entries that refer to the same package
            // into one group.
            var packages = packageInformation.GroupBy(p => p.Package);

            // For example, three entries over two distinct packages give two groups, so this is
            // true and every submenu label gets a version suffix.
            var hasNeighbors = packages.Count() > 1;
            this.CreateSingleSoftwarePackageMenu(primaryPackage, openManualCommand, hasNeighbors);
            foreach (var package in packages)
            {
                var driveStartupPackage = package.Key as DriveStartupPackage;
                // The primary package was already built above; keys that are not
                // DriveStartupPackage are skipped by the null check below.
                if (package.Key == primaryPackage)
                {
                    continue;
                }

                if (driveStartupPackage != null)
                {
                    this.CreateSingleSoftwarePackageMenu(driveStartupPackage, openManualCommand, hasNeighbors);
                }
            }
        } // BuildSoftwareDocumentation()

        private void CreateSingleSoftwarePackageMenu(DriveStartupPackage package, ICommand command, bool multiplePackages)
        {
            this.shell.BeginInvokeOnGui(
                a =>
                    {
                        // Insertion offset for this package's submenus; it restarts at zero on
                        // every call, so each call inserts its first submenu at index 2, its
                        // second at 3, and so on.
                        var count = 0;

                        foreach (var softwarePackage in package.SoftwarePackages)
                        {
                            // Software packages without manuals get no submenu and do not advance
                            // the offset.
                            if (softwarePackage.Manuals.Length == 0)
                            {
                                continue;
                            }

                            var swMenuItem = this.CreateSwMenuItem(package, softwarePackage, multiplePackages);

                            foreach (var configFile in softwarePackage.Manuals)
                            {
                                var menuItem = new ToolStripMenuItem();
                                // The entry text falls back to Path only when Alias is null; an
                                // empty Alias is kept as is.
                                menuItem.Text = configFile.Alias ?? configFile.Path;
                                menuItem.BindTo(command, configFile.FullPath);
                                swMenuItem.DropDownItems.Add(menuItem);
                            }

                            // Index count++ + 2 places submenus after the Help menu's first two
                            // items; the post-increment advances the captured counter each time an
                            // insertion runs.
                            this.shell.InvokeOnGui(() => this.HelpMenu.DropDownItems.Insert(count++ + 2, swMenuItem));
                        }
                    });
        } // CreateSingleSoftwarePackageMenu()

        private DmHelpMenuItem CreateSwMenuItem(DriveStartupPackage package, SoftwarePackage softwareInfo, bool multiplePackages)
        {
            // With exactly one software package the generic label is kept; otherwise the board
            // type is used with its surrounding braces trimmed and upper-cased, so "{ab-1}" gives
            // "AB-1".
            string label = "Software Documentation";

            if (package.SoftwarePackages.Length != 1)
            {
                label = softwareInfo.Info.BoardType.Trim('{', '}').ToUpper();
            }

            // When more than one distinct package is loaded, a colon and the package version are
            // appended, so equal labels from packages with different versions differ.
            if (multiplePackages)
            {
                label = label + ": " + package.Version + "";
            }

            // The marker type is what RemoveSoftwareDocumentationItems uses to find this item
            // again.
            var swMenuItem = new DmHelpMenuItem();
            swMenuItem.Text = label;
            return swMenuItem;
        } // CreateSwMenuItem()

        /// <summary>
        ///     Unbinds and removes the dynamically added <b><i>Help</i></b> menu items.
        /// </summary>
        private void RemoveSoftwareDocumentationItems()
        {
            // ToList copies the matching items first, because removing from DropDownItems while
            // enumerating it directly would invalidate the enumerator.
            foreach (var dynamicToolStripMenuItem in this.HelpMenu.DropDownItems.OfType<DmHelpMenuItem>().ToList())
            {
                dynamicToolStripMenuItem.UnBind();
                this.HelpMenu.DropDownItems.Remove(dynamicToolStripMenuItem);
            }
        } // RemoveSoftwareDocumentationItems()

        #endregion

        #region Nested Types

        /// <summary>
        ///     Marks menu items added dynamically to the <b><i>Help</i></b> menu.
        /// </summary>
        private class DmHelpMenuItem : ToolStripMenuItem
        {
        }

        #endregion
    }
}
