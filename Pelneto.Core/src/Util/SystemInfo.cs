using System;
using System.IO;

namespace Pelneto.Util
{
	public static class SystemInfo
	{
		public static string GetStartupPath()
		{
			// BaseDirectory ends with a separator, so GetDirectoryName only strips that trailing
			// separator.
			return Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
		}

		// "D:\"
		public static string GetWindowsPartition()
		{
			var windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);

			// Gives the root of the Windows folder's drive, for example "C:\"; where there is no
			// Windows folder (Mono on Linux) there is no drive either and the result is empty.
			var partitionRoot = string.IsNullOrEmpty(windows) ? string.Empty : Path.GetPathRoot(windows);

			return partitionRoot;
		}

		public static string GetDefaultPelnetoFolder()
		{
			// The folder sits at the root of the Windows drive.
			string pelnetoFolder = Path.Combine(GetWindowsPartition(), @"Pelneto");

			return pelnetoFolder;
		}

		// "C:\ProgramData"
		public static string GetCommonApplicationData()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
		}

		// "C:\ProgramData\Pelneto"
		public static string GetCytaviaApplicationData()
		{
			return Path.Combine(GetCommonApplicationData(), "Pelneto");
		}
	}
}
