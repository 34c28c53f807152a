/*
 * Shows one package's details in labels: drive type, comma-joined software versions, their count
 * and a translated yes or no for multipackage. Setting Package first resets each value label to
 * "-" and then fills what the package supplies, so a null package or missing fields keep the dash.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
	public partial class PackageDescriptionBox : UserControl, IComponentTextInitialization
	{
		private DriveStartupPackage _package;

		public PackageDescriptionBox()
		{
			InitializeComponent();
			// Must follow InitializeComponent, whose labels receive the translated titles.
			InitializeComponentText();
		}

		public virtual DriveStartupPackage Package
		{
			get => _package;
			set
			{
				_package = value;
				// Clearing first drops values left over from the previous package.
				Clear();
				UpdateContent(value);
			}
		}

		/// <summary>
		/// Initializes the component text and texts of the UI element of the control.
		/// </summary>
		public virtual void InitializeComponentText()
		{
			if (IsDisposed)
			{
				return;
			}

			groupBox.Text = Translator.Translate("@PartsUncompatibleWithSelectedProductDetails");
			packageCountTitleLabel.Text = Translator.Translate("@PackageCount");
			driveTypeTitleLabel.Text = Translator.Translate("@DriveType");
			versionsTitleLabel.Text = Translator.Translate("@SoftwarePackages");
			multipackageTitleLabel.Text = Translator.Translate("@DriveStartupProductPackage");
		}

		internal virtual void Clear()
		{
			driveTypeLabel.Text = "-";
			versionsLabel.Text = "-";
			packageCountLabel.Text = "-";
			multipackageLabel.Text = "-";
		}

		private void UpdateContent(DriveStartupPackage package)
		{
			if (package == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(package.DriveType))
			{
				driveTypeLabel.Text = package.DriveType;
			}

			if (package.SoftwarePackages != null)
			{
				// Versions 1.0 and 2.1 show as "1.0, 2.1" with count 2; an empty array gives an
				// empty text and count 0.
				versionsLabel.Text = string.Join(", ", package.SoftwarePackages.Select(sp => sp.Version));
				packageCountLabel.Text = package.SoftwarePackages.Length.ToString();
			}

			multipackageLabel.Text = package.Multipackage ? Translator.Translate("@Yes") : Translator.Translate("@No");
		}
	}
}
