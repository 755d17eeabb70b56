using Pelneto.Core;
using System;

namespace JalroNex.StartUp;

/// <summary>
/// Startup settings for one update run, filled before any service call.
/// </summary>
public interface IJalroNexContext: IProgramContextSimple
{
    /// <summary>
    /// Identifikcija za deployment
    /// starter uvek kopira updater onamo gde je poziv updejt-a
    /// </summary>
    string FolderName { get; }

    /// <summary>
    /// Used with FolderName to find the installation to be archived and replaced.
    /// </summary>
    string ProgramName { get; }

    /// <summary>
    /// Nakon analize paketne datoteke sa CytaviaStore-a načini se objekat
    /// ukojem se valaju sve bitne inforamcije o podacima za updejt (download, sha512 itd) 
    /// </summary>
    CytaviaUpdatePacket UpdatePacket { get; }
    /// <summary>
    /// Install or update; only an update has an old installation to archive.
    /// </summary>
    CytaviaUpdateType UpdateMethod { get; }


    DeployTechnology DeployTechnology { get; }

    /// <summary>
    /// Downloaded packages are stored here before they are checked.
    /// </summary>
    string CacheFolder { get; }
    Uri CytaviaStoreUri { get; }
    /// <summary>
    /// Sent to the service so the answer is built for a protocol this client can parse.
    /// </summary>
    string CytaviaStoreVersion { get; }
}
