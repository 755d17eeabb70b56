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
  // Y6: the VPN problem dialog of SyreLia.exe, and the card data window its tray menu opens.
  [Collection(nameof(TestDisplay))]
  public class CardAndVpnTests
  {
    [Fact]
    public void Y6_TheVpnDialogShowsWhenTheVpnIsNotThereAndIgnoreIsTaken()
    {
      using (var run = new SyreLiaRun("VallaNia"))
      {
        File.WriteAllText(run.LocalConfig, File.ReadAllText(run.LocalConfig).Replace("check_vpn = no", "check_vpn = AnyConnect"));
        run.Start();
        run.WaitLog("Nije instaliran: AnyConnect");
        // Abort, Retry, Ignore: the third button.
        var until = DateTime.UtcNow.AddSeconds(30);
        while (!SyreLiaRun.ReadShared(Directory.GetFiles(Path.Combine(run.Root, "logs"), "*SyreLia.log")[0]).Contains("AnyConnect: Ignore") && DateTime.UtcNow < until)
        {
          run.XDoTool("search --name AnyConnect windowfocus key Tab Tab Return");
          Thread.Sleep(500);
        }
        run.WaitLog("SyreLiaService AnyConnect: Ignore");
        run.WaitLog("VallaNia: Unknown -> Started");
        Assert.Equal(-7 & 0xFF, run.BlockAndWaitExit());
      }
    }

    [Fact]
    public void Y6_TheCardWindowWithNoCardShowsNoReaderAndNoActions()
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
