/*
 * Shows drive startup packages as a four-column table in a group box, one row per package.
 * Assigning Package clears and rebuilds every row, while InitializeComponentText fills the title
 * and header labels from Translator.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using Label = DRAVEVIO.DriveStartup.Forms.Label;

namespace DRAVEVIO.DriveStartup.Controls.Packaging
{
    public partial class PackagesDescriptionBox : UserControl, IComponentTextInitialization
    {
        private DriveStartupPackage[] _package;

        public PackagesDescriptionBox()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it writes to the labels that call creates.
            InitializeComponentText();
        }

        public virtual DriveStartupPackage[] Package
        {
            get { return _package; }
            set
            {
                _package = value;
                int c = 0;
                // Controls and row styles are cleared first, so each assignment replaces the table
                // rather than appending to it; the value must not be null, since Count() is called
                // on it.
                packagesTableLayoutPanel.Controls.Clear();
                packagesTableLayoutPanel.RowStyles.Clear();
                packagesTableLayoutPanel.RowCount = _package.Count();

                foreach (var p in _package)
                {
                    // Versions of all software packages are joined with the translated separator,
                    // e.g. two packages give "1.0", separator, "2.0" in one cell.
                    string v = string.Join(Translator.Translate("PackageBoxCommonSep"), p.SoftwarePackages.Select(sp => sp.Version).ToArray());
                    packagesTableLayoutPanel.Controls.Add(new Label { Text = p.SoftwarePackages.Count().ToString() }, 0, c);
                    packagesTableLayoutPanel.Controls.Add(AddLabel(p.DriveType), 1, c);
                    packagesTableLayoutPanel.Controls.Add(AddLabel(v), 2, c);
                    packagesTableLayoutPanel.Controls.Add(new Label { Text = p.Multipackage ?
                        Translator.Translate("PackageBoxMultiTrue") : Translator.Translate("PackageBoxMultiFalse") }, 3, c);

                    // Each rebuilt row is a fixed 20 pixels, replacing the designer's single
                    // 78-pixel row.
                    var rowStyle = new RowStyle();
                    rowStyle.Height = 20;
                    rowStyle.SizeType = SizeType.Absolute;
                    packagesTableLayoutPanel.RowStyles.Add(rowStyle);
                    c++;
                }                
            }
        }

        public virtual void InitializeComponentText()
        {
            // A disposed control is left untouched, so a late translation refresh does not write
            // to disposed labels.
            if (IsDisposed)
            {
                return;
            }

            groupBoxPackages.Text = Translator.Translate("PackageBoxPackages");

            packageCount.Text = Translator.Translate("PackageBoxHeaderCount");
            packageType.Text = Translator.Translate("PackageBoxHeaderType");
            packageVersion.Text = Translator.Translate("PackageBoxHeaderVersion");
            packageMulti.Text = Translator.Translate("PackageBoxMulti");
        }

        /// <summary>
        /// The argument is cast to string, and the tooltip repeats the text on hover.
        /// </summary>
        private static Label AddLabel(object a)
        {
            Label l = new Label();
            l.Text = (string)a;
            ToolTip t = new ToolTip();
            t.SetToolTip(l, (string)a);
            return l;
        }
    }
}
