/*
 * Plain holder pairing a drive type name, a platform type value and a path; every accessor just
 * reads or writes its field.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.Model.Drive;

namespace DRAVEVIO.Model
{
	public class BlackBoxItem
	{
		private string driveType;

		private string path;

		private DrivePlatformType platformType;

		public string DriveType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return driveType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				driveType = value;
			}
		}

		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return path;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				path = value;
			}
		}

		public DrivePlatformType PlatformType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return platformType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				platformType = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Fills the string returned by yT2c1UIAU(0) with four arguments in this order: the
			// runtime class name, DriveType, PlatformType and Path. Which of them appear depends
			// on the placeholders in that string.
			return string.Format((string)V454FlhJjMygA8Kqb5.nOwlQ12PSs8Mm6Gbtf.yT2c1UIAU(0), new object[4]
			{
				GetType().Name,
				DriveType,
				PlatformType,
				Path
			});
		}
	}
}
