using Pelneto.Core;
using System.Collections.Generic;

namespace ElmeNex.Startup
{
	/// <summary>
	/// ElmeNex.Startup.IElmeNexContext.
	/// </summary>
	public interface IElmeNexContext : IProgramContextSimple
	{
		/// <summary>
		/// The ActionToExecute cli parameter, for example 'change'.
		/// </summary>
		string ActionToExecute { get; }

		/// <summary>
		/// Parse from <paramref name="args"/>.
		/// </summary>
		void ParseCli(string[] args);

		/// <summary>
		/// Dl3Path.
		/// </summary>
		string Dl3Path { get; }

		/// <summary>
		/// BackupDl3Path.
		/// </summary>
		string BackupDl3Path { get; }

		/// <summary>
		/// Dl3File.
		/// </summary>
		string Dl3File { get; }

		/// <summary>
		/// UserId.
		/// </summary>
		string UserId { get; }

		/// <summary>
		/// SetValues cli option.
		/// </summary>
		Dictionary<string, string> SetValues { get; }

		/// <summary>
		/// OutputPath.
		/// </summary>
		string OutputPath { get; }
	}
}
