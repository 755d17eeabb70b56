using Pelneto.Core;
using VallaNia.Startup;
using System;
using System.Collections.Generic;
using System.IO;

namespace VallaNia.DiskCleaner
{
	public class CytaviaDataCleaner
	{
		private const string OldCompanyFolder = "Pelneto d.o.o"; // Stara mapa za Pelneto d.o.o
		private readonly IVallaNiaContext _context;
		public CytaviaDataCleaner(IVallaNiaContext context)
		{
			this._context = context;
		}
		public void Run()
		{
			// Captured once in UTC so every cutoff below comes from the same instant.
			DateTime now = DateTime.UtcNow;
			// brisanje starijeg stuffa po data folderima
			// oe pdfs
			if (!string.IsNullOrWhiteSpace(_context.OeGeneratedPdfPath))
			{
				// Generated PDFs are cleaned only when a PDF path is configured.
				OeGeneratedPdfs oed = new OeGeneratedPdfs(_context.Logger, _context.DataFolder, _context.ApplicationName);
				oed.Delete(_context.OeGeneratedPdfPath, "cytavia_*.pdf");
			}
			// janitor
			JanitorData jd = new JanitorData(_context.Logger, _context.DataFolder, _context.ApplicationName);
			jd.MoveReviewToHistory();
			// manager
			ManagerData md = new ManagerData(_context.Logger, _context.DataFolder, _context.ApplicationName);
			md.MoveDbsToHistory();
			md.DeleteOldAlmReports();
			// signer
			DateTime timeAgo = now.AddDays(-2); // vise od 2 dana
			SignerData sd = new SignerData(_context.Logger, _context.DataFolder, _context.ApplicationName);
			// The two-day cutoff is shared by the signer and cezihws temp files.
			sd.DeleteOlderTmpFiles(timeAgo);
			// cezihws
			CezihWsData wsd = new CezihWsData(_context.Logger, _context.DataFolder, _context.ApplicationName);
			wsd.DeleteOlderTmpFiles(timeAgo);
			// cezihrwins
			timeAgo = now.AddDays(-93); // vise od 93 dana, 3 mjeseca
			CezdlihData cwd = new CezdlihData(_context.Logger, _context.DataFolder, _context.ApplicationName);
			cwd.DeleteOlderTmpFiles(timeAgo);
			// sam folder logova
			LogData ld = new LogData(_context.Logger, _context.DataFolder, _context.ApplicationName, "logs");
			ld.MoveLogsToHistory(_context.LogFolder);
			// brisanje starijeg stuffa - dugo po svim folderima
			SmartDiskCleaner sdc = new SmartDiskCleaner(_context.Logger, _context.DataFolder, _context.ApplicationName);
			string oldCompanyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OldCompanyFolder);
			// The old company folder under common application data is removed as a whole tree.
			sdc.SimpleDeleteFolderTree(oldCompanyFolder);

			// 1 mjesec za CompanyFolder subtree, koji je mozda svuda
			timeAgo = new DateTime(now.Year, now.Month, 1); // prvi u mjesecu
			List<string> excludedExtensions = new List<string>() { ".machine" };
			// Files with the .machine extension are kept. The cutoff is the first of the current
			// UTC month.
			sdc.SimpleDeleteFiles(_context.CompanyFolder, "*.*", false, timeAgo, excludedExtensions);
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
			// During the first four days of a month the cutoff moves back 30 days. For example, on
			// 3 March of a non-leap year it is 30 January, not 1 March.
			sdc.Compress(ld.HistoryRootFolder, timeAgo, "", suffix: "7z", removeUnCompressed: true);
			sdc.Compress(jd.HistoryRootFolder, timeAgo, "", suffix: "7z", removeUnCompressed: true);
			sdc.Compress(md.HistoryRootFolder, timeAgo, "", suffix: "7z", removeUnCompressed: true);


			// brise se od 1 godine prvo compressed
			string historyRootFolder = Path.Combine(_context.DataFolder, "history");
			// Archives and dated data folders older than 365 days are deleted before empty folders
			// under history are pruned.
			sdc.DeleteFilesWhereBaseEndsWithDateTime(historyRootFolder, DateTime.UtcNow.AddDays(-365), "*.7z", false);
			string historyDataRootFolder = Path.Combine(_context.DataFolder, "history", "data");
			sdc.DeleteFoldersWhereBasenameStartsWithDateTime(historyDataRootFolder, DateTime.UtcNow.AddDays(-365));
			sdc.SimpleDeleteEmptyFoldersSubTree(historyRootFolder);
		}
	}
}
