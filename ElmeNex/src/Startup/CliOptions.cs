/*
 * Option classes for the CommandLineParser library. Each of the four verbs is a class marked with
 * Verb, and all of them inherit the log options of CommonOptions. refresh_dl3 and set_dl3 also
 * share the .dl3 folder, backup folder and single-file options, and set_dl3 adds broker connection
 * and card values. change takes a file or a user id, and export_dl3 takes source and output
 * folders. ElmeNexContext copies the parsed class into its own state.
 */
using CommandLine;

namespace ElmeNex.Startup
{
  public abstract class CommonOptions
  {
    /// <summary>
    /// ElmeNexContext replaces values below 1 with 3 before it creates the logger.
    /// </summary>
    [Option('n', "loglevel", Default = 3, HelpText = "zapisati: 1:errors, 3:info, 4:debug")]
    public int LogLevel { get; set; }

    /// <summary>
    /// Has no Default, so it stays null when omitted.
    /// </summary>
    [Option('l', "logdir", HelpText = "folder za logove")]
    public string LogFolder { get; set; }
  }

  public abstract class RefreshDl3Options : CommonOptions
  {

    /// <summary>
    /// An empty value makes ElmeNexContext fall back to its data folder.
    /// </summary>
    [Option('D', "dl3-path", Default = "", HelpText = "folder za dl3 datoteke")]
    public string Dl3Path { get; set; }

    [Option('B', "backup-path", Default = "", HelpText = "folder za backup")]
    public string BackupDl3Path { get; set; }

    /// <summary>
    /// When this is given, the folder option is no longer required and the backup folder defaults
    /// to a path under the data folder.
    /// </summary>
    [Option('f', "dl3-file", HelpText = "refresh samo ove datoteke")]
    public string Dl3File { get; set; }
  }

  [Verb("refresh_dl3", HelpText = "Napravi nove dl3 datoteke.")]
  public class RefreshDl3SubOptions : RefreshDl3Options
  {
  }
  [Verb("set_dl3", HelpText = "Upis vrijednosti u dl3 datoteke.")]
  public class SetDl3SubOptions : RefreshDl3Options
  {
    /// <summary>
    /// None of the set_dl3 options has a Default, so any that are left out stay null and are left
    /// out of the values map that ElmeNexContext builds.
    /// </summary>
    [Option('A', "rabbit_address",  HelpText = "rabbitmq server adresa")]
    public string RmqServer { get; set; }

    [Option('P', "rabbit_port",  HelpText = "rabbitmq server port")]
    public string Port { get; set; }

    /// <summary>
    /// Kept as text here; ElmeNexContext converts it through ConvertCharToBool before storing it.
    /// </summary>
    [Option('T', "rabbit_amqps",  HelpText = "rabbitmq pristup putem amqps protokola: true ili false")]
    public string UseAmqps { get; set; }

    /// <summary>
    /// Short names are matched case sensitively, so -F here and -f for the single file are separate
    /// options.
    /// </summary>
    [Option('F', "rabbit_cert",  HelpText = "rabbitmq certificate file")]
    public string CertPath { get; set; }

    [Option('G', "rabbit_cert_password",  HelpText = "rabbitmq certificate password")]
    public string CertPassPhrase { get; set; }

    [Option('C', "cezih_vhost", HelpText = "rabbitmq vhost za CalraVex")]
    public string CezihVHost { get; set; }

    [Option('H', "hzzows_vhost", HelpText = "rabbitmq vhost za CytaviaHzzoWsClient")]
    public string HzzoWsVHost { get; set; }

    [Option('S', "signer_vhost", HelpText = "rabbitmq vhost za SolteVex")]
    public string SignerVHost { get; set; }

    [Option('W', "cezihws_vhost", HelpText = "rabbitmq vhost za TaldaRio")]
    public string CezihWsVHost { get; set; }

    [Option('L', "cezdlih_vhost", HelpText = "rabbitmq vhost za SolriVik")]
    public string CezdlihVHost { get; set; }

    [Option('U', "rabbit_user",  HelpText = "user za rabbitmq")]
    public string User { get; set; }

    [Option('V', "rabbit_password",  HelpText = "password za rabbitmq")]
    public string Password { get; set; }

    [Option('N', "card_pin",  HelpText = "pin za smartcard")]
    public string Pin { get; set; }

    [Option('I', "card_id",  HelpText = "smartcard id")]
    public string CardId { get; set; }

    [Option('O', "card_owner",  HelpText = "smartcard owner")]
    public string CardOwner { get; set; }

    [Option('M', "user_id",  HelpText = "user mbo/oib")]
    public string UserId { get; set; }
  }

  /// <summary>
  /// This is also the action chosen when no verb is given at all.
  /// </summary>
  [Verb("change", HelpText = "Promijeni dl3 datoteku.")]
  public class ChangeDl3SubOptions : CommonOptions
  {
    [Option('f', "dl3-file", HelpText = "datoteka koja se mijenja")]
    public string Dl3File { get; set; }

    [Option('M', "user_id",  HelpText = "user mbo/oib")]
    public string UserId { get; set; }
  }

  [Verb("export_dl3", HelpText = "Export dl3 datoteka u smartcards.csv.")]
  public class ExportDl3SubOptions : CommonOptions
  {
    [Option('D', "dl3-path", Default = "", HelpText = "folder s dl3 datotekama")]
    public string Dl3Path { get; set; }

    /// <summary>
    /// When left empty, the CSV run folder is created under the .dl3 folder.
    /// </summary>
    [Option('O', "output-path", Default = "", HelpText = "folder za exportiirane podatke")]
    public string OutputPath { get; set; }
  }

}
