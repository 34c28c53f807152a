/*
 * Extends package information with a dongle identifier and a public index. The copying constructor
 * takes the base values from an existing PackageInformation and attaches the given dongle id.
 */
using System;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.Download
{
	#region using directives

	#endregion

	public class ProjectElementInfo : PackageInformation
	{

		#region Fields
		public int Index;
		private string dongleId;

		#endregion
		#region Constructors

		public ProjectElementInfo()
		{
		}

		/// <summary>
		/// Copies the listed base members from info one by one, then stores the dongle id.
		/// </summary>
		public ProjectElementInfo(PackageInformation info, string dongleId)
		{
			this.PackageVersion = info.PackageVersion;
			this.StepsDefinitionVersion = info.StepsDefinitionVersion;
			this.IsPrimary = info.IsPrimary;
			this.Identyfier = info.Identyfier;
			this.Package = info.Package;
			this.DongleId = dongleId;
		}

		#endregion


		public override PackageInformation Clone()
		{
			// base.Clone yields a copy of the base values, which the copying constructor wraps
			// together with this instance's dongle id.
			return new ProjectElementInfo(base.Clone(), this.DongleId);
		}

		public string DongleId
		{
			get { return dongleId; }
			set { dongleId = value; }
		}
	}
}
