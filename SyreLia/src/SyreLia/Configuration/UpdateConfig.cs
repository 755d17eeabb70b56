/*
 * Describes one update packet and redirects its launch to the JalroNex updater.
 * ParseUpdateHashTable applies the common parsing and resets the status fields the Manager
 * maintains. It takes the check interval and after-update action from the section, falling back to
 * the manager config, and looks up the packet's update type. It then swaps folders: the packet's
 * own ProgramFolder becomes UpdateFolder, while ProgramFolder points at JalroNex under
 * InstallPath.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class UpdateConfig : CommonConfig, IUpdateConfig
    {
        public CytaviaUpdatePacket UpdatePacket { get; protected set; }
        public string AfterServiceUpdate { get; protected set; }
        public string UpdateFolder { get; protected set; }
        public CytaviaUpdateType UpdateType { get; protected set; }
        public TimeSpan UpdateCheckInterval { get; protected set; }

// directly sets from Manager
        public DateTimeOffset LastUpdateCheck { get; set; }
        public CytaviaExitStatus LastUpdateStatus { get; set; }
        public int UpdateFailureCounter { get; set; }
        
        public UpdateConfig(CytaviaUpdatePacket updatePacket, ConfigurationHelper configurationHelper) : base(updatePacket.ToString(), configurationHelper)
        {
            UpdatePacket = updatePacket;
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public void ParseUpdateHashTable(Section section, IManagerConfig managerConfig)
        {
            Preconditions.CheckNotNull(section, nameof(section));
            Preconditions.CheckNotNull(managerConfig, nameof(managerConfig));

            ParseCommonHashTable(section);
            ProgramDisabled = ConfigurationParser.GetBoolValue(section.Get("program_disabled", ""), false);
            // These resets make the packet start as never checked, with an Ok status and no
            // failures.
            LastUpdateCheck = DateTimeOffset.MinValue;
            LastUpdateStatus = CytaviaExitStatus.Ok;
            UpdateFailureCounter = 0;
            
            // An absent key inherits the manager's interval, but a key that is present and blank
            // or unparsable gets the "4h" default instead.
            if (!section.Keys.Contains("update_check_interval"))
            {
                UpdateCheckInterval = managerConfig.UpdateCheckInterval;
            }
            else
            {
                var updateCheckInterval = section.Get("update_check_interval", "");
                UpdateCheckInterval = MyHelper.GetTimeSpan(updateCheckInterval, "4h");
            }

            // The manager's AfterServiceUpdate is passed as the section default, so it applies
            // only when the key is missing.
            AfterServiceUpdate = ConfigurationParser.GetString(section.Get("after_service_update", managerConfig.AfterServiceUpdate), "");
            UpdateType = CytaviaUpdateConvention.CytaviaUpdateDefinition[UpdatePacket];
            // This must run before ProgramFolder is overwritten below; otherwise UpdateFolder
            // would point at the JalroNex folder.
            UpdateFolder = ProgramFolder;
            ProgramCommand = "JalroNex.exe";
            ProgramFolder = System.IO.Path.Combine(InstallPath, "JalroNex");
            // Tells the updater which program to update, where it lives and the legion, for
            // example " -p Name -f \"C:\\Apps\\Name\" -m Legion".
            ProgramArgs += $" -p {ProgramName} -f \"{UpdateFolder}\" -m {Legion}";
        }
    }
}
