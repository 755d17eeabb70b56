/*
 * Holds the prefix used for storage file names.
 */
using CezihContracts.Metadata;

namespace Pelneto.CezihClient
{
	public static class CezihClientConventions
	{
		public const string StorageFilenamePrefix = "CezihClient24";

	}
}
