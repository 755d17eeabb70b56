/*
 * Small WinForms dialogs for a card: one shows a certificate's text read-only, and the others ask
 * for a single masked secret. SecretEntryForm builds the shared layout through a protected
 * constructor. PinEntryForm and PasswordEntryForm only pass their title and expose the typed text
 * under their own name, which is read after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Pelneto.WinForms
{
    /// <summary>
    /// The certificate window of the card data window: its name, version and the certificate text.
    /// </summary>
    public class CertShowForm : Form
    {
        public CertShowForm(string friendlyName, string version, string certificateText)
        {
            Text = $"Certifikat {friendlyName} (v{version})";
            ClientSize = new Size(560, 380);
            StartPosition = FormStartPosition.CenterScreen;
            // The OK button carries DialogResult.OK, so clicking it closes a window opened with
            // ShowDialog.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The filling text box is added before the bottom-docked button because WinForms docks
            // in reverse z-order: the button takes its strip first and the text box fills the rest
            // instead of covering it.
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = certificateText });
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }

    /// <summary>
    /// Asks for one secret for a card in a reader (the PIN or the export password): a masked field,
    /// OK and Cancel.
    /// </summary>
    public class SecretEntryForm : Form
    {
        private readonly TextBox _secret = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 52), Width = 296 };

        protected SecretEntryForm(string title, string cardId, string reader)
        {
            Text = title;
            ClientSize = new Size(320, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 84) };
            var cancel = new Button { Text = "Odustani", DialogResult = DialogResult.Cancel, Location = new Point(233, 84) };
            Controls.Add(new Label { Text = $"Kartica {cardId}\n{reader}", Location = new Point(12, 9), Size = new Size(296, 40) });
            Controls.AddRange(new Control[] { _secret, ok, cancel });
            // Enter triggers OK and Esc triggers Cancel, the two results a caller checks after
            // ShowDialog.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The text as typed, read by the subclasses' properties once the dialog has closed.
        /// </summary>
        protected string Secret => _secret.Text;
    }

    public class PinEntryForm : SecretEntryForm
    {
        public PinEntryForm(string cardId, string reader) : base("PIN kartice", cardId, reader) { }
        public string Pin => Secret;
    }

    public class PasswordEntryForm : SecretEntryForm
    {
        public PasswordEntryForm(string cardId, string reader) : base("Lozinka za certifikat", cardId, reader) { }
        public string Password => Secret;
    }
}
