/*
 * End-to-end tests of the ElmeNex commands on dl3 secret files: set_dl3, refresh_dl3, export_dl3,
 * the change window and bad options. Each test works in its own ElmeNexRun, which writes dl3 files
 * from Secrets, runs a command and returns its exit code, and reads a file back into key-value
 * pairs. Backup finds the copy that a changing command leaves under history/data. Parallel test
 * execution is turned off for the whole assembly, so these runs and the WinForms window run one at
 * a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElmeNex.Presentation.WinForms;
using ElmeNex.Startup;
using Pelneto.FileSystem;
using Xunit;
using static Pelneto.Security.Dl3.Dl3SecretConvention;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElmeNex.Tests
{
  public class ElmeNexTests : IClassFixture<TestDisplay>
  {
    /// <summary>
    /// Keys are the Dl3SecretConvention names. The password is derived as p- plus the user and the
    /// PIN is fixed, and the later checks compare against both.
    /// </summary>
    private static Dictionary<string, string> Secrets(string user, string userId, string cardId, string owner) => new Dictionary<string, string>
    {
      [RmqServer] = "localhost", [RmqPort] = "5672", [FenmeNexVHost] = "fenmenex_control", [User] = user, [Password] = "p-" + user,
      [Pin] = "1111", [CardId] = cardId, [CardOwner] = owner, [UserId] = userId,
    };

    /// <summary>
    /// Assert.Single checks that exactly one backup of that name exists anywhere under history/data
    /// and returns its path.
    /// </summary>
    private static string Backup(ElmeNexRun run, string name) =>
      Assert.Single(Directory.GetFiles(Path.Combine(run.Data, "history", "data"), name, SearchOption.AllDirectories));

    [Fact]
    public void SetDl3WritesOnlyTheGivenValuesAfterABackup()
    {
      using (var run = new ElmeNexRun())
      {
        var file = run.Dl3("marko.dl3", Secrets("marko", "111", "C1", "Marko Horvat"));

        Assert.Equal(0, run.Run("set_dl3", "-A", "127.0.0.1", "-U", "ana", "-T", "true"));

        // Only server, user and the amqps flag change, with the flag stored as T. Password, PIN,
        // card and user id keep the values from Secrets.
        var after = ElmeNexRun.Read(file);
        Assert.Equal(("127.0.0.1", "ana", "T"), (after[RmqServer], after[User], after[RmqUseAmqps]));
        Assert.Equal(("p-marko", "1111", "C1", "111"), (after[Password], after[Pin], after[CardId], after[UserId]));
        Assert.Equal("localhost", ElmeNexRun.Read(Backup(run, "marko.dl3"))[RmqServer]);
      }
    }

    [Fact]
    public void RefreshDl3RewritesTheFileWithTheSameValuesAndKeepsTheOldOne()
    {
      using (var run = new ElmeNexRun())
      {
        var file = run.Dl3("marko.dl3", Secrets("marko", "111", "C1", "Marko Horvat"));
        var before = File.ReadAllBytes(file);

        Assert.Equal(0, run.Run("refresh_dl3"));

        // The file's bytes change while the values read back stay equal, and the backup keeps the
        // original bytes.
        Assert.NotEqual(before, File.ReadAllBytes(file));
        Assert.Equal(before, File.ReadAllBytes(Backup(run, "marko.dl3")));
        Assert.Equal(ElmeNexRun.Read(Backup(run, "marko.dl3")), ElmeNexRun.Read(file));
      }
    }

    [Fact]
    public void ExportDl3WritesASmartCardRowPerFile()
    {
      using (var run = new ElmeNexRun())
      {
        run.Dl3("ana.dl3", Secrets("ana", "111", "C1", "Ana Marija Horvat"));
        run.Dl3("ivo.dl3", Secrets("ivo", "222", "C2", "Ivo Ivic"));
        var output = Path.Combine(run.Root, "export");

        Assert.Equal(0, run.Run("export_dl3", "-O", output));

        // The CSV is searched for anywhere below the output folder. Rows are sorted before
        // comparing, so the test does not depend on the order of the source files.
        var lines = File.ReadAllLines(Assert.Single(Directory.GetFiles(output, "smartcards.csv", SearchOption.AllDirectories)));
        const string Fixed = "bec603d0-7877-4c8b-b5e7-f3bf3811dea7,2099-12-31 23:59:59+00:00,2000-01-01 00:00:00+00:00,2099-12-31 23:59:59+00:00,user_id,";
        Assert.Equal("owner,card_expiration_date,card_valid_from,card_valid_to,user_id,card_id,card_pin,card_name,card_surname,card_hzzo_number", lines[0]);
        // The owner is split at its last word: a three-word owner gives a two-word card_name and
        // the last word as card_surname.
        Assert.Equal(new[] { Fixed + "C1,1111,Ana Marija,Horvat,000000000", Fixed + "C2,1111,Ivo,Ivic,000000000" }, lines.Skip(1).OrderBy(l => l));
      }
    }

    /// <summary>
    /// change as Program opens it: -f gives the file to load and save back; -M with no file of that user gives
    /// the defaults with USERID, and the save names a new file in the data folder by server, user and user id.
    /// </summary>
    [Theory]
    [InlineData("-f")]
    [InlineData("-M")]
    public void ChangeWindowShowsTheFileAndSavesAnEditedField(string option)
    {
      using (var run = new ElmeNexRun())
      {
        var file = option == "-f" ? run.Dl3("marko.dl3", Secrets("marko", "111", "C1", "Marko Horvat")) : Path.Combine(run.Data, "127_0_0_1.ivo.222.dl3");
        var context = new ElmeNexContext();
        context.ParseCli(new[] { "change", option, option == "-f" ? file : "222" });

        using (var form = new ConfigForm(context, context.Dl3File.GetFullPathIfFileExists()))
        {
          if (option == "-M")
            form.Ucitaj(context.UserId);
          form.Show();
          // Finds the TextBox named after a secret key anywhere in the form's control tree, and
          // fails unless exactly one exists.
          TextBox Field(string key) => (TextBox)form.Controls.Find(key, true).Single();

          Assert.Equal(option == "-f" ? ("localhost", "marko", "111") : ("192.168.122.1", "", "222"), (Field(RmqServer).Text, Field(User).Text, Field(UserId).Text));
          if (option == "-M")
            (Field(RmqServer).Text, Field(User).Text) = ("127.0.0.1", "Ivo");
          Field(Pin).Text = "2222";
          ((Button)form.Controls.Find("btnSpremi", true).Single()).PerformClick();
        }

        // The file is read after the form is disposed, once the save button has written it.
        var saved = ElmeNexRun.Read(file);
        Assert.Equal(("2222", option == "-f" ? "marko" : "Ivo", option == "-f" ? "111" : "222"), (saved[Pin], saved[User], saved[UserId]));
      }
    }

    /// <summary>A wrong option shows the parser's help and ends with -1102; a missing one with the error box and -1101.</summary>
    [Theory]
    [InlineData(-1102, "set_dl3", "-n", "abc")]
    [InlineData(-1101, "change")]
    public void BadOptionEndsWithItsExitCode(int exitCode, params string[] args)
    {
      using (var run = new ElmeNexRun())
      {
        // The expected code is masked to its low byte, 178 for -1102 and 179 for -1101, to match
        // the eight-bit exit status the run returns.
        Assert.Equal(exitCode & 0xFF, run.Run(args));
      }
    }
  }
}
