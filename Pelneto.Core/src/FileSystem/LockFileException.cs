/*
 * Signals invalid lock settings or unreadable lock-file content; CreateWriteLock catches it and
 * treats a malformed lock as free.
 */
using System;

namespace Pelneto.FileSystem
{
	[Serializable]
	public class LockFileException : Exception
	{
		public LockFileException()
		{}

		public LockFileException(string message) : base(message)
		{}

		public LockFileException(string message, Exception innerException) : base(message, innerException)
		{}
	}
}
