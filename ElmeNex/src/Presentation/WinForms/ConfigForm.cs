using ElmeNex.Startup;
using Pelneto.Core;
using Pelneto.Random;
using Pelneto.Security.Dl3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ElmeNex.Presentation.WinForms
{
    /// <summary>
    /// Edit window for one .dl3 file: one text field per dl3 key. A given file is loaded and saved
    /// back in place; without a file the fields get the ConfigConvention defaults and the save
    /// makes a new file in the DataFolder, named by Dl3Utils.GetDefaultFilename.
    /// </summary>
    public class ConfigForm : Form
    {
        private readonly IElmeNexContext _elmeNexContext;
        private readonly Dictionary<string, TextBox> _fields = new Dictionary<string, TextBox>();
        private readonly Label _lblFile;
        private string _path;

        public ConfigForm(IElmeNexContext elmeNexContext, string path)
        {
            _elmeNexContext = elmeNexContext;

            Text = "ElmeNex";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterScreen;

            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
            foreach (var key in Dl3Secrets.Keys())
            {
                // DLVER is written into the file header by Dl3FileHandler, so it is only shown.
                var textBox = new TextBox { Name = key, Width = 320, ReadOnly = key == Dl3SecretConvention.DlVersion };
                table.Controls.Add(new Label { Text = key, AutoSize = true, Anchor = AnchorStyles.Left, UseCompatibleTextRendering = true });
                table.Controls.Add(textBox);
                _fields[key] = textBox;
            }

            _lblFile = new Label { Name = "lblFile", AutoSize = true, UseCompatibleTextRendering = true };
            var btnSpremi = new Button { Name = "btnSpremi", Text = "Spremi" };
            btnSpremi.Click += (sender, e) => Spremi();

            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
            panel.Controls.Add(table);
            panel.Controls.Add(_lblFile);
            panel.Controls.Add(btnSpremi);
            Controls.Add(panel);

            if (string.IsNullOrWhiteSpace(path))
                SetDefaults(string.Empty);
            else
                Otvori(path);
        }

        /// <summary>
        /// Loads the user's dl3 file found by Dl3Utils in the DataFolder (and the folders it
        /// searches); when there is none, the fields keep the defaults with USERID set to userId.
        /// </summary>
        public void Ucitaj(string userId)
        {
            var result = Dl3Utils.FindAndReadForUserId(userId, _elmeNexContext.StartupPath, _elmeNexContext.Logger, string.Empty, _elmeNexContext.DataFolder);
            if (result.Success)
            {
                Prikazi(result.Value.AsDictionary(), result.Value.SecretsFileName);
                return;
            }

            SetDefaults(userId);
        }

        private void Otvori(string path)
        {
            var result = new Dl3SecretsReader(_elmeNexContext.Logger).Read(path);
            if (result.Failure)
                throw new ProgramException(result.Error);

            Prikazi(result.Value.AsDictionary(), path);
        }

        private void SetDefaults(string userId)
        {
            var defaults = new Dictionary<string, string>
            {
                [Dl3SecretConvention.RmqServer] = ConfigConvention.DefaultServer,
                [Dl3SecretConvention.RmqPort] = ConfigConvention.DefaultPort,
                [Dl3SecretConvention.FenmeNexVHost] = ConfigConvention.DefaultFenmeNexVHost,
                [Dl3SecretConvention.HzzoWsVHost] = ConfigConvention.DefaultCytaviaHzzoWsVHostPrefix + Environment.MachineName,
                [Dl3SecretConvention.SignerVHost] = ConfigConvention.DefaultSolteVexVHost,
                [Dl3SecretConvention.CezihWsVHost] = ConfigConvention.DefaultFenmeNexWsVHost,
                [Dl3SecretConvention.CezdlihVHost] = ConfigConvention.DefaultBrasaVelVHost,
                [Dl3SecretConvention.JaldenoVHost] = ConfigConvention.DefaultCytaviaJaldenoVHost,
                [Dl3SecretConvention.Password] = new RandomString().GenerateAlphaNumericsPassword(ConfigConvention.DefaultNewPasswordLength),
                [Dl3SecretConvention.Pin] = ConfigConvention.DefaultPin,
                [Dl3SecretConvention.UserId] = userId,
            };
            Prikazi(defaults, string.Empty);
        }

        private void Prikazi(Dictionary<string, string> content, string path)
        {
            foreach (var field in _fields)
                field.Value.Text = content.TryGetValue(field.Key, out var value) ? value : string.Empty;

            _path = path;
            _lblFile.Text = path;
        }

        /// <summary>
        /// Writes every field but DLVER; a form opened without a file saves to a new file in the
        /// DataFolder.
        /// </summary>
        private void Spremi()
        {
            var content = new Dictionary<string, string>();
            foreach (var field in _fields)
            {
                if (field.Key != Dl3SecretConvention.DlVersion)
                    content[field.Key] = field.Value.Text;
            }

            var path = _path;
            if (string.IsNullOrWhiteSpace(path))
                path = Path.Combine(_elmeNexContext.DataFolder, Dl3Utils.GetDefaultFilename(content[Dl3SecretConvention.RmqServer], content[Dl3SecretConvention.User], content[Dl3SecretConvention.UserId]));

            var result = Dl3SecretsWriter.WriteTo(path, content);
            if (result.Failure)
            {
                _elmeNexContext.Logger.LogError(result.Error);
                MessageBox.Show(result.Error, "ElmeNex", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            _elmeNexContext.Logger.LogInfo($"ConfigForm spremljena {path}");
            _path = path;
            _lblFile.Text = path;
        }
    }
}
