/*
 * Runs a named command synchronously in a folder with arguments, returning a RunResult.
 */
#nullable enable

namespace SyreLia.Services
{
	public interface IRunProgram
	{
		RunResult Execute(string name, string command, string folder, string args);
	}
}
