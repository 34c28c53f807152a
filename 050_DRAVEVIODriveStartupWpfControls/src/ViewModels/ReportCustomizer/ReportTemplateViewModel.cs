/*
 * Holds a report template's name, file path and configuration id for display, and raises change
 * notifications when the name or path is set. Instances are ordered by name and then by path, and
 * a shared Empty instance stands for no template.
 */
using System;
using Core.Lib.ViewModel;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels.ReportCustomizer
{
	public partial class ReportTemplateViewModel : BaseViewModel, IComparable<ReportTemplateViewModel>, IComparable
	{
		public ReportTemplateViewModel(string name, string path, string configId)
		{
			this.name = name;
			this.path = path;
			ConfigId = configId;
		}

		/// <summary>
		/// A report template of a package: its alias names it, its resolved path locates it and the package's
		/// identifier tells which drive configuration it reports on.
		/// </summary>
		public ReportTemplateViewModel(DRAVEVIO.DriveStartup.WizardEngine.Packaging.ConfigurationFile config, string configId)
			: this(config.Alias, config.FullPath, configId)
		{
		}

		public string ConfigId { get; set; }

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
				// The field is stored before the notification is raised, so listeners that read
				// back see the new value.
				base.NotifyPropertyChanged("DisplayName");
			}
		}

		public string Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
				base.NotifyPropertyChanged("DisplayPath");
			}
		}

		public int CompareTo(ReportTemplateViewModel other)
		{
			// Any instance sorts after null, so nulls come first in an ascending sort.
			if (other == null)
			{
				return 1;
			}
			// string.Compare is culture-sensitive and ranks null below any string. For example,
			// names "A" and "B" put A first whatever the paths are, while two templates both named
			// "A" fall back to comparing their paths.
			int nameComparison = string.Compare(this.Name, other.Name);
			if (nameComparison != 0)
			{
				return nameComparison;
			}
			return string.Compare(this.Path, other.Path);
		}

		public int CompareTo(object obj)
		{
			ReportTemplateViewModel reportTemplateViewModel = obj as ReportTemplateViewModel;
			int result;
			// Non-template objects, null included, make this instance compare greater, returning
			// 1.
			if (reportTemplateViewModel == null)
			{
				result = 1;
			}
			else
			{
				result = this.CompareTo(reportTemplateViewModel);
			}
			return result;
		}

		/// <summary>
		/// A shared placeholder whose name is the translated empty-string label and whose path and
		/// configuration id are empty. Being static readonly fixes only the reference, not its
		/// settable properties.
		/// </summary>
		public static readonly ReportTemplateViewModel Empty = new ReportTemplateViewModel(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("#Lang_EmptyString"), string.Empty, string.Empty);

		private string name;

		private string path;
	}
}
