namespace FirmwareManager.FirmwareLoader
{
	using System.Collections.Generic;
	using System.Linq;
	using Core.Lib.UnicosLoader.Models;
	using Core.Lib.ViewModel;

	using global::FirmwareManager.Common.Models;

    using btFy13pd5uf4WC4h18;
    using System.Runtime.CompilerServices;

    public class PackageDetailsViewModel : BaseViewModel, IPackageDetailsViewModel
    {
        /// <summary>
        /// Looks up a string by numeric id through an external helper and casts the result to
        /// string; the ids used below are passed on unchanged.
        /// </summary>
        private static string GetResourceString(int id) => (string)kgbOBx7BanbFa22Hp9.ol99ukmDA(id);

        [MethodImpl(MethodImplOptions.NoInlining)]
		public PackageDetailsViewModel(IFirmwareMetadataViewModel packageMetadataViewModel,
			IPackageSoftwareSetsViewModel packageSoftwareSetsViewModel)
		{
            // Visibility starts true. The field is assigned directly, so no change notification is
            // raised during construction.
            this.isVisible = true;
            this.PackageMetadataViewModel = packageMetadataViewModel;
            this.PackageSoftwareSetsViewModel = packageSoftwareSetsViewModel;
        }

        public bool HasPackageDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.hasPackageDescription; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Each notifying setter returns early on an equal value, so bindings are told only
                // of real changes.
                if (value == this.hasPackageDescription) return;
                this.hasPackageDescription = value;
                this.NotifyPropertyChanged(nameof(HasPackageDescription));
            }
        }

        public bool IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this.isVisible == value) return;
                this.isVisible = value;
                this.NotifyPropertyChanged(nameof(IsVisible));
            }
        }

        public FirmwareMetadataSource MetadataSource
	    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.metadataSource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
		    {
			    if (this.metadataSource == value) return;
			    this.metadataSource = value;
			    this.NotifyPropertyChanged(nameof(MetadataSource));
		    }
	    }

	    public string PackageDescription
	    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.packageDescription; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
			{
                if (value != this.packageDescription)
                {
				    this.packageDescription = value;
				    this.NotifyPropertyChanged(nameof(PackageDescription));
			    }
            }
	    }

        public IFirmwareMetadataViewModel PackageMetadataViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.packageMetadataViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.packageMetadataViewModel = value; }
        }

        public IPackageSoftwareSetsViewModel PackageSoftwareSetsViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.packageSoftwareSetsViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.packageSoftwareSetsViewModel = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void ConfigureWithLpPackage(LpPackageInfo packageInfo)
        {
			// The source is set before validation, so both branches pass LoadingPackage to the
			// metadata child.
			this.MetadataSource = FirmwareMetadataSource.LoadingPackage;

            // The null check comes first because IsValid is handed the instance itself.
            if (packageInfo == null || !LpPackageInfo.IsValid(packageInfo))
			{
				PackageDescription = null;
				HasPackageDescription = false;
				// Only the title XPath reaches the child, so drive type and version are null and
				// metadata is hidden.
				this.PackageMetadataViewModel.Configure(MetadataSource, new MetadataConfiguration(GetResourceString(6638)));
				this.PackageSoftwareSetsViewModel.Configure(null);
				return;
			}

			this.PackageDescription = packageInfo.CopyrightText;
			this.HasPackageDescription = !string.IsNullOrWhiteSpace(PackageDescription);

			// Only the first drive name is used. A null list or an empty list gives a null
			// driveType, which the next check treats as blank.
			string driveType = packageInfo.SupportedDriveNames?.FirstOrDefault();
			string packageVersion = packageInfo.FirmwareVersionText;

			// Metadata is shown if either value has content: a null drive with version "1.2" gives
			// true, and two blank values give false.
			bool isMetadataVisible = !string.IsNullOrWhiteSpace(driveType) || !string.IsNullOrWhiteSpace(packageVersion);

            this.PackageMetadataViewModel.Configure(MetadataSource, new MetadataConfiguration(
				GetResourceString(6744), driveType,
				packageVersion, isMetadataVisible, GetResourceString(6638)));

            // The list is passed on as it is, and it may be null.
            List<SoftwareSetInfo> packageSoftwareSets = packageInfo.SoftwareSets;
			this.PackageSoftwareSetsViewModel.Configure(packageSoftwareSets);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
            // Nothing is released unless Dispose is called explicitly.
            if (!disposing) return;

            this.PackageMetadataViewModel?.Dispose();
            // The reference is cleared after disposal, so a later ConfigureWithLpPackage call
            // would dereference null.
            this.PackageMetadataViewModel = null;
            this.PackageSoftwareSetsViewModel?.Dispose();
            this.PackageSoftwareSetsViewModel = null;
        }

        private bool hasPackageDescription;
        private bool isVisible;
        private string packageDescription;
        private FirmwareMetadataSource metadataSource;
        private IFirmwareMetadataViewModel packageMetadataViewModel;
        private IPackageSoftwareSetsViewModel packageSoftwareSetsViewModel;
    }
}
