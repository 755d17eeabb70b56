/*
 * Fixes the PageOrientation values and the string constants for print settings: ini keys that
 * switch report paper sizes on and govern stored documents, one-letter codes for the print method
 * and page orientation, and paper names.
 */
using Pelneto.Extensions;

namespace Pelneto.Config
{
	public enum PageOrientation
	{
		None = 0,
		Portrait = 1,
		Landscape = 2,
	}

	public static class PrintConfigConvention
	{
		public const string PrintReportA3IniKey = "print_a3_on";
		public const string PrintReportA4IniKey = "print_a4_on";
		public const string PrintReportA5IniKey = "print_a5_on";
		public const string PrintReportLabelIniKey = "print_label_on";

		public const string PrintDocumentPathIniKey = "document_path";
		public const string PrintDocumentExpireIntervalIniKey = "document_expire_interval";
		public const string PrintDocumentsToKeepIniKey = "documents_to_keep";
		public const string PrintDeletePrintedDocumentsIntervalIniKey = "delete_printed_documents_interval";

		/// <summary>
		/// The Pdfium method code and the portrait code are both "P".
		/// </summary>
		public const string PrintMethodPdfium = "P";

		public const string PrintPagePortrait = "P";
		public const string PrintPageLandscape = "L";

		public const string PrintPaperNameA4 = "A4";
		public const string PrintPaperNameA3 = "A3";
		public const string PrintPaperNameA5 = "A5";
		public const string PrintPaperNameLabel = "Label";
	}
}
