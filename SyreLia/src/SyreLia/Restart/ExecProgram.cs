/*
 * Expands environment variables and special-folder tokens in a folder, joins it with the command
 * and checks the file exists. It then starts that file as a hidden child process with the given
 * arguments, using the expanded folder as working directory. It returns 0 once started, or the
 * Exception exit status if the file is missing or any step throws.
 */
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.FileSystem;
using Pelneto.Log;
using System.Diagnostics;
using System.IO;

namespace SyreLia.Restart
{ 
    public class ExecProgram
    {
        private readonly ILogger _logger;

        public ExecProgram(ILogger logger)
        { _logger = logger; }

        public int Execute(string name, string command, string folder, string args)
        {
            DefaultConfigSimple.SetDefaultCurrentThreadName("ExecProgram " + name);
            _logger.LogDebug2(name + ": start");


            try
            {
                // ENV ili specijalne foldere izvuci ....
                folder = System.Environment.ExpandEnvironmentVariables(folder);
                folder = FsUtil.ReplaceSpecialFolders(folder);
                // The combined path is both the one checked for existence and the one launched, so
                // a relative command resolves against the expanded folder.
                string fileName = Path.Combine(folder, command);
                if (!FileEx.Exists(fileName)) 
                {
                    _logger.LogError("Ne postoji " + fileName);
                    return (int)CytaviaExitStatus.Exception; 
                }
                _logger.LogInfo(name + ": startam " + fileName + " " + args);

                var startInfo = new ProcessStartInfo(fileName)
                {
                    Arguments = args,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = folder
                };
                // The returned Process is neither kept nor awaited, so 0 means only that the start
                // call did not throw; the child's own exit code is never observed.
                Process.Start(startInfo);
                return 0;
            }
            catch (System.Exception ex)
            {
                _logger.LogException("", ex); 
            }
            return (int)CytaviaExitStatus.Exception;
        }
    }
}
