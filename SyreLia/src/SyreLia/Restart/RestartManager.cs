/*
 * Runs CytaviaLoader.exe from the context's loader path with the context's restart arguments
 * through ExecProgram, returning its status code.
 */
using Pelneto.Log;

namespace SyreLia.Restart
{
    public class RestartManager
    {
        private readonly ILogger _logger;
        private readonly ISyreLiaContext _context;

        public RestartManager(ILogger logger, ISyreLiaContext context)
        { _logger = logger; _context = context; }

        public int Execute()
        {
            var name = "CytaviaLoader"; var command = "CytaviaLoader.exe"; 
            // These casts run outside ExecProgram's try block, so a non-string value throws here
            // instead of yielding the Exception status.
            var folder = (string)_context.CytaviaLoaderPath; var args = (string)_context.RestartArgs;
            return new ExecProgram(_logger).Execute(name, command, folder, args); 
        }
    }
}
