/*
 * Turns a restore report header into readable text. ToString joins three labelled lines, for the
 * activity source, the details and the outcome. The details text depends on both the source and
 * the details byte. Only pairs listed in GetDetailsText get a named string; every other pair falls
 * back to the plain number. The outcome has one text for zero and a prefixed number for any other
 * value. The constructor calls InitializeRuntime before xfkR65xLa6qXENG3QUR is called on the new
 * instance.
 */
using System;
using System.Diagnostics;

namespace UffTool.UffSections
{
	public partial class RestoreReportHeader
	{
		public eActivitySource ActivitySource
		{
			get;
			set;
		}

		public byte ActivityDetails
		{
			get;
			set;
		}

		public byte ActivityOutcome
		{
			get;
			set;
		}

		/// <summary>
		/// DataCount is stored here but is not part of the ToString text.
		/// </summary>
		public byte DataCount
		{
			get;
			set;
		}

		public override string ToString()
		{
			// The eight pieces are three label and value pairs separated by two newlines, with no
			// newline after the outcome.
			string[] obj = new string[8];
			obj[0] = RestoreReportHeader.GetString(7008);
			obj[1] = this.ActivitySource.ToString();
			obj[2] = Environment.NewLine;
			obj[3] = RestoreReportHeader.GetString(7046);
			obj[4] = this.GetDetailsText();
			obj[5] = Environment.NewLine;
			obj[6] = RestoreReportHeader.GetString(7086);
			obj[7] = this.GetOutcomeText();
			return string.Concat(obj);
		}

		private string GetDetailsText()
		{
			byte details = this.ActivityDetails;
			// The details byte only has meaning within its source. For example,
			// EFFS_STD_FileOperations with details 3 returns string 7260, while InhibitOperation
			// with details 2 matches no case, breaks out and returns "2".
			switch (this.ActivitySource)
			{
			case eActivitySource.ParameterHandling:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7126);
				}
				break;
			case eActivitySource.EFFS_STD_FileOperations:
				switch (details)
				{
				case 0:
					return RestoreReportHeader.GetString(7176);
				case 1:
					return RestoreReportHeader.GetString(7204);
				case 2:
					return RestoreReportHeader.GetString(7232);
				case 3:
					return RestoreReportHeader.GetString(7260);
				case 4:
					return RestoreReportHeader.GetString(7288);
				}
				break;
			case eActivitySource.InhibitOperation:
				switch (details)
				{
				case 0:
					return RestoreReportHeader.GetString(7318);
				case 1:
					return RestoreReportHeader.GetString(7352);
				}
				break;
			case eActivitySource.Notices:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7386);
				}
				break;
			case eActivitySource.FileParsing:
				switch (details)
				{
				case 0:
					return RestoreReportHeader.GetString(7418);
				case 1:
					return RestoreReportHeader.GetString(7444);
				}
				break;
			case eActivitySource.RestoreStateChange:
				switch (details)
				{
				case 0:
					return RestoreReportHeader.GetString(7484);
				case 1:
					return RestoreReportHeader.GetString(7510);
				case 2:
					return RestoreReportHeader.GetString(7532);
				case 3:
					return RestoreReportHeader.GetString(7582);
				}
				break;
			case eActivitySource.UFF_BufferReservation:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7630);
				}
				break;
			case eActivitySource.VersionChecking:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7678);
				}
				break;
			case eActivitySource.InitialisationAfterBoot:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7724);
				}
				break;
			case eActivitySource.Timeout:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7792);
				}
				break;
			case eActivitySource.SAVEIMM_ParameterSummary:
				if (details == 0)
				{
					return RestoreReportHeader.GetString(7834);
				}
				break;
			case eActivitySource.WaitingForHostOperation:
				switch (details)
				{
				case 0:
					return RestoreReportHeader.GetString(7898);
				case 1:
					return RestoreReportHeader.GetString(7932);
				}
				break;
			// These two sources have no named details, so any value falls through to the numeric
			// text.
			case eActivitySource.ControlMarks:
			case eActivitySource.Application:
				break;
			}
			// This is reached for any source or details value not matched above, including sources
			// that are absent from the switch.
			return details.ToString();
		}

		private string GetOutcomeText()
		{
			// An outcome of 0 gets its own text. Any other value, such as 5, gets a fixed prefix
			// followed by "5".
			if (this.ActivityOutcome == 0)
			{
				return RestoreReportHeader.GetString(7958);
			}
			return RestoreReportHeader.GetString(7976) + this.ActivityOutcome.ToString();
		}

		public RestoreReportHeader()
		{
			// The static initialisation runs first on every construction, before the instance call
			// that follows.
			RestoreReportHeader.InitializeRuntime();
			RestoreReportHeader.xfkR65xLa6qXENG3QUR(this);
		}

		internal static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}

		internal static void InitializeRuntime()
		{
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.wBUDLmjzt4sG2();
		}
	}
}
