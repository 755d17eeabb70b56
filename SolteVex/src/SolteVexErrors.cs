/*
 * Error codes carried as strings in acknowledgements. Most are negative numbers, but PartValue and
 * WrongUserId are words, so parsing every code as an integer would fail on those two.
 */
namespace SolteVex
{
	public static class SolteVexErrors
	{
		public const string DuplicateRequest = "-1215";
		public const string CurrentTsFormat = "-1214";
		public const string SizeFormat = "-1213";
		public const string PartSizeFormat = "-1212";
		public const string PartValue = "ERR_FILE_PART_VALUE";
		public const string CreateTempFolder = "-1211";
		public const string WrongUserId = "WrongUserId";
		public const string UnknownRequest = "-1204";
		public const string PartFormat = "-1203";
		public const string HashMismatch = "-1202";
		public const string WriteFile = "-1201";
		public const string DuplicateContent = "-1216";
		public const string AssembleFile = "-1221";
		public const string SignFile = "-1222";
	}
}
