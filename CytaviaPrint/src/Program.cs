using System;
using System.Threading;
using Pelneto.Core;
using CytaviaPrint.StartUp;
using CommandLine;
using Pelneto.FailureHandling;
using CytaviaPrint.Print;

namespace CytaviaPrint
{
   internal static class Program
   {
      private static void Main(string[] args)
      {
         // Registered before anything else so that failures during context creation and CLI
         // parsing are caught too.
         UnhandledExceptionHandler.AddHandler("CytaviaPrint", Legion.Teleri, true, "238b9822-1ce3-43a6-99fe-1c4226980048", true);      //catches all unhandled exceptions

         CytaviaPrintContext context = new CytaviaPrintContext();              //creates a context for this application
         CytaviaExitStatus status = context.ParseCli(args);                 //parses the arguments used in cmd line interface

         if(status == CytaviaExitStatus.ReadyToStart)
         {
            using(CytaviaPrintService cytaviaPrintService = new CytaviaPrintService(context))
            {
               status = cytaviaPrintService.Run();
            }
            // Gives the service a short pause after disposal before the process is forced to exit.
            System.Threading.Thread.Sleep(500);
         }
         
         Environment.ExitCode = (int)status;                              //exit code that will be returned upon exit
         
         context.Logger.LogInfo($"CytaviaPrint kraj {status}");
         
         // NetMQ's reaper and I/O threads are ended here: left to Exit, Mono finalizes their
         // sockets while those threads stand suspended, and the exit waits on them.
         NetMQ.NetMQConfig.Cleanup();
         // Forces process exit with the status code even if foreground threads are still running.
         Environment.Exit(Environment.ExitCode);
      }
   }
}
