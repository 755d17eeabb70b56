
namespace SyreLia;

using CommandLine.Text;
using CommandLine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Configuration;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.Property;
using Pelneto.Ini;
using Pelneto.JobScheduler;
using Storage;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Infrastructure;
using StartUp;
using Pelneto.Config;
using Pelneto.Core.X509;
using Pelneto.CezihSupport;
using Pelneto.FileSystem;
using Pelneto.Scheduler;
using Pelneto.Support;
using TorneVan.ExceptionHandlers;
using Easy.MessageHub;
using Polly;

/// <summary>
/// Kontekst za Manager (kreira se iz StartUp)
/// Knows about:
/// LogData
/// FolderData
/// CommandlineData
/// </summary>
public class SyreLiaContext : ProgramContext, ISyreLiaContext
{
  private IPlayConfigurator _playConfigurator;
  public SlimLockedProperty<IPlayConfig> PlayConfig { get; private set; }
  public SlimLockedProperty<string> CytaviaLoaderPath { get; set; }
  public SlimLockedProperty<bool> NeedRestart { get; set; } = false;
  public SlimLockedProperty<string> RestartArgs { get; set; }
  public SlimLockedProperty<bool> RestartIfConfigChanged { get; set; } = false;


  /// <summary>
  /// kontroler za uslugu ALM managera
  /// </summary>
  public IAlmController AlmController { get; private set; }

  /// <summary>
  /// CytaviaScheduler
  /// </summary>
  public ICytaviaScheduler CytaviaScheduler { get; private set; }


  /// <summary>
  /// SettingsRepository
  /// </summary>
  public ISettingsRepository SettingsRepository { get; private set; }


  /// <summary>
  /// Folder cytaviaMamager u cytaviaData folderu. Tu Manager manage dodatne datoteke.
  /// </summary>
  public string ManagerDataFolder { get; private set; }

  /// <summary>
  /// Message hub za dogadjaje na razini glavog managera
  /// </summary>
  public IMessageHub MessageHub { get; private set; }

  /// <summary>
  /// Poruka o blokadi rada programa od servera (ukoliko je blokada)
  /// </summary>
  public string BlockMessage { get; private set; }

  /// <summary>
  /// ukoliko je prisutan, Identificira sa UserCertificate
  /// </summary>
  public string UserId { get; private set; }

  /// <summary>
  /// Sertifikat prosledjen kroz cmdline parameter -u | --userId.
  /// Koristi se za manager nastavke u ime tog user-a za pristup ALM poslužitelju i sl.
  /// npr [local] CytaviaLoader.exe -l m -u &lt;userId&gt;   -> CytaviaLoader korsiti certifikat za pristup ALM poslužitelju (ali ne izdaje u ime vlasnika certifikata)
  /// </summary>
  public  System.Security.Cryptography.X509Certificates. X509Certificate2 UserCertificate { get; private set; }

  public CytaviaExitStatus ExitCode { get; private set; }

  public string AppTitle => $"{Properties.ThisProgram.Title} {ApplicationVersion}";

  #region ctors 

  public SyreLiaContext() : base("SyreLia", "25.02.02", "25.02.02+Branch.main.Sha.b84cd5042ed2c234485212b6440d5bb975cc947c", Legion.Production)
  {
    MessageHub = new MessageHub();
    ExitCode = CytaviaExitStatus.Ok;
  }
  #endregion

 

  /// <summary>
  /// Probaj dohvatiti MachineGuid.
  /// -ako ne postoji kreiraj
  /// </summary>
  /// <returns></returns>
   public Result CheckMachineGuid()
  {
    // Creates a MachineGuid only when none exists; an existing one is left as is.
    if (string.IsNullOrWhiteSpace(MachineGuid))
    {
      return CreateNewMachineGuid();
    }

    return Result.Ok();
  }


  #region 4 FACTORY

  public CytaviaExitStatus ParseCli(string[] args)
  {
    // Unknown arguments are ignored, so extra switches don't end the program as bad arguments.
    // Option names must match case exactly.
    using (Parser cmdParser = new Parser(with => { 
      with.CaseSensitive = true; 
      with.IgnoreUnknownArguments = true; 
      with.ParsingCulture = DefaultCultureInfo;
      with.AutoHelp = true;
      with.AutoVersion = true;
    }))
    {
      ParserResult<CommandLineOptions> mapResult =
        cmdParser.ParseArguments<CommandLineOptions>(args);

      return mapResult.MapResult(
          (CommandLineOptions cliOptions) => ConfigureContext(cliOptions),
          (errs) => DisplayHelp(mapResult, errs));
    }
  }

  /// <summary>
  /// Dohvat ManagerConfig.
  /// </summary>
  /// <returns></returns>
  public IManagerConfig UnlockManagerConfig() => PlayConfig.SlimLockedValue.ManagerConfig.SlimLockedValue;


  /// <summary>
  /// Dohvat ServicesConfig.
  /// </summary>
  /// <returns></returns>
  public Dictionary<CytaviaService, IServiceConfig> UnlockServiceConfig() => PlayConfig.SlimLockedValue.ServicesConfig.SlimLockedValue;


  /// <summary>
  /// Dohvat UpdaterConfig. Način spremanja u PlayConfigu je odvojen od UpdaterModula.
  /// </summary>
  /// <returns></returns>
  public Dictionary<CytaviaUpdatePacket, IUpdateConfig> UnlockUpdaterConfig() => PlayConfig.SlimLockedValue.UpdaterConfig.SlimLockedValue;

  /// <summary>
  /// Dohvat ScheduledJobConfig.
  /// </summary>
  /// <returns></returns>
  public Dictionary<string, IScheduledJobConfig> UnlockScheduledJobConfig() => PlayConfig.SlimLockedValue.ScheduledJobConfig.SlimLockedValue;



  /// <summary>
  /// Servisi kojima je potreban smartcard
  /// </summary>
  public HashSet<CytaviaService> UnlockSmartCardRequiredBy() => PlayConfig.SlimLockedValue.UserCertRequiredBy.SlimLockedValue;
  #endregion
  #region PRIVATE

  /// <summary>
  /// Konteksta za nadgledni program od legionara, instalacijskog i radnog foldera, kao i platforme (tj. WOW flag)
  /// </summary>
  /// <param name="cliOptions"></param>
  private CytaviaExitStatus ConfigureContext(CommandLineOptions cliOptions)
  {
    const string cmethodName = $"{nameof(SyreLiaContext)}.{nameof(ConfigureContext)}";

    #region načini čitanja konfiguracije
    // 1. steći svojstva od cmd parametara -> rezervirati u private ini section (otkucaj -h )
    // 2. provjeriti postoji li local_config.ini datoteka, odredi logLevel i logFolder
    // 3. pročitati local config datoteku kada je nađemo
    // 4. pročitati [host_name_{environment}] [host_name] i [server_name]
    #endregion
    Section cmdLineOptionsAsSection = AnalyzeCmdLineOptions(cliOptions);

    // Must run after AnalyzeCmdLineOptions, because that sets UserId and the config path this step
    // reads.
    Section configSection = AnalyzeLocalConfigOptions(cmdLineOptionsAsSection);

    if (!string.IsNullOrWhiteSpace(UserId))
    {
      // A missing certificate is reported through AlmReporter; ConfigureContextAsync makes it again
      // once the data folder is final.
      AlmReporter = new AlmReportFileHandler(this);
      CytaviaExitStatus resultCert = SetUserCertificate(UserId);
      if (resultCert != CytaviaExitStatus.Ok)
      {
        return resultCert;
      }
    }

    _playConfigurator = new PlayConfigurator(this, ThisProgramLegion, configSection, new IniReader(), new ConfigurationHelper(Logger));

    PlayConfig = _playConfigurator.Configure();
    IPlayConfig playConfig = PlayConfig.SlimLockedValue;
    // bilo bi mozda korisno da nema redefinira se log
    IManagerConfig managerConfig = playConfig.ManagerConfig.SlimLockedValue;

    // The section checked here holds log_directory whenever the command line, the local config or
    // the install-folder default supplied one. The logger is rebuilt only when PlayConfig names a
    // different folder and none of those did.
    if (Logger.LogFolder != managerConfig.LogFolder && !configSection.Keys.Contains("log_directory"))
    {
      // promjenilo se u PlayConfigu
      InitLogger(managerConfig.LogLevel, managerConfig.LogFolder);
      // reinitialize logger
      GlobalExceptionsHandler.SetLogger(Logger);
    }
    //tek se sada zna da se neki servisi trebaju povezati na cezih preko usercert.
    //ukoliko nije zadan userCertThumbprint, a BAŠ SE POTREBAJU, onda pitaj userCertThumbprint

    if (UserCertificate == null)
    {
      // A certificate is required only when at least one service is listed in UserCertRequiredBy.
      // Otherwise startup continues without one.
      if (playConfig.UserCertRequiredBy.SlimLockedValue.Count > 0)
      {
        // Ukoliko je kartica tu izlistati sve certifikate prisutne na kartici
        AdvancedSecurityProvider security = new AdvancedSecurityProvider(SmartCardType.AlwaysProbeCard, Logger, MainCancellationToken);
        // With a smart card present, startup goes on without a UserCertificate. The dialog below
        // appears only when no card answers.
        if (security.ProbeSmartCardType() != SmartCardType.None)
        {
          // API kartica je uključena 
          string cardId = security.CardId;
          Logger.LogInfo($"{cmethodName} Radim sa smartcard-om cardId={cardId}");
          return CytaviaExitStatus.Ok;
        }
        Logger.LogInfo($"{cmethodName} Smartcard nije dostupan");

        return ChooseCertificate();
      }
    }
    return CytaviaExitStatus.Ok;
  }

  /// <summary>
  /// 1. set server
  /// 2. ukoliko ima servera: provjeri station_id u alm-u
  /// 3. procitaj manager settings sa alm servera
  /// </summary>
  /// <returns></returns>
  public async Task<CytaviaExitStatus> ConfigureContextAsync()
  {
    IManagerConfig managerConfig = UnlockManagerConfig();

    Pelneto.Config.DefaultConfigSimple.ConfigureThreadPool(Logger, 50, 50);

    ManagerDataFolder = Path.Combine(managerConfig.DataDirectory, ApplicationName);
    SettingsRepository = new SettingsRepository(Logger,
                                                 ManagerDataFolder,
                                                 "manager",
                                                 "settings",
                                                 "SETTINGS_SALT_PLACEHOLDER",
                                                 IsDontEncrypt,
                                                 true,
                                                 default, MainCancellationToken);
    // reset
    Result resultInit = SettingsRepository.Init().OnFailure(result => Logger.LogError($"{nameof(ConfigureContextAsync)}.{nameof(SettingsRepository)} {result.Error}"));

    // 0.
    AlmController = new AlmController(this);
    AlmController.Init();

    Result resultGetAlmInfo = await AlmController.SetAlmProxy(managerConfig);


    // When the server demands a new MachineGuid, a new one is written and the proxy is requested
    // once more. The blocking check below uses the result of that second attempt.
    if (resultGetAlmInfo.Success)
    {
      if (AlmController.AlmProxy.ForceNewGuid)
      {
        Result createNeWMachineGuidResult = CreateNewMachineGuid(null, true);
        if (createNeWMachineGuidResult.Failure)
        {
          Logger.LogError($"{nameof(ConfigureContextAsync)} {nameof(CreateNewMachineGuid)}='{createNeWMachineGuidResult.Error}'");
          return CytaviaExitStatus.ErrorCreatingMachineGuid;
        }

        // pokusaj opet
        resultGetAlmInfo = await AlmController.SetAlmProxy(managerConfig);
      }
    }
    // PROVJERA BLOKADE

    LocalFileSystemFlag localFileSystemFlag = new(Path.GetFullPath(Path.Combine(InstallFolder, ApplicationName)), ".blocked");

    CytaviaExitStatus resultDisposition = CytaviaExitStatus.Ok;
    if (resultGetAlmInfo.Success)
    {
      // Postoji konekcija prema alm-u  
      BlockMessage = AlmController.AlmProxy.BlockMessage;
      SetBlocked(AlmController.AlmProxy.IsBlocked, BlockMessage, localFileSystemFlag).OnFailure(result => Logger.LogError($"{nameof(ConfigureContextAsync)} '{result.Error}'"));

      // Returns before CheckAlmProxyAsync, so StationId is not taken from the controller on a
      // blocked start.
      if (AlmController.AlmProxy.IsBlocked)
      {
        Logger.LogError($"{nameof(ConfigureContextAsync)} program je blokiran");
        return CytaviaExitStatus.ProgramIsBlocked;
      }

      resultDisposition = await AlmController.CheckAlmProxyAsync(managerConfig);
      StationId = AlmController.StationId;
    }
    else
    {
      resultDisposition = InvalidAlmProxy(managerConfig, localFileSystemFlag);
    }

    if (resultDisposition != CytaviaExitStatus.Ok)
    {
      return resultDisposition;
    }


    #region create Scheduler
    // Must exist before UpdateSettingsFromAlmAsync, which adds time-bound jobs and the periodic
    // reload job.
    CytaviaScheduler = new CytaviaScheduler(Logger, null, MainCancellationToken);
    // planiraj manager UpdateSettingsFromAlm
    #endregion
    Logger.LogInfo($"Using {managerConfig.LocalConfigFilePath}");


    // Its result is not checked, so a failed settings fetch does not stop startup. On failure it
    // schedules the periodic reload itself, so later attempts still happen.
    await UpdateSettingsFromAlmAsync();
    AlmReporter = new AlmReportFileHandler(this);
    GlobalExceptionsHandler.SetAlmReporter(AlmReporter);

    return CytaviaExitStatus.Ok;
  }

  private async Task<Result> ReloadSettingsFromAlmAsync(CancellationToken ct)
  {
    Logger.LogInfo($"{nameof(ReloadSettingsFromAlmAsync)} start");
    IManagerConfig managerConfig = UnlockManagerConfig();
    // 0.
    Result resultGetAlmInfo = await AlmController.SetAlmProxy(managerConfig);

    if (resultGetAlmInfo.Failure)
    {
      Logger.LogError($"{nameof(ConfigureContext)} GetAlmInfoAsync='{resultGetAlmInfo.Error}'");
      return Result.Fail(resultGetAlmInfo.Error);
    }


    LocalFileSystemFlag localFileSystemFlag = new(Path.GetFullPath(Path.Combine(InstallFolder, ApplicationName)), ".blocked");


    BlockMessage = AlmController.AlmProxy.BlockMessage;
    SetBlocked(AlmController.AlmProxy.IsBlocked, BlockMessage, localFileSystemFlag).OnFailure(result => Logger.LogError($"{nameof(ConfigureContextAsync)} '{result.Error}'"));
    if (AlmController.AlmProxy.IsBlocked)
    {
      // ExitCode is set before the quit request, so the process ends with ProgramIsBlocked.
      ExitCode = CytaviaExitStatus.ProgramIsBlocked;
      Logger.LogError($"{nameof(ReloadSettingsFromAlmAsync)} program je blokrian");
      MessageHub.Publish(new QuitRequestMessage());
      return Result.Fail($"{nameof(ReloadSettingsFromAlmAsync)} program je blokrian");
    }


    CytaviaExitStatus resultDisposition = await AlmController.CheckAlmProxyAsync(managerConfig);
    StationId = AlmController.StationId;
    // Only a block ends the program from the periodic reload. Other non-Ok results fail this run
    // and leave the scheduler to try again.
    if (resultDisposition == CytaviaExitStatus.ProgramIsBlocked)
    {
      ExitCode = resultDisposition;
      Logger.LogInfo($"{nameof(ReloadSettingsFromAlmAsync)} program je blokiran");
      MessageHub.Publish(new QuitRequestMessage());
    }

    if (resultDisposition != CytaviaExitStatus.Ok)
    {
      return Result.Fail($"{nameof(ReloadSettingsFromAlmAsync)} failed {resultDisposition}");
    }

    return await UpdateSettingsFromAlmAsync();
  }

  private async Task<Result> UpdateSettingsFromAlmAsync()
  {
    Result<Dictionary<string, List<ProgramSettingDTO>>> manageSettings =
      await AlmController.GetManagerSettingsAsync("SyreLia", false);
    if (manageSettings.Failure)
    {
      string msg = $"{nameof(ConfigureContext)} {nameof(AlmController.GetManagerSettingsAsync)}='{manageSettings.Error}'";

      Logger.LogError(msg);
      // Schedules the reload even on failure, so a server that can't be reached is tried again on
      // the next period.
      ScheduleUpdate();
      return Result.Fail(msg);
    }


    return SetManagerSettings(manageSettings.Value)
    .OnFailure(r => Logger.LogError(r.Error));
  }


  private CytaviaExitStatus InvalidAlmProxy(IManagerConfig managerConfig, LocalFileSystemFlag localFileSystemFlag)
  {
    // nema konekcije na ALM: provjeri da li ima majmunisanja sa blokadom
    Result<bool> resultBlocked = IsBlocked(localFileSystemFlag);
    // A flag that can't be read does not block; the station id check still runs.
    if (resultBlocked.Success)
    {
      if (resultBlocked.Value)
      {
        BlockMessage = localFileSystemFlag.Content;
        Logger.LogError($"{nameof(ConfigureContext)} program je blokiran");
        return CytaviaExitStatus.ProgramIsBlocked;
      }
    }

    // nema konekcije na ALM: ukoliko je prazan stationid provjeri moze li se sam generirati
    if (string.IsNullOrWhiteSpace(managerConfig.StationId))
    {
      Result resultStationId = AlmController.CreateNewStationId(managerConfig.ProgramFolder);
      if (resultStationId.Failure)
      {
        Logger.LogError(resultStationId.Error);
        return CytaviaExitStatus.ForceloadConfigurationChange;
      }
      StationId = AlmController.StationId;
      Logger.LogInfo($"{nameof(InvalidAlmProxy)} novi StationId nije poslan na server");
    }

    return CytaviaExitStatus.Ok;
  }
  /// <summary>
  /// Dohvati u jednu sekciju sve informacije iz cli.
  /// cli ima najjači prioritet.
  /// </summary>
  /// <param name="cliOptions"></param>
  /// <returns></returns>
  private Section AnalyzeCmdLineOptions(CommandLineOptions cliOptions)
  {
    Section result = new Section("cmd", "");

    string configFileName = FindLocalConfigFile(cliOptions.ConfigFileName.Unquote());
    if (!string.IsNullOrWhiteSpace(configFileName))
    {
      result.Add("local_config_path", configFileName);
    }

    // Any negative value means no log level was given on the command line.
    if (cliOptions.LogLevel > -1)
    {
      result.Add("log_level", cliOptions.LogLevel.ToString(CultureInfo.InvariantCulture));
    }

    string logFolder = cliOptions.LogFolder.Unquote();
    if (!string.IsNullOrWhiteSpace(logFolder))
    {
      result.Add("log_directory", logFolder);
    }

    string environment = cliOptions.WorkingEnvironment.Unquote();
    if (!string.IsNullOrWhiteSpace(environment))
    {
      result.Add("environment", ConfigurationParser.GetEnvironment(environment, "p"));
    }

    // Always overwrites UserId, with an empty value when -u was not given. ConfigureContext checks
    // for that emptiness before looking up a certificate.
    UserId = cliOptions.UserId.Unquote();
    if (!string.IsNullOrWhiteSpace(UserId))
    {
      result.Add("user_mbo", UserId);
    }

    return result;
  }

  /// <summary>
  /// 1. Istrazi da li se lokalna konfiguracijska datoteka nalazi u bilo kojoj formi stikeru ili u local_config_{env}
  /// kao i da li je ima u C:\CytaviaData\SyreLia\local_config_{env}.ini
  /// </summary>
  /// <param name="options"></param>
  /// <returns></returns>
  private Section AnalyzeLocalConfigOptions(Section options)
  {
    string configFileName = options.Get("local_config_path", "");
    string? logLevel;
    string? logFolder;
    if (!string.IsNullOrWhiteSpace(configFileName))
    {
      IniReader iniReader = new IniReader();
      iniReader.Read(configFileName);

      Section common = iniReader.GetNamedSubSections("common")?.GetSection("") ??
                       new Section("common", "");
      common.Merge(options, true);

      StationId = common.Get("station_id", "");
      ThisProgramLegion = ConfigurationParser.GetLegion(common.Get("legion", ""), Legion.Production);

      // A legion from the command line is kept. Otherwise the one read from [common], or
      // Production, is added.
      if (!options.Keys.Contains("legion"))
      {
        options.Add("legion", ThisProgramLegion.ToString());
      }

      // common section ima oznacenu LogDirectory=<alternativna_lokacija za Folder>/Logs
      // local murli LogDirectory=<LOKALNA_lokacija za Folder>/Logs

      Section? managerSection = iniReader.GetNamedSubSections("manager")?.GetSection("");
      if (managerSection is not null)
      {
        // Idealno ocekujem da je samo LogLevel tu, no DataDrectory svakako zelim definirati kao za sve servise

        managerSection.Merge(common, false);
        logLevel = managerSection.Get("log_level", "");
        logFolder = managerSection.Get("log_directory", "");

      }
      else
      {
        // ALI MOGU IMATI I SAMO [common]
        logLevel = common.Get("log_level", "");
        logFolder = common.Get("log_directory", "");
      }
    }
    else
    {
      // Without a local config file: log level info, logs under InstallFolder\logs, Production
      // legion and no station id.
      logLevel = "info";
      logFolder = Path.Combine(InstallFolder, "logs");
      ThisProgramLegion = Legion.Production;
      StationId = string.Empty;
    }




    // A log folder from the local config is written into the section only when the command line
    // gave none, so the command-line value wins.
    if (!string.IsNullOrWhiteSpace(logFolder) && !options.Keys.Contains("log_directory"))
    {
      options.Add("log_directory", logFolder);
    }

    // This is the first point where the logger exists. Everything that logs must run after it,
    // including the certificate lookup in ConfigureContext.
    InitLogger(ConfigurationParser.GetLogLevel(logLevel, "info"), logFolder);
    GlobalExceptionsHandler.SetLogger(Logger);

    if (CheckIdFormLastReview().Success)
    {
      LogReviewId();
    }

    // data_directory is always added. station_id is added only when the section doesn't already
    // hold one.
    options.Add("data_directory", DataFolder);
    if (!string.IsNullOrWhiteSpace(StationId) && string.IsNullOrWhiteSpace(options.Get("station_id", "")))
    {
      options.Add("station_id", StationId);
    }
    return options;
  }



  /// <summary>
  /// Builds a new set, so the ExceptWith calls on it never change the config's StartSequence.
  /// </summary>
  HashSet<CytaviaService> GetRunningServices() => new HashSet<CytaviaService>(UnlockManagerConfig().StartSequence);
  private Result SetManagerSettings(Dictionary<string, List<ProgramSettingDTO>>? settings)
  {
    const string cMethodName = $"{nameof(SyreLiaContext)}.{nameof(SetManagerSettings)}";
    if (settings is null)
    {
      return Result.Fail($"{cMethodName} settings param can not be null.");
    }
    // An identical settings list changes nothing: no merge, no job removal and no rescheduling of
    // the reload job.
    if (ProgramSettingsHelper.AreProgramSettingsDtoListEqual(_lastAppliedSettings, settings))
    {
      Logger.LogDebug2($"{cMethodName} nema promjene parametara");
      return Result.Ok();
    }

    // ukoliko je bilo promjene u jednom od settingsa primjeni promjene i loguj
    int nChange = 0;
    int nJobsChange = 0;

    //triki maknem sve cytaviaSchedulerJob-ove koji prestaju proradati
    DateTimeOffset nowDt = DateTimeOffset.UtcNow; // uvijek u GMT



    string jobNamePrefix = "SetManagerSettings";
    // Every pass rebuilds all time-bound jobs from the full settings list, so the ones from the
    // last pass are removed first. They are found by this shared name prefix; any other job whose
    // name starts with it would be removed too.
    RemoveUpdateSettingsJobs(jobNamePrefix);

    // Taken before Reconfigure. After the ExceptWith further down, this set holds only the
    // services that were in the old StartSequence and are missing from the new one.
    HashSet<CytaviaService> toStop = GetRunningServices();
    HashSet<CytaviaService> toRestart = new HashSet<CytaviaService>();
    IPlayConfigurator configurator = _playConfigurator;


    foreach (string settingsSectionKey in settings.Keys)
    {
      List<ProgramSettingDTO> section = settings[settingsSectionKey];
      int jobCounter = 0;

      foreach (ProgramSettingDTO programSetting in section)
      {
        // Each time-bound setting can add up to two scheduler jobs, so the counter goes up once
        // per setting and again after a NotAfter job. Example for section key "k": the first
        // setting's NotAfter job is "SetManagerSettings_k1" and its NotBefore job is
        // "SetManagerSettings_k2". The next setting then starts at 3. Names must stay unique
        // because the scheduler looks jobs up by name.
        jobCounter++; // Ukoliko isti setting ima Restrikciju {jobName}_{jobCounter}
        string notAfter = programSetting.NotAfter;
        // Stays default when the setting has no NotAfter. That default is then passed as the end
        // of the NotBefore job below.
        DateTimeOffset notAfterDt = default;
        if (!string.IsNullOrWhiteSpace(notAfter))
        {
          notAfterDt = notAfter.ToDateTime();
          if (nowDt > notAfterDt)
          {
            Logger.LogDebug2($"{cMethodName} skip {settingsSectionKey} jer je notAfterDt={notAfterDt}");
            continue;
          }

          // add job da obrise ovaj setting
          string jobName = $"{jobNamePrefix}_{settingsSectionKey}{jobCounter}";
          TimeSpan repeatAfter = TimeSpan.Zero;
          // At NotAfter the whole settings dictionary is applied again. By then this entry is past
          // its NotAfter and gets skipped, which is how a time-limited value drops out.
          CytaviaSchedulerJob jobRemoveSetting = new(jobName, ct => ScheduledSetManagerSettings(settings, ct), null, notAfterDt, default, null, repeatAfter, 1);
          CytaviaScheduler.AddJob(jobRemoveSetting);
          jobCounter++;
        }


        string notBefore = programSetting.NotBefore;
        if (!string.IsNullOrWhiteSpace(notBefore))
        {
          DateTimeOffset notBeforeDt = notBefore.ToDateTime();
          // A setting that isn't valid yet is not merged now. A job at NotBefore applies the list
          // again, and by then the entry passes this check.
          if (nowDt < notBeforeDt)
          {
            // add job da primjeni plan artikla
            string jobName = $"{jobNamePrefix}_{settingsSectionKey}{jobCounter}";
            TimeSpan repeatAfter = TimeSpan.Zero;
            CytaviaSchedulerJob jobRemoveSetting = new(jobName, ct => ScheduledSetManagerSettings(settings, ct), null, notBeforeDt, notAfterDt, null, repeatAfter, 1);
            CytaviaScheduler.AddJob(jobRemoveSetting);
            continue;
          }
        }

        string sectionValue = programSetting.SectionValue.Dict2str();
        string iniToMerge = "[" + settingsSectionKey + "]\n" + sectionValue;
        Logger.LogDebug2($"{cMethodName} merge\n{iniToMerge}");
        Result appliCongigSectionResult = configurator.MergeIni(iniToMerge);

        if (appliCongigSectionResult.Failure)
        {
          Logger.LogError($"{cMethodName} {appliCongigSectionResult.Error}");
        }
        else
        {
          SectionDefinition sectionDef = IniHelper.ParseSectionDefinition(settingsSectionKey);
          if (sectionDef.SectionType == "common")
          {
            // A [common] change with RestartIfConfigChanged set returns at once. Later settings
            // are not merged, Reconfigure is not run, and _lastAppliedSettings and ScheduleUpdate
            // are not reached. The quit request and NeedRestart hand the rest over to the restart.
            if (RestartIfConfigChanged)
            {
              Logger.LogInfo($"{cMethodName} promjena [common] parametara: postavljam NeedRestart=true *********************");
              MessageHub.Publish(new QuitRequestMessage());
              NeedRestart = true;
              return Result.Ok();
            }
          }
          else if (sectionDef.SectionType == "service")
          {
            if (!Enum.TryParse(sectionDef.SectionName, out CytaviaService asEnum))
            {
              Logger.LogError($"{cMethodName} nepoznat service={sectionDef.SectionName}");
            }
            else
            {
              toRestart.Add(asEnum);
            }
          }
          else if (sectionDef.SectionType == "manager")
          {
            Logger.LogInfo($"{cMethodName} promjena [manager] parametara: rekonfiguracija  *********************");
          }
          else if (sectionDef.SectionType == "job")
          {
            nJobsChange++;
          }

          // Counts every section that merged, including services with unknown names and job
          // sections. Any count above zero triggers Reconfigure and the config-changed messages.
          nChange++;
        }
      }// section
    } // sections
    if (nChange > 0)
    {
      // provjeravaj u PlayConfigurator.IsConfigurationChange ili Reconfigurable postoje promjene u odnosu na last used params
      PlayConfig = configurator.Reconfigure();
      MessageHub.Publish(new Infrastructure.ServicesConfigChanged());

      // u ovisnosti o UpdatePacket tipu poruci se update tread ili update scheduler
      MessageHub.Publish(new Infrastructure.UpdateConfigChanged());

      toStop.ExceptWith(GetRunningServices());

      if (toStop.Count > 0)
      {
        RequestToStopServices serviceStopRequestInfo = new()
        {
          ServicesToStop = toStop
        };
        MessageHub.Publish(serviceStopRequestInfo);
      }

      // 3) ukoliko servis vec nije zaustavljen u prethodnoj operaciji zaustavi ga ga
      // u sljedecem koraku ce se pokrenuti unovo (?!?!)
      toRestart.ExceptWith(toStop);
      if (toRestart.Count > 0)
      {
        RequestToRestartServices serviceRestartRequestInfo = new()
        {
          ServicesToRestart = toRestart
        };
        MessageHub.Publish(serviceRestartRequestInfo);
      }

      if (nJobsChange > 0)
      {
        MessageHub.Publish(new ScheduleJobConfigChanged());
      }

    }

    _lastAppliedSettings = settings;
    return ScheduleUpdate();
  }

  /// <summary>
  /// Planiraj periodicno ucitavanje postavki s ALM-a
  /// </summary>
  /// <returns></returns>
  private Result ScheduleUpdate()
  {
    IManagerConfig managerConfig = UnlockManagerConfig();
    // postavi scheduler za UpdateSettingsFromAlm period
    ICytaviaSchedulerJob myScheduleJob = CytaviaScheduler.GetJobByName("ReloadSettingsFromAlm");

    // Keeps the cache lifetime of ALM manager settings equal to the reload period.
    AlmController.SetAlmCacheManagerSettingsValidPeriod(managerConfig.UpdateSettingsFromAlm);

    // svakako planiram nanovo da bi forsirali update IRU ukoliko se promijenio nesto na serveru a "datacard" ostaje isti
    // updateaj scheduler u ovisnosti o promjeni up period-a
    if (myScheduleJob is null)
    {
      CytaviaSchedulerJob job = new CytaviaSchedulerJob("ReloadSettingsFromAlm",
        null,
        ReloadSettingsFromAlmAsync
        , default, default, null, managerConfig.UpdateSettingsFromAlm, 0);

      Result r = CytaviaScheduler.AddJob(job);
      if (r.Failure)
      {
        Logger.LogError($"{nameof(ScheduleUpdate)} {r.Error}");
      }
    }
    else
    {
      if (myScheduleJob.RepeatAfter != managerConfig.UpdateSettingsFromAlm)
      {
        Logger.LogInfo($"{nameof(ScheduleUpdate)} change repeatAfter={managerConfig.UpdateSettingsFromAlm}");
        myScheduleJob.RescheduleJob(null, managerConfig.UpdateSettingsFromAlm);
      }
    }

    return Result.Ok();
  }

  Dictionary<string, List<ProgramSettingDTO>> _lastAppliedSettings;
  //ipak kozistentnije da planer kreira impulse
  private Result ScheduledSetManagerSettings(Dictionary<string, List<ProgramSettingDTO>> settings, CancellationToken ct)
  {
    // Once a restart is pending or the token is cancelled, scheduled runs do nothing. They return
    // Ok so the scheduler keeps running.
    if (NeedRestart || ct.IsCancellationRequested)
    {
      return Result.Ok(); // šalji da ne bi radio izlazak iz scheduler-a
    }

    // The job hands on the list that is already in _lastAppliedSettings; forgetting it makes
    // SetManagerSettings apply the list again instead of stopping at "no change".
    _lastAppliedSettings = null;
    Result result = SetManagerSettings(settings);
    if (result.Success)
    {
      //bez zivcanja - vidi ako ima jos onih koje treba povuci
      IManagerConfig managerConfig = UnlockManagerConfig();
      if (managerConfig.InstallCerts.Count > 0)
      {
        // Falls back to the raw StationId when no OU name can be parsed from it.
        string serverName = StationId;
        Result<string> outResult = StationIdParser.GetOuName(StationId);
        if (outResult.Failure)
        {
          Logger.LogError($"{nameof(ScheduledSetManagerSettings)} {outResult.Error}. Request prema ALMu prenosi StationId.");
        }
        else
        {
          serverName = outResult.Value;
        }

        foreach (string installCert in managerConfig.InstallCerts)
        {
          MessageHub.Publish(new AssetRefreshRequest
          {
            AssetType = AssetType.Certificate,
            ServerName = serverName,
            AssetName = installCert
          });
        }
      }
    }

    return result;
  }

  private void RemoveUpdateSettingsJobs(string prefix)
  {
    List<string> jobNamesToRemove = new();
    foreach (ICytaviaSchedulerJob job in CytaviaScheduler.GetJobs())
    {
      if (job.Name.StartsWith(prefix))
      {
        jobNamesToRemove.Add(job.Name);
      }
    }

    if (jobNamesToRemove.Count > 0)
    {
      CytaviaScheduler.RemoveJobs(jobNamesToRemove).OnFailure(result => Logger.LogError(result.Error));
    }
  }


  private Result CheckStationId()
  {
    // mora postojati definirani stationId u local config-u
    if (string.IsNullOrWhiteSpace(StationId))
    {
      return Result.Fail("Nije naveden station_id parametar.");
    }

    return StationIdParser.GetOuName(StationId);
  }

  /// <summary>
  /// A given name that exists is used as is. A missing one is searched for by its file name, and no
  /// name at all means local_config.ini.
  /// </summary>
  private string FindLocalConfigFile(string? configFileName)
  {
    if (!string.IsNullOrWhiteSpace(configFileName))
    {
      if (!FileEx.Exists(configFileName))
      {
        return FindLocalConfigPath(configFileName);
      }

      return configFileName;
    }

    return FindLocalConfigPath("local_config.ini");
  }

  /// <summary>
  /// Search order: the given file's folder (StartupPath when it has none), then its parent, then
  /// InstallFolder\ApplicationName. Returns an empty string when none holds the file. Example:
  /// "cfg\local_config.ini" is tried as cfg\local_config.ini, then local_config.ini one level above
  /// cfg, then InstallFolder\SyreLia\local_config.ini.
  /// </summary>
  private string FindLocalConfigPath(string configFileName)
  {
    string? folder;
    // ukoliko nije zadan folder koristi se StartupPath
    if (!string.IsNullOrWhiteSpace(configFileName))
    {
      folder = Path.GetDirectoryName(configFileName);
      if (string.IsNullOrWhiteSpace(folder))
      {
        folder = StartupPath;
      }
    }
    else
    {
      folder = StartupPath;
    }

    string final = Path.GetFileName(configFileName);

    // 1. PRIORITET: pokušaj dohvatiti iz zadanog foldera
    // final = Path.GetFileName("d:\\data_tmp\\sticeri\\local_config.ini") := "local_config.ini" 
    string solutionPath = Path.GetFullPath(Path.Combine(folder, final));
    if (FileEx.Exists(solutionPath))
    {
      return solutionPath;
    }

    // 2. PRIORITET: pokušaj dohvatiti iz nadređenog foldera
    solutionPath = Path.GetFullPath(Path.Combine(folder, "..", final));
    if (FileEx.Exists(solutionPath))
    {
      return solutionPath;
    }

    // 3. PRIORITET: provjeri moze li se dohvatiti iz INSTALL FOLDERA (full path)
    // ApplicationName := "SyreLia"
    // tj. C:\CytaviaData\SyreLia\local_config.ini 
    if (!string.IsNullOrWhiteSpace(InstallFolder))
    {
      solutionPath = Path.GetFullPath(Path.Combine(InstallFolder, ApplicationName, final));

      if (FileEx.Exists(solutionPath))
      {
        return solutionPath;
      }
    }

    return string.Empty;
  }

  /// <summary>
  /// Za postojeće MachineGuid forceNew driva novi MachineGuid
  /// </summary>
  /// <param name="newMachineGuid"></param>
  /// <param name="forceNew"></param>
  /// <returns></returns>
  private Result CreateNewMachineGuid(string? newMachineGuid = null, bool forceNew = false)
  {
    // An existing MachineGuid is kept unless forceNew is set. MachineGuid in memory changes only
    // after the write succeeds.
    if (forceNew || string.IsNullOrWhiteSpace(MachineGuid))
    {
      if (string.IsNullOrWhiteSpace(newMachineGuid))
      {
        newMachineGuid = MachineConfig.CreateNewMachineGuid();
      }

      Result result = new MachineConfig(CytaviaApplicationDataFolder).WriteNewMachineGuid(newMachineGuid);
      if (result.Success)
      {
        Logger?.LogInfo($"{nameof(CreateNewMachineGuid)} novi MachineGuid={newMachineGuid}");
        MachineGuid = newMachineGuid;
      }

      return result;
    }
    return Result.Fail($"MachineGuid postoji ({MachineGuid}). Ne radim novi.");
  }

  /// <summary>
  /// Ukoliko je proslijedjeno ime certifikata dohvati ga
  /// UserCertificate ce onda sadrzavati certifikat ili biti null
  /// </summary>
  /// <param name="mbo"></param>
  /// <returns></returns>
  private CytaviaExitStatus SetUserCertificate(string mbo)
  {
    Result<X509Certificate2> resultCert = new Certificate()
      .GetFromStoreBySubjectName(mbo);

    if (resultCert.Failure)
    {
      AlmReporter.WriteAlmReport("Certificate problem: ne postoji certifikat za navedeni userId (-M parametar). Mbo=" + mbo,
      AlmCategory.Certificates);
      return CytaviaExitStatus.SuppliedCertificateFailure;
    }

    UserCertificate = resultCert.Value;
    Logger.LogInfo($"SyreLiaContext using cert FriendlyName='{UserCertificate.FriendlyName}' Subject='{UserCertificate.Subject}'");
    return CytaviaExitStatus.Ok;
  }

  /// <summary>
  /// Prikaži korisniku izbor svih certifikata i izaberi jedan
  /// - mozda svatko sad vec ima par sa smart kartice
  /// - dodatno za user-e koji rade cezih komunikaciju . certEnabledUser
  /// </summary>
  /// <returns></returns>
  private CytaviaExitStatus ChooseCertificate()
  {
    const string cmethodName = $"{nameof(SyreLiaContext)}.{nameof(ChooseCertificate)}";
    try
    {

      using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
      {
        // OpenExistingOnly throws if the store doesn't exist; the catch below turns that into
        // CertificateNotSelected.
        store.Open(OpenFlags.OpenExistingOnly);
        // validOnly is true, so only certificates that pass validation and whose subject name
        // contains "cezih" are offered.
        X509Certificate2Collection certificates = store.Certificates.Find(X509FindType.FindBySubjectName, "cezih", true);
        if (certificates.Count < 1)
        {
          Logger.LogError($"{cmethodName} Nema cezih certifikata u Windows Store.");
          return CytaviaExitStatus.CezihCertificateNotFound;
        }
        X509Certificate2Collection selectedCerts = X509Certificate2UI.SelectFromCollection(certificates,
          "Izaberite certifikat",
          "Molim, izaberite certifikat s popisa:",
          X509SelectionFlag.SingleSelection);

        // A cancelled dialog returns an empty collection and ends in CertificateNotSelected.
        if (selectedCerts.Count > 0)
        {
          UserCertificate = selectedCerts[0];
          // UserId is taken from the chosen certificate's subject. A subject it can't be read from
          // fails, even though UserCertificate is already set.
          Result<string> userResult = CezihCertificate.GetUserIdFromCertSubject(UserCertificate.Subject);
          if(userResult.Failure)
          {
            Logger.LogError($"{cmethodName} subject='{UserCertificate.Subject}' {userResult.Error}");
            return CytaviaExitStatus.CezihCertificateNotFound;
          }

          UserId = userResult.Value;
          Logger.LogInfo($"{cmethodName} Izabran cert za userId={UserId}, FriendlyName='{UserCertificate.FriendlyName}', SerialNumber={UserCertificate.SerialNumber} NotBefore={UserCertificate.NotBefore}, NotAfter={UserCertificate.NotAfter}");
          
          return CytaviaExitStatus.Ok;
        }
      }
    }
    catch (Exception ex)
    {
      // The error is also shown to the user, since this runs while the program is still starting.
      Logger.LogException(cmethodName, ex);
      MessageBox.Show("Problem: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    Logger.LogError($"{cmethodName} Nije izabran certifikat iz Windows Store.");
    return CytaviaExitStatus.CertificateNotSelected;
  }



  static CytaviaExitStatus DisplayHelp<T>(ParserResult<T> result, IEnumerable<Error> errs)
  {
    bool isHelpOrVersion = errs.IsHelp() || errs.IsVersion();

    string helpTitle = "SyreLia";

    Pelneto.WinForms.MsgBox.Show(HelpText.AutoBuild(result, 80), helpTitle, Pelneto.WinForms.MsgBox.Buttons.OK, Pelneto.WinForms.MsgBox.IconEnum.Info, 0);

    // Help is shown in both cases. Only a real parse error returns BadCommandlineArguments, so
    // help and version requests get their own exit status.
    return isHelpOrVersion ? CytaviaExitStatus.ShowHelpOrVersionInfoOnly : CytaviaExitStatus.BadCommandlineArguments;
  }


  #endregion

  #region dispose
  private bool _disposed = false;
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing)
  {
    // A second call does nothing. MessageHub is set to null, so it can't be used after dispose.
    if (_disposed)
    {
      return;
    }

    Logger?.LogDebug2($"{nameof(SyreLiaContext)}.Dispose started.");

    // dispose CytaviaScheduler do SyreLiaContext-a
    CytaviaScheduler?.GuardedDispose();
    MessageHub?.GuardedDispose();
    MessageHub = null;

    MainCancellationTokenSource.GuardedDispose();

    _disposed = true;
    Logger?.LogDebug2($"{nameof(SyreLiaContext)} disposed");
  }
  #endregion
}
