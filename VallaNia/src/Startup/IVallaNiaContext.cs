/*
 * Extends the base program context with the action to run, folder paths, two URIs and an ALM
 * version string.
 */
using System;

using Pelneto.Core;

namespace VallaNia.Startup
{
    public interface IVallaNiaContext : IProgramContext
    {
        string ActionToExecute { get; }
        string OeGeneratedPdfPath { get; }
        string CompanyFolder { get; }
        
        Uri PostRewievUri { get; }
        Uri AlmUri { get; }
        string AlmVersion { get; }
    }
}
