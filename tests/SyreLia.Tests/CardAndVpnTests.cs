using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Pelneto.Log;
using Pelneto.WinForms;
using Xunit;

namespace SyreLia.Tests
{
  // The VPN problem dialog of SyreLia.exe, and the card data window its tray menu opens.
  [Collection(nameof(TestDisplay))]
  public class CardAndVpnTests
  {
    [Fact]
    public void TheVpnDialogComesFirstRetryAsksAgainAndIgnoreStartsTheServices()
    {
      using (var run = VpnRun())
      {
        // Abort, Retry, Ignore (pressed by their access keys): Retry checks again and asks again.
        Answer(run, "alt+r", "AnyConnect: Retry");
        run.WaitLog("AnyConnect: Retry(.|\n)*Nije instaliran: AnyConnect");
        Answer(run, "alt+i", "AnyConnect: Ignore");
        // No service starts before the answer.
        run.WaitLog("VallaNia: Unknown -> Started");
        Assert.Matches("AnyConnect: Ignore(.|\n)*VallaNia: Unknown -> Started", run.WaitLog("(.|\n)*"));
        Assert.Equal(-7 & 0xFF, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void AbortInTheVpnDialogEndsSyreLiaBeforeAnyServiceStarts()
    {
      using (var run = VpnRun())
      {
        // The dialog is left open a while: nothing starts before its answer.
        Thread.Sleep(3000);
        Answer(run, "alt+a", "AnyConnect: Abort");
        run.WaitLog("SyreLia kraj");
        Assert.DoesNotContain("VallaNia: Unknown ->", run.WaitLog("(.|\n)*"));
      }
    }

    /// <summary>SyreLia with check_vpn = AnyConnect, which is never installed under Mono: the dialog asks.</summary>
    private static SyreLiaRun VpnRun()
    {
      var run = new SyreLiaRun("VallaNia");
      try
      {
        File.WriteAllText(run.LocalConfig, File.ReadAllText(run.LocalConfig).Replace("check_vpn = no", "check_vpn = AnyConnect"));
        run.Start();
        run.WaitLog("Nije instaliran: AnyConnect");
        return run;
      }
      catch
      {
        // Not handed to a using: its program locks would stay taken and the next run would wait on them.
        run.Dispose();
        throw;
      }
    }

    /// <summary>Presses the keys in the VPN dialog until SyreLia logs the answer.</summary>
    private static void Answer(SyreLiaRun run, string keys, string answer)
    {
      var count = System.Text.RegularExpressions.Regex.Matches(run.WaitLog("(.|\n)*"), answer).Count;
      var until = DateTime.UtcNow.AddSeconds(30);
      while (System.Text.RegularExpressions.Regex.Matches(run.WaitLog("(.|\n)*"), answer).Count == count && DateTime.UtcNow < until)
      {
        run.XDoTool("search --name AnyConnect windowfocus key " + keys);
        Thread.Sleep(500);
      }
      run.WaitLog(answer);
    }

    [Fact]
    public void TheCardWindowWithNoCardShowsNoReaderAndNoActions()
    {
      var display = TestDisplay.X;
      string[] state = null;
      Exception error = null;
      var ui = new Thread(() =>
      {
        try
        {
          // No card library: the window asks to retry reading the readers; Cancel (Escape) leaves it empty.
          using (var form = new CezihCardDataForm(new NullLogger(), CancellationToken.None))
          {
            state = new[] { "buttonLoad", "buttonShowCertificate", "buttonSaveCert", "buttonFixCertificate" }
              .Select(n => n + "=" + form.Controls.Find(n, true)[0].Enabled).ToArray();
            state = state.Concat(new[] { "readers=" + ((ComboBox)form.Controls.Find("comboBoxReaders", true)[0]).Items.Count }).ToArray();
          }
        }
        catch (Exception e)
        {
          error = e;
        }
      });
      ui.SetApartmentState(ApartmentState.STA);
      ui.Start();
      var until = DateTime.UtcNow.AddSeconds(30);
      while (ui.IsAlive && DateTime.UtcNow < until)
      {
        // No window manager gives the dialog the keyboard: focus it, then Escape.
        display.XDoTool("search --onlyvisible --name \"Problem s\" windowfocus key Escape");
        ui.Join(500);
      }
      Assert.False(ui.IsAlive, "card window still waits");
      Assert.Null(error);
      Assert.Equal(new[] { "buttonLoad=False", "buttonShowCertificate=False", "buttonSaveCert=False", "buttonFixCertificate=False", "readers=0" }, state);
    }
  }
}
