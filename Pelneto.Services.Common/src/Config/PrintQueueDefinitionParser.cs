/*
 * Turns a colon-separated print queue definition (printer, then orientation, paper, method and
 * tray) into a PrintQueueDefinition value. The constructor builds one compiled, anchored regex
 * with named groups, and Parse matches a string against it and copies the groups out, each passed
 * through RemoveQuotes. A blank input gives the default struct, with null strings and orientation
 * and method None. A non-blank string that fails to match gives empty strings, Portrait and
 * Pdfium.
 */
using System;
using System.Text.RegularExpressions;
using Pelneto.Extensions;

namespace Pelneto.Config
{
	public enum PrintMethod
	{
		None = 0,
		Pdfium = 1,
	}

	public struct PrintQueueDefinition : IEquatable<PrintQueueDefinition>
	{
		public string PrinterName { get; set; }
		public string PaperName { get; set; }	// Predefined inside printer or user defined?
		public string PaperSourceName { get; set; }	// Tray number
		public PageOrientation Orientation { get; set; }	// Portrait/Landscape
		public PrintMethod PrintMethod { get; set; }

		public override bool Equals(object obj)
		{
			if (obj is PrintQueueDefinition other)
			{
				return Equals(other);
			}

			return false;
		}

		/// <summary>
		/// XORs the field hashes with null strings counting as 0, so two values equal under Equals
		/// always hash alike.
		/// </summary>
		public override int GetHashCode() => (PrinterName?.GetHashCode() ?? 0) ^ (PaperName?.GetHashCode() ?? 0) ^ (PaperSourceName?.GetHashCode() ?? 0) ^ Orientation.GetHashCode() ^ PrintMethod.GetHashCode();

		public static bool operator ==(PrintQueueDefinition left, PrintQueueDefinition right) => left.Equals(right);

		public static bool operator !=(PrintQueueDefinition left, PrintQueueDefinition right) => !(left == right);

		public bool Equals(PrintQueueDefinition other) => other.PrinterName == PrinterName && other.PaperName == PaperName && other.PaperSourceName == PaperSourceName && other.Orientation == Orientation && other.PrintMethod == PrintMethod;
	}

	// Printer:O:Paper:PrintMethod:Tray
	public class PrintQueueDefinitionParser
	{
		private readonly Regex _regexPrintQueueDefinition;

		private const string PrinterGroup = "printer";
		private const string OrientationGroup = "orientation";
		private const string PaperGroup = "paper";
		private const string PrintMethodGroup = "method";	// PrintMethod: P-Pdfium
		private const string PaperSourceNameGroup = "tray";

		public PrintQueueDefinitionParser()
		{
			var printer = $"(?<{PrinterGroup}>.+?)";
			var orientation = $"(\\s*:\\s*(?<{OrientationGroup}>[P|L])?)?";
			var paper = $":\\s*(?<{PaperGroup}>.*?)?";	// Paper name (Can be null)
			var paperGroup = $"({paper})?";
			var method = $"(\\s*:\\s*(?<{PrintMethodGroup}>[P])?)?";
			var tray = $":\\s*(?<{PaperSourceNameGroup}>.*?)?";// Tray number (Can be null)
			var trayGroup = $"({tray})?";
			// For "HP:L:A4:P:2" the lazy groups settle on printer "HP", orientation "L", paper
			// "A4", method "P" and tray "2"; for "HP" alone every group after printer is empty.
			var s = printer + orientation + paperGroup + method + trayGroup;

			// ExplicitCapture keeps only the named groups, and the anchors mean the whole string
			// matches or nothing does.
			_regexPrintQueueDefinition = new Regex("^" + s + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
		}

		public PrintQueueDefinition Parse(string definition)
		{
			if (string.IsNullOrWhiteSpace(definition))
			{
				return default(PrintQueueDefinition);
			}

			var printer = string.Empty;
			var paper = string.Empty;
			var paperSource = string.Empty;
			var orientation = PageOrientation.Portrait;
			PrintMethod method;

			Match m = _regexPrintQueueDefinition.Match(definition);
			if (m.Success)
			{
				printer = m.Groups[PrinterGroup].Value.RemoveQuotes();
				// Any orientation value other than "L", including an absent one, gives Portrait.
				orientation = m.Groups[OrientationGroup].Value == "L" ? PageOrientation.Landscape : PageOrientation.Portrait;
				paper = m.Groups[PaperGroup].Value.RemoveQuotes();
				paperSource = m.Groups[PaperSourceNameGroup].Value.RemoveQuotes();
			}

			// Pdfium is set whether or not the match succeeded, whatever letter stood in the
			// method place.
			method = PrintMethod.Pdfium;

			return new PrintQueueDefinition
			{
				PrinterName = printer,
				PaperName = paper,
				Orientation = orientation,
				PrintMethod = method,
				PaperSourceName = paperSource
			};
		}
	}
}
