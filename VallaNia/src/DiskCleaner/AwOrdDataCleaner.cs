using Pelneto.Core;
using VallaNia.Startup;
using System;
using System.IO;

namespace VallaNia.DiskCleaner
{
	public class AwOrdDataCleaner
	{
		private const string OldCompanyFolder = "Pelneto d.o.o"; // Stara mapa za Pelneto d.o.o
		private const string LogFolderName = "log";
		private readonly IVallaNiaContext _context;
		public AwOrdDataCleaner(IVallaNiaContext context)
		{
			this._context = context;
		}
		public void Run()
		{
			DateTime now = DateTime.UtcNow;
			// brisanje starijeg stuffa po data folderima
			string dataFolder = _context.DataFolder; // nema gornjeg foldera "identity"
			// Without a configured data folder, a data folder beside the log folder is used. For
			// example, log folder C:\App\log gives C:\App\log\..\data.
			if(string.IsNullOrWhiteSpace(dataFolder))
			{
				// expects cytavia überv5 standard directory structure
				dataFolder = Path.Combine(Path.Combine(_context.LogFolder, ".."), "data");
			}

			// janitor
			JanitorData jd = new JanitorData(_context.Logger, dataFolder, _context.ApplicationName);
			jd.MoveReviewToHistory();
			// sam folder logova
			LogData ld = new LogData(_context.Logger, dataFolder, _context.ApplicationName, LogFolderName);
			ld.MoveLogsToHistory(_context.LogFolder);

			// brisanje starijeg stuffa - dugo po svim folderima
			SmartDiskCleaner sdc = new SmartDiskCleaner(_context.Logger, dataFolder, _context.ApplicationName);
			string oldCompanyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OldCompanyFolder);
			sdc.SimpleDeleteFolderTree(oldCompanyFolder);

			// 1 mjesec za CompanyFolder subtree, koji je mozda svuda
			DateTime timeAgo = new DateTime(now.Year, now.Month, 1); // prvi u mjesecu
			// No extensions are excluded here, so no file type under the company folder is spared
			// by the cutoff.
			sdc.SimpleDeleteFiles(_context.CompanyFolder, "*.*", false, olderThan: timeAgo);
			sdc.SimpleDeleteEmptyFoldersSubTree(_context.CompanyFolder);


			// 7zip compress starije od prvog u mjesecu 
			if (now.Day > 4)
			{
				timeAgo = new DateTime(now.Year, now.Month, 1); // prvi u mjesecu
			}
			else
			{
				// ili prvi u prosloj mjesecu za prvih mjesec dana
				timeAgo = new DateTime(now.Year, now.Month, 1) - new TimeSpan(days: 30, 0, 0, 0);
			}
			// The cutoff is the first of the month, or 30 days earlier on days 1 to 4. Only log
			// and janitor history are compressed.
			sdc.Compress(ld.HistoryRootFolder, timeAgo, "", suffix: "7z", removeUnCompressed: true);
			sdc.Compress(jd.HistoryRootFolder, timeAgo, "", suffix: "7z", removeUnCompressed: true);
		}
	}
}
