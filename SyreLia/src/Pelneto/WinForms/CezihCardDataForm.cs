/*
 * A Windows Forms dialog that lists the smart card readers, shows the data read from the card in
 * the selected reader, and offers four card actions: reading the personal data with a PIN, showing
 * the certificate, saving the certificate to a .pfx file with a password, and registering the
 * certificate through CezihCardFix. Two fields carry state between the handlers. _smartCardType is
 * rewritten by each probe in GetSmartCard and decides which card class GetSmartCardEx builds.
 * _cardId is set by SetData and cleared by HideData, and it gates both the action buttons and the
 * PIN and password prompts. The constructor probes the card, builds the controls, then enumerates
 * the readers and reads the first one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Pelneto.AkdSHCard;
using Pelneto.CezihSupport;
using Pelneto.Log;
using Pelneto.Exceptions;
using Pelneto.OldCezihCard;
using Pelneto.Util;

namespace Pelneto.WinForms
{
    /// <summary>
    /// The controls are created and their Click and SelectedIndexChanged handlers are wired in
    /// InitializeComponent. Every handler runs on the UI thread and opens a fresh card object
    /// inside a using block, so no card handle outlives a single action.
    /// </summary>
    public class CezihCardDataForm : Form
    {
        /// <summary>
        /// Certificate file extension.
        /// </summary>
        private const string CertFileExtension = ".pfx";

        /// <summary>
        /// Form title
        /// </summary>
        private const string SmartcardProblemTitle = "Smartcard problem";

        /// <summary>
        /// Logger object
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Cancellation token
        /// </summary>
        private readonly CancellationToken _ct;

        /// <summary>
        /// Smartcard type.
        /// </summary>
        private SmartCardType _smartCardType;

        /// <summary>
        /// Card id.
        /// </summary>
        private string _cardId;

        /// <summary>
        /// New instance.
        /// </summary>
        /// <param name="logger">Logger object</param>
        /// <param name="token">Cancelation token</param>
        public CezihCardDataForm(ILogger logger, CancellationToken token)
        {
            // The initial type is AkdSH, so the first probe is built with that type, and
            // GetSmartCardEx creates the AkdSH card class unless a probe reports another type.
            _smartCardType = SmartCardType.AkdSH;
            _ct = token;
            _logger = logger;

            // Probe the card first: this can switch _smartCardType, which decides which card class
            // GetSmartCardEx builds for the whole form. The returned provider is not kept. The
            // refresh must come after InitializeComponent because it fills the controls.
            GetSmartCard();
            // InitializeComponent creates every control that HideData, SetData and comboBoxReaders
            // touch, so any call that fills the form has to come after it.
            InitializeComponent();
            RefreshCardsData();
        }

        #region Private methods

        /// <summary>
        /// Enables or disables the action buttons.
        /// </summary>
        private void SetButtonsEnabled(bool? enabled = null)
        {
            // By default the buttons are enabled only when a reader is selected and a card id has
            // been read. A non-null argument overrides that check, and HideData uses this to force
            // them off.
            var e = comboBoxReaders.SelectedIndex >= 0 && !string.IsNullOrWhiteSpace(_cardId);
            // For example, with reader 0 selected and _cardId "123" the buttons are enabled; with
            // no selection (index -1) or a blank id they are disabled, unless a value is passed
            // in.
            if (enabled != null)
            {
                e = enabled.Value;
            }

            // Only the four card actions follow this state. Close and Refresh stay usable, so the
            // user can always re-enumerate readers or leave.
            buttonLoad.Enabled = e;
            buttonSaveCert.Enabled = e;
            buttonShowCertificate.Enabled = e;
            buttonFixCertificate.Enabled = e;
        }

        /// <summary>
        /// The title puts the current _smartCardType and _cardId in brackets. After HideData the id
        /// part is empty, while the type still shows the last probed value.
        /// </summary>
        private void SetTitle()
        {
            Text =
                $"SyreLia.x86.net48 25.02.02 [{_smartCardType} {_cardId}]";
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reading with readPrivate set to true asks for the PIN and fills the personal fields.
        /// Without a selected reader nothing happens.
        /// </summary>
        private void ButtonLoadClick(object sender, EventArgs e)
        {
            if (comboBoxReaders.SelectedIndex >= 0)
            {
                RefreshCardData(comboBoxReaders.SelectedIndex, true);
            }
        }

        /// <summary>
        /// RefreshCardData first calls this with empty strings for gender, birth place, birth date,
        /// birth country and JMBG, then calls it again with the real values once the PIN is
        /// verified. The DLL version box is not set here.
        /// </summary>
        private void SetData(string cardId, string expirationDate, string userName, string surName, string gender, string birthPlace,
                            string birthDay, string birthCountry, string jmbg, string cardletVersion, string hzzoNo)
        {
            textBoxCardletVersion.Text = cardletVersion;
            // _cardId is set before SetTitle and SetButtonsEnabled, because both read it. It is
            // also the value AskUserPin and AskUserPassword need before they show a prompt.
            _cardId = textBoxCardId.Text = cardId;
            textBoxExpirationDate.Text = expirationDate;
            textBoxName.Text = userName;
            textBoxSurname.Text = surName;
            textBoxGender.Text = gender;
            textBoxBirthPlace.Text = birthPlace;
            textBoxBirthDay.Text = birthDay;
            // SetTitle reads only _cardId and _smartCardType, so its position among the text box
            // writes matters only in that it comes after _cardId is assigned.
            SetTitle();
            textBoxBirthCountry.Text = birthCountry;
            textBoxJMBG.Text = jmbg;
            textBoxHzzoNo.Text = hzzoNo;
            // Runs last so the check sees the new _cardId. A blank card id leaves the actions
            // disabled.
            SetButtonsEnabled();
        }

        /// <summary>
        /// Called at the start of every refresh, when enumeration is cancelled, and when no reader
        /// is found. It leaves the reader list and _smartCardType unchanged.
        /// </summary>
        private void HideData()
        {
            // Clearing _cardId makes the PIN and password prompts return empty, so the certificate
            // actions do nothing until a card is read again.
            _cardId = textBoxCardId.Text = string.Empty;
            // The DLL version box is cleared here even though SetData never writes it; only
            // RefreshCardData fills it.
            textBoxDllVersion.Text = string.Empty;
            textBoxCardletVersion.Text = string.Empty;
            textBoxExpirationDate.Text = string.Empty;
            textBoxName.Text = string.Empty;
            textBoxSurname.Text = string.Empty;
            textBoxGender.Text = string.Empty;
            textBoxBirthPlace.Text = string.Empty;
            textBoxBirthDay.Text = string.Empty;
            SetTitle();
            textBoxBirthCountry.Text = string.Empty;
            textBoxJMBG.Text = string.Empty;
            textBoxHzzoNo.Text = string.Empty;
            // Passing false overrides the reader check, so the actions stay off even while a
            // reader is still selected in the combo box.
            SetButtonsEnabled(false);
        }

        /// <summary>
        /// Reads the card again without a PIN to get its id and certificate serial number, then
        /// asks CezihCardFix to register the certificate and reports the outcome in a message box.
        /// </summary>
        private void ButtonFixCertificateClick(object sender, EventArgs e)
        {
            var readerName = GetCurrentReaderName();
            if (string.IsNullOrWhiteSpace(readerName))
            {
                return;
            }

            // The card id is taken from the text box, so the fix needs a card that was already
            // loaded into the form.
            if (string.IsNullOrWhiteSpace(textBoxCardId.Text))
            {
                return;
            }

            // Load card data, since we need it.
            var cardId = string.Empty;
            var serialNumber = string.Empty;
            // GetSmartCard probes the card in this reader and may change _smartCardType before
            // CezihCardFix is constructed below with that value.
            using (var card = GetSmartCard(readerName))
            {
                try
                {
                    card.ReadCard();
                    cardId = card.CardId;
                    // The card is read without a PIN. Only SmartCardException is turned into the
                    // message below; other exceptions leave this handler.
                    serialNumber = card.GetX509Certificate(true).GetSerialNumberString();
                }
                catch (SmartCardException)
                {
                    // Clearing the id matters when CardId was read but the certificate call threw.
                    // The blank check below then reports the failure instead of registering a
                    // certificate without a serial number.
                    cardId = string.Empty;
                }
            }

            // A blank cardId here means the read failed. No registry change is attempted in that
            // case.
            if (string.IsNullOrWhiteSpace(cardId))
            {
                MessageBox.Show(@"Ne mogu pročitati cardId s kartice", "SyreLia.x86.net48", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The serial number of the card's certificate and the probed card type are passed on,
            // so the registry entry matches the card that was just read.
            var fix = new CezihCardFix(_logger, serialNumber, _smartCardType);

            // FixCertificateRegistry returns a bool. False shows an error with the card id, and
            // true shows an information message.
            var ok = fix.FixCertificateRegistry(cardId);

            if (!ok)
            {
                MessageBox.Show(@"Ne mogu registrirati certifikat s kartice cardId=" + cardId, "SyreLia.x86.net48", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show(@"Registriran certifikat s kartice cardId=" + cardId, "SyreLia.x86.net48", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Asks for the PIN, verifies it, fills every field including the personal ones, then opens
        /// a certificate window for the card.
        /// </summary>
        private void ButtonShowCertificateClick(object sender, EventArgs e)
        {
            var readerName = GetCurrentReaderName();
            if (string.IsNullOrWhiteSpace(readerName))
            {
                return;
            }

            // AskUserPin returns empty when no card id is loaded or the dialog is cancelled.
            // Either way nothing is read.
            var pin = AskUserPin(_cardId, readerName);
            if (string.IsNullOrWhiteSpace(pin))
            {
                return;
            }

            try
            {
                // GetSmartCardEx uses the type from the last probe; this handler does not probe
                // again.
                using (var card = GetSmartCardEx(readerName))
                {
                    try
                    {
                        // A failed PIN check and a SmartCardException both end here with a
                        // message, before any personal data is shown.
                        if (!card.VerifyPin(pin))
                        {
                            MessageBox.Show(@"PIN nije OK", @"Smartcard certifikat");
                            return;
                        }
                    }
                    catch (SmartCardException)
                    {
                        MessageBox.Show(@"Ne mogu pristupiti kartici !", @"Smartcard certifikat");
                        return;
                    }
                    
                    // Show card data
                    SetData(card.CardId, card.CardExpirationDate, card.UserName, card.UserSurName,
                        card.GetUserGender(), card.GetUserBirthPlace(), card.GetUserBirthDate(),
                        card.GetUserBirthCountry(), card.GetUserJMBG(), card.CardletVersion, card.UserId);

                    // Show certificate data
                    ICezihCertificate cezihCertificate = new CezihCertificate(_logger);
                    // The PIN is passed again as a SecureString to get the certificate. The outer
                    // catch reports any failure, including one from the certificate dialog.
                    var x509Cert = cezihCertificate.GetX509Certificate2(card, Pelneto.Util.SecurityHelper.MakeSecureString(pin));
                    // The window gets the certificate's friendly name, its version formatted with
                    // the invariant culture, and the full text from ToString. It is disposed once
                    // the modal dialog closes.
                    using (var certData = new CertShowForm(x509Cert.FriendlyName, x509Cert.Version.ToString(CultureInfo.InvariantCulture),x509Cert.ToString()))
                    {
                        certData.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is appended so the user sees the cause; the card object
                // has already been disposed by the using block.
                MessageBox.Show(@"Ne mogu pročitati certifikat s kartice " + ex.Message, "SyreLia.x86.net48", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the PIN only when the dialog ends with OK. It returns an empty string when no
        /// card id is loaded, or the dialog is cancelled or closed.
        /// </summary>
        private string AskUserPin(string cardId, string reader = "")
        {
            if (string.IsNullOrWhiteSpace(cardId))
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(reader))
            {
                // Callers that pass no reader get the one currently selected; if none is selected
                // the dialog is shown with an empty reader name.
                reader = GetCurrentReaderName();
            }

            using (var f = new PinEntryForm(cardId, reader))
            {
                var dr = f.ShowDialog();
                // Lets pending UI messages run after the modal dialog closes, before the card is
                // accessed.
                Application.DoEvents();
                // Any result other than OK, including closing the window, gives the empty string,
                // which every caller treats as "stop".
                if (dr == DialogResult.OK)
                {
                    return f.Pin;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Mirrors AskUserPin with the password dialog. Only the save action uses it, to protect
        /// the exported file.
        /// </summary>
        private string AskUserPassword(string cardId, string reader = "")
        {
            if (string.IsNullOrWhiteSpace(cardId))
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(reader))
            {
                reader = GetCurrentReaderName();
            }

            using (var f = new PasswordEntryForm(cardId, reader))
            {
                var dr = f.ShowDialog();
                Application.DoEvents();
                if (dr == DialogResult.OK)
                {
                    return f.Password;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Collects the PIN and a file password, opens the card in the selected reader, and writes
        /// its certificate to a .pfx file chosen in a save dialog.
        /// </summary>
        private void ButtonSaveCertClick(object sender, EventArgs e)
        {
            var readerName = GetCurrentReaderName();
            if (string.IsNullOrWhiteSpace(readerName))
            {
                return;
            }

            // Both the PIN and the file password are required. Blank input or a cancelled dialog
            // aborts before the card is opened.
            var pin = AskUserPin(_cardId, readerName);

            if (string.IsNullOrWhiteSpace(pin))
            {
                return;
            }

            var password = AskUserPassword(_cardId, readerName);

            if (string.IsNullOrWhiteSpace(password))
            {
                return;
            }

            try
            {
            // GetSmartCard probes here as well, so saving can also change _smartCardType for later
            // actions.
            using (var card = GetSmartCard(readerName))
            {
                // Initialize is given the PIN before ReadCard, so the read happens on an
                // initialized card.
                card.Initialize(pin);
                card.ReadCard();

                // Reset clears settings left from an earlier save, before the filter and default
                // name are set again.
                saveFileDialog1.Reset();
                saveFileDialog1.FileName = GetDefaultFilename(card);
                // The filter shows only files ending in .pfx under the label "Certifikati".
                saveFileDialog1.Filter = @"Certifikati|*" + CertFileExtension;
                saveFileDialog1.SupportMultiDottedExtensions = true;
                saveFileDialog1.ValidateNames = true;
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.DefaultExt = CertFileExtension;

                // If the dialog is cancelled nothing is written. The card is still disposed when
                // the using block ends.
                var dr = saveFileDialog1.ShowDialog();

                if (dr == DialogResult.OK)
                {
                    var fileName = saveFileDialog1.FileName;
                    // The comparison is case-sensitive. For example, "a.PFX" becomes "a.PFX.pfx".
                    if (Path.GetExtension(fileName) != CertFileExtension)
                    {
                        fileName += CertFileExtension;
                    }

                    // The password collected above is passed to SaveToFile, so the saved file is
                    // tied to the password entered in the prompt rather than to the card PIN.
                    card.SaveToFile(fileName, password);
                }
            }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Ne mogu snimiti certifikat s kartice " + ex.Message, "SyreLia.x86.net48", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the name from the provider's UserName, UserSurname and UserMbo. Only spaces in
        /// the two name parts are replaced; the MBO is used as it stands.
        /// </summary>
        private static string GetDefaultFilename(ISecurityProvider card)
        {
            // Spaces become hyphens, and the parts are joined with dots. For example, name "A B",
            // surname "C" and MBO "1" give "A-B.C.1.pfx".
            var fn = card.UserName.Replace(' ', '-');
            var fs = card.UserSurname.Replace(' ', '-');
            var mbo = card.UserMbo;
            return fn + @"." + fs + @"." + mbo + CertFileExtension;
        }

        /// <summary>
        /// Clears the form, fills the combo box with the reader names reported by the card library,
        /// and reads the first reader. Retry and Cancel are offered while enumeration fails.
        /// </summary>
        private void RefreshCardsData()
        {
            HideData();
            // The loop leaves through the break only after the try block finishes, so readers is
            // always assigned when the count check below runs.
            Dictionary<string, string> readers;

            // Keeps retrying until the readers enumerate without an exception or the user picks
            // Cancel. Only the dictionary keys, the reader names, go into the combo box.
            while (true)
            {
                try
                {
                    // Save reader data
                    using (var card = GetSmartCardEx())
                    {
                        readers = card.EnumerateCards();
                        // Clearing before the add stops repeated refreshes from duplicating names.
                        // It also resets the selection to -1.
                        comboBoxReaders.Items.Clear();
                        foreach (var r in readers.Keys)
                        {
                            comboBoxReaders.Items.Add(r);
                        }
                    }
                }
                catch (Exception)
                {
                    // Retry continues the loop and builds a new card object for each attempt;
                    // Cancel leaves it.
                    if (MessageBox.Show("Ne mogu pročitati podatke s kartica. Molim, provjerite čitač i karticu.", @"Problem s čitačem kartica", MessageBoxButtons.RetryCancel) ==
                        DialogResult.Cancel)
                    {
                        // The combo box may already be cleared by a failed attempt, so the form is
                        // cleared again to match.
                        HideData();
                        return;
                    }

                    continue;
                }

                break;
            }

            // With no readers the form stays cleared and no card is read. Otherwise the first
            // reader is selected and read.
            if (readers.Count < 1)
            {
                HideData();
                return;
            }

            // Index 0 is the first key that EnumerateCards returned in its dictionary.
            RefreshCardData(0);
        }

        /// <summary>
        /// Selects the reader at the given index and shows its public card data. When readPrivate
        /// is true it also asks for the PIN and adds the personal fields.
        /// </summary>
        private void RefreshCardData(int selectedIndex, bool readPrivate = false)
        {
            // Set combobox
            comboBoxReaders.SelectedIndex = selectedIndex;
            // Setting the index above raises SelectedIndexChanged only when the index changes. In
            // that case the handler calls this method with the same index before this line runs.
            var readerName = GetCurrentReaderName();

            // Save card data
            try
            {
                // The card class comes from the last probed type; this method never probes.
                using (var card = GetSmartCardEx(readerName))
                {
                    // This is the only place the DLL version box gets a value.
                    textBoxDllVersion.Text = card.TerminalVersion;

                    // Show card data
                    SetData(card.CardId, card.CardExpirationDate, card.UserName, card.UserSurName,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, card.CardletVersion, card.UserId);

                    // Read private info
                    if (readPrivate)
                    {
                        // If the PIN dialog is cancelled, the public data stays on screen and the
                        // personal fields stay blank.
                        var pin = AskUserPin(_cardId, readerName);
                        if (string.IsNullOrWhiteSpace(pin))
                        {
                            return;
                        }

                        // A PIN that fails VerifyPin shows a message and keeps the public data on
                        // screen.
                        if (!card.VerifyPin(pin))
                        {
                            MessageBox.Show(@"PIN nije OK", readerName + @" Smartcard problem");
                            return;
                        }

                        // Show card data
                        SetData(card.CardId, card.CardExpirationDate, card.UserName, card.UserSurName,
                            card.GetUserGender(), card.GetUserBirthPlace(), card.GetUserBirthDate(),
                            card.GetUserBirthCountry(), card.GetUserJMBG(), card.CardletVersion, card.UserId);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including one while asking for or checking the PIN, disables the
                // actions but leaves the fields already shown.
                SetButtonsEnabled(false);
                // The reader name is put in the caption so the user can tell which reader failed.
                MessageBox.Show(@"Ne mogu pristupiti kartici !", readerName + @" Smartcard problem");
            }
        }

        /// <summary>
        /// Re-enumerates every reader from scratch and reads the first one, so the current
        /// selection is not kept.
        /// </summary>
        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            RefreshCardsData();
        }

        /// <summary>
        /// Fires both on a user choice and when code sets SelectedIndex to a new value, so it reads
        /// only the public data.
        /// </summary>
        private void ComboBoxReadersSelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshCardData(comboBoxReaders.SelectedIndex);
        }

        /// <summary>
        /// Returns current reader name.
        /// </summary>
        private string GetCurrentReaderName()
        {
            // Returns empty when nothing is selected. Callers treat a blank name as a reason to do
            // nothing.
            return comboBoxReaders.SelectedIndex >= 0 ? comboBoxReaders.Items[comboBoxReaders.SelectedIndex].ToString() : string.Empty;
        }

        /// <summary>
        /// Returns smartcard object.
        /// </summary>
        /// <param name="reader">Reader name</param>
        private ISmartCard GetSmartCardEx(string reader = null)
        {
            // Any type other than AkdSH falls back to the old card implementation. The type comes
            // from the last probe in GetSmartCard, not from this reader.
            return _smartCardType != SmartCardType.AkdSH ?
                (ISmartCard)new Pelneto.OldCezihCard.CezihCard(_logger, _ct, reader) :
                new Pelneto.AkdSHCard.CezihCard(_logger, _ct, reader);
        }

        /// <summary>
        /// Returns smartcard advanced object.
        /// </summary>
        /// <param name="reader">Reader name</param>
        private IAdvancedSecurityProvider GetSmartCard(string reader = null)
        {
            // Every call probes the card and may overwrite _smartCardType, so calls made after
            // this one follow the detected type. A change is logged with the card id the provider
            // reports.
            var secProvider = new Pelneto.CezihSupport.AdvancedSecurityProvider(_smartCardType, _logger, _ct, reader);
            // The probe asks the card which type it is. Its result replaces _smartCardType only
            // when it differs, and only that change is logged.
            var smCardType = secProvider.ProbeSmartCardType();
            if (_smartCardType != smCardType)
            {
                _smartCardType = smCardType;
                _logger.LogInfo($"{nameof(CezihCardDataForm)} detektiran {smCardType} cardId={secProvider.CardId}");
            }

            // Callers that use the provider dispose it through using. The constructor calls this
            // only for the probe and does not keep the result.
            return secProvider;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds components registered with the form's container. InitializeComponent adds none, so
        /// the value stays null and Dispose guards against that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanelMaster;
        private GroupBox groupBoxUser;
        private TableLayoutPanel tableLayoutPanelOwner;
        /// <summary>
        /// The owner and card text boxes are read-only and out of the tab order. SetData fills
        /// them, and HideData clears them.
        /// </summary>
        private TextBox textBoxHzzoNo;
        private TextBox textBoxJMBG;
        private TextBox textBoxBirthCountry;
        private TextBox textBoxBirthPlace;
        private TextBox textBoxBirthDay;
        private TextBox textBoxGender;
        private TextBox textBoxSurname;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private TextBox textBoxName;
        private GroupBox groupBoxCard;
        private TableLayoutPanel tableLayoutPanelCardData;
        private TextBox textBoxExpirationDate;
        private TextBox textBoxCardId;
        private TextBox textBoxCardletVersion;
        private Label label11;
        private Label label9;
        private Label label10;
        /// <summary>
        /// These four action buttons are enabled together by SetButtonsEnabled. Close and Refresh
        /// are not.
        /// </summary>
        private Button buttonFixCertificate;
        private Button buttonClose;
        private TableLayoutPanel tableLayoutPanelActions;
        private GroupBox groupBoxReader;
        private Button buttonLoad;
        private Button buttonShowCertificate;
        private Button buttonSaveCert;
        /// <summary>
        /// The dialog is reused across saves. ButtonSaveCertClick resets it and sets its options
        /// again before each use.
        /// </summary>
        private SaveFileDialog saveFileDialog1;
        private GroupBox groupBoxDll;
        private TextBox textBoxDllVersion;
        private Button buttonRefresh;
        /// <summary>
        /// The items are the reader-name strings, and GetCurrentReaderName reads them back with
        /// ToString.
        /// </summary>
        private ComboBox comboBoxReaders;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the managed container is disposed here. Card objects are disposed by the using
            // blocks in each handler.
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout has a two-column master table split 40/60. The reader, DLL and card groups
        /// sit in the left column, and the user group spans the three rows of the right column. An
        /// eight-column action bar of equal widths is docked at the bottom. Layout is suspended
        /// while controls are added and resumed at the end. The SelectedIndexChanged and Click
        /// handlers are also wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelMaster = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxDll = new System.Windows.Forms.GroupBox();
            this.textBoxDllVersion = new System.Windows.Forms.TextBox();
            this.groupBoxUser = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelOwner = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxHzzoNo = new System.Windows.Forms.TextBox();
            this.textBoxJMBG = new System.Windows.Forms.TextBox();
            this.textBoxBirthCountry = new System.Windows.Forms.TextBox();
            this.textBoxBirthPlace = new System.Windows.Forms.TextBox();
            this.textBoxBirthDay = new System.Windows.Forms.TextBox();
            this.textBoxGender = new System.Windows.Forms.TextBox();
            this.textBoxSurname = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.groupBoxCard = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelCardData = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxExpirationDate = new System.Windows.Forms.TextBox();
            this.textBoxCardId = new System.Windows.Forms.TextBox();
            this.textBoxCardletVersion = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBoxReader = new System.Windows.Forms.GroupBox();
            this.comboBoxReaders = new System.Windows.Forms.ComboBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonFixCertificate = new System.Windows.Forms.Button();
            this.tableLayoutPanelActions = new System.Windows.Forms.TableLayoutPanel();
            this.buttonSaveCert = new System.Windows.Forms.Button();
            this.buttonShowCertificate = new System.Windows.Forms.Button();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tableLayoutPanelMaster.SuspendLayout();
            this.groupBoxDll.SuspendLayout();
            this.groupBoxUser.SuspendLayout();
            this.tableLayoutPanelOwner.SuspendLayout();
            this.groupBoxCard.SuspendLayout();
            this.tableLayoutPanelCardData.SuspendLayout();
            this.groupBoxReader.SuspendLayout();
            this.tableLayoutPanelActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMaster
            // 
            this.tableLayoutPanelMaster.ColumnCount = 2;
            this.tableLayoutPanelMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanelMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanelMaster.Controls.Add(this.groupBoxDll, 0, 1);
            this.tableLayoutPanelMaster.Controls.Add(this.groupBoxUser, 1, 0);
            this.tableLayoutPanelMaster.Controls.Add(this.groupBoxCard, 0, 2);
            this.tableLayoutPanelMaster.Controls.Add(this.groupBoxReader, 0, 0);
            this.tableLayoutPanelMaster.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMaster.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMaster.Name = "tableLayoutPanelMaster";
            this.tableLayoutPanelMaster.RowCount = 3;
            this.tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelMaster.Size = new System.Drawing.Size(614, 411);
            this.tableLayoutPanelMaster.TabIndex = 0;
            // 
            // groupBoxDll
            // 
            this.groupBoxDll.Controls.Add(this.textBoxDllVersion);
            this.groupBoxDll.Location = new System.Drawing.Point(3, 85);
            this.groupBoxDll.Name = "groupBoxDll";
            this.groupBoxDll.Size = new System.Drawing.Size(226, 47);
            this.groupBoxDll.TabIndex = 4;
            this.groupBoxDll.TabStop = false;
            this.groupBoxDll.Text = "DLL verzija";
            // 
            // textBoxDllVersion
            // 
            this.textBoxDllVersion.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxDllVersion.CausesValidation = false;
            this.textBoxDllVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxDllVersion.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxDllVersion.Location = new System.Drawing.Point(3, 16);
            this.textBoxDllVersion.Name = "textBoxDllVersion";
            this.textBoxDllVersion.ReadOnly = true;
            this.textBoxDllVersion.Size = new System.Drawing.Size(220, 20);
            this.textBoxDllVersion.TabIndex = 10;
            this.textBoxDllVersion.TabStop = false;
            // 
            // groupBoxUser
            // 
            this.groupBoxUser.Controls.Add(this.tableLayoutPanelOwner);
            this.groupBoxUser.Location = new System.Drawing.Point(248, 3);
            this.groupBoxUser.Name = "groupBoxUser";
            this.tableLayoutPanelMaster.SetRowSpan(this.groupBoxUser, 3);
            this.groupBoxUser.Size = new System.Drawing.Size(339, 230);
            this.groupBoxUser.TabIndex = 0;
            this.groupBoxUser.TabStop = false;
            this.groupBoxUser.Text = "Korisnik";
            // 
            // tableLayoutPanelOwner
            // 
            this.tableLayoutPanelOwner.ColumnCount = 2;
            this.tableLayoutPanelOwner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanelOwner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxHzzoNo, 1, 7);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxJMBG, 1, 6);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxBirthCountry, 1, 5);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxBirthPlace, 1, 4);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxBirthDay, 1, 3);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxGender, 1, 2);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxSurname, 1, 1);
            this.tableLayoutPanelOwner.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanelOwner.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanelOwner.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanelOwner.Controls.Add(this.label4, 0, 3);
            this.tableLayoutPanelOwner.Controls.Add(this.label5, 0, 4);
            this.tableLayoutPanelOwner.Controls.Add(this.label6, 0, 5);
            this.tableLayoutPanelOwner.Controls.Add(this.label7, 0, 6);
            this.tableLayoutPanelOwner.Controls.Add(this.label8, 0, 7);
            this.tableLayoutPanelOwner.Controls.Add(this.textBoxName, 1, 0);
            this.tableLayoutPanelOwner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelOwner.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelOwner.Name = "tableLayoutPanelOwner";
            this.tableLayoutPanelOwner.RowCount = 8;
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelOwner.Size = new System.Drawing.Size(333, 211);
            this.tableLayoutPanelOwner.TabIndex = 0;
            // 
            // textBoxHzzoNo
            // 
            this.textBoxHzzoNo.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxHzzoNo.CausesValidation = false;
            this.textBoxHzzoNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxHzzoNo.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxHzzoNo.Location = new System.Drawing.Point(102, 185);
            this.textBoxHzzoNo.Name = "textBoxHzzoNo";
            this.textBoxHzzoNo.ReadOnly = true;
            this.textBoxHzzoNo.Size = new System.Drawing.Size(228, 20);
            this.textBoxHzzoNo.TabIndex = 15;
            this.textBoxHzzoNo.TabStop = false;
            // 
            // textBoxJMBG
            // 
            this.textBoxJMBG.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxJMBG.CausesValidation = false;
            this.textBoxJMBG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxJMBG.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxJMBG.Location = new System.Drawing.Point(102, 159);
            this.textBoxJMBG.Name = "textBoxJMBG";
            this.textBoxJMBG.ReadOnly = true;
            this.textBoxJMBG.Size = new System.Drawing.Size(228, 20);
            this.textBoxJMBG.TabIndex = 14;
            this.textBoxJMBG.TabStop = false;
            // 
            // textBoxBirthCountry
            // 
            this.textBoxBirthCountry.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxBirthCountry.CausesValidation = false;
            this.textBoxBirthCountry.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxBirthCountry.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxBirthCountry.Location = new System.Drawing.Point(102, 133);
            this.textBoxBirthCountry.Name = "textBoxBirthCountry";
            this.textBoxBirthCountry.ReadOnly = true;
            this.textBoxBirthCountry.Size = new System.Drawing.Size(228, 20);
            this.textBoxBirthCountry.TabIndex = 13;
            this.textBoxBirthCountry.TabStop = false;
            // 
            // textBoxBirthPlace
            // 
            this.textBoxBirthPlace.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxBirthPlace.CausesValidation = false;
            this.textBoxBirthPlace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxBirthPlace.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxBirthPlace.Location = new System.Drawing.Point(102, 107);
            this.textBoxBirthPlace.Name = "textBoxBirthPlace";
            this.textBoxBirthPlace.ReadOnly = true;
            this.textBoxBirthPlace.Size = new System.Drawing.Size(228, 20);
            this.textBoxBirthPlace.TabIndex = 12;
            this.textBoxBirthPlace.TabStop = false;
            // 
            // textBoxBirthDay
            // 
            this.textBoxBirthDay.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxBirthDay.CausesValidation = false;
            this.textBoxBirthDay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxBirthDay.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxBirthDay.Location = new System.Drawing.Point(102, 81);
            this.textBoxBirthDay.Name = "textBoxBirthDay";
            this.textBoxBirthDay.ReadOnly = true;
            this.textBoxBirthDay.Size = new System.Drawing.Size(228, 20);
            this.textBoxBirthDay.TabIndex = 11;
            this.textBoxBirthDay.TabStop = false;
            // 
            // textBoxGender
            // 
            this.textBoxGender.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxGender.CausesValidation = false;
            this.textBoxGender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxGender.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxGender.Location = new System.Drawing.Point(102, 55);
            this.textBoxGender.Name = "textBoxGender";
            this.textBoxGender.ReadOnly = true;
            this.textBoxGender.Size = new System.Drawing.Size(228, 20);
            this.textBoxGender.TabIndex = 10;
            this.textBoxGender.TabStop = false;
            // 
            // textBoxSurname
            // 
            this.textBoxSurname.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxSurname.CausesValidation = false;
            this.textBoxSurname.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxSurname.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxSurname.Location = new System.Drawing.Point(102, 29);
            this.textBoxSurname.Name = "textBoxSurname";
            this.textBoxSurname.ReadOnly = true;
            this.textBoxSurname.Size = new System.Drawing.Size(228, 20);
            this.textBoxSurname.TabIndex = 9;
            this.textBoxSurname.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(72, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ime";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(52, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Prezime";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(68, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(28, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Spol";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Datum rođenja";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(19, 110);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Mjesto rođenja";
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 136);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Država rođenja";
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(60, 162);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "JMBG";
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(39, 190);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(57, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "HZZO broj";
            // 
            // textBoxName
            // 
            this.textBoxName.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxName.CausesValidation = false;
            this.textBoxName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxName.Location = new System.Drawing.Point(102, 3);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(228, 20);
            this.textBoxName.TabIndex = 8;
            this.textBoxName.TabStop = false;
            // 
            // groupBoxCard
            // 
            this.groupBoxCard.Controls.Add(this.tableLayoutPanelCardData);
            this.groupBoxCard.Location = new System.Drawing.Point(3, 167);
            this.groupBoxCard.Name = "groupBoxCard";
            this.groupBoxCard.Size = new System.Drawing.Size(226, 102);
            this.groupBoxCard.TabIndex = 1;
            this.groupBoxCard.TabStop = false;
            this.groupBoxCard.Text = "Kartica";
            // 
            // tableLayoutPanelCardData
            // 
            this.tableLayoutPanelCardData.ColumnCount = 2;
            this.tableLayoutPanelCardData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanelCardData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanelCardData.Controls.Add(this.textBoxExpirationDate, 1, 2);
            this.tableLayoutPanelCardData.Controls.Add(this.textBoxCardId, 1, 1);
            this.tableLayoutPanelCardData.Controls.Add(this.textBoxCardletVersion, 1, 0);
            this.tableLayoutPanelCardData.Controls.Add(this.label11, 0, 2);
            this.tableLayoutPanelCardData.Controls.Add(this.label9, 0, 0);
            this.tableLayoutPanelCardData.Controls.Add(this.label10, 0, 1);
            this.tableLayoutPanelCardData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelCardData.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelCardData.Name = "tableLayoutPanelCardData";
            this.tableLayoutPanelCardData.RowCount = 3;
            this.tableLayoutPanelCardData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelCardData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanelCardData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelCardData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelCardData.Size = new System.Drawing.Size(220, 83);
            this.tableLayoutPanelCardData.TabIndex = 0;
            // 
            // textBoxExpirationDate
            // 
            this.textBoxExpirationDate.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxExpirationDate.CausesValidation = false;
            this.textBoxExpirationDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxExpirationDate.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxExpirationDate.Location = new System.Drawing.Point(69, 57);
            this.textBoxExpirationDate.Name = "textBoxExpirationDate";
            this.textBoxExpirationDate.ReadOnly = true;
            this.textBoxExpirationDate.Size = new System.Drawing.Size(148, 20);
            this.textBoxExpirationDate.TabIndex = 11;
            this.textBoxExpirationDate.TabStop = false;
            // 
            // textBoxCardId
            // 
            this.textBoxCardId.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxCardId.CausesValidation = false;
            this.textBoxCardId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxCardId.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxCardId.Location = new System.Drawing.Point(69, 30);
            this.textBoxCardId.Name = "textBoxCardId";
            this.textBoxCardId.ReadOnly = true;
            this.textBoxCardId.Size = new System.Drawing.Size(148, 20);
            this.textBoxCardId.TabIndex = 10;
            this.textBoxCardId.TabStop = false;
            // 
            // textBoxCardletVersion
            // 
            this.textBoxCardletVersion.BackColor = System.Drawing.SystemColors.HighlightText;
            this.textBoxCardletVersion.CausesValidation = false;
            this.textBoxCardletVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxCardletVersion.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxCardletVersion.Location = new System.Drawing.Point(69, 3);
            this.textBoxCardletVersion.Name = "textBoxCardletVersion";
            this.textBoxCardletVersion.ReadOnly = true;
            this.textBoxCardletVersion.Size = new System.Drawing.Size(148, 20);
            this.textBoxCardletVersion.TabIndex = 9;
            this.textBoxCardletVersion.TabStop = false;
            // 
            // label11
            // 
            this.label11.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(13, 62);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(50, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "Vrijedi do";
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(23, 7);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(40, 13);
            this.label9.TabIndex = 1;
            this.label9.Text = "Cardlet";
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(22, 34);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "Card Id";
            // 
            // groupBoxReader
            // 
            this.groupBoxReader.Controls.Add(this.comboBoxReaders);
            this.groupBoxReader.Location = new System.Drawing.Point(3, 3);
            this.groupBoxReader.Name = "groupBoxReader";
            this.groupBoxReader.Size = new System.Drawing.Size(226, 47);
            this.groupBoxReader.TabIndex = 3;
            this.groupBoxReader.TabStop = false;
            this.groupBoxReader.Text = "Čitač";
            // 
            // comboBoxReaders
            // 
            this.comboBoxReaders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReaders.FormattingEnabled = true;
            this.comboBoxReaders.Location = new System.Drawing.Point(3, 16);
            this.comboBoxReaders.Name = "comboBoxReaders";
            this.comboBoxReaders.Size = new System.Drawing.Size(220, 21);
            this.comboBoxReaders.TabIndex = 1;
            this.comboBoxReaders.SelectedIndexChanged += new System.EventHandler(this.ComboBoxReadersSelectedIndexChanged);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonClose.AutoSize = true;
            this.buttonClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonClose.Location = new System.Drawing.Point(561, 11);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(50, 23);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "&Zatvori";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
            // 
            // buttonFixCertificate
            // 
            this.buttonFixCertificate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonFixCertificate.AutoSize = true;
            this.buttonFixCertificate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonFixCertificate.Location = new System.Drawing.Point(383, 11);
            this.buttonFixCertificate.Name = "buttonFixCertificate";
            this.buttonFixCertificate.Size = new System.Drawing.Size(70, 23);
            this.buttonFixCertificate.TabIndex = 3;
            this.buttonFixCertificate.Text = "&Fix certifikat";
            this.buttonFixCertificate.UseVisualStyleBackColor = true;
            this.buttonFixCertificate.Click += new System.EventHandler(this.ButtonFixCertificateClick);
            // 
            // tableLayoutPanelActions
            // 
            this.tableLayoutPanelActions.ColumnCount = 8;
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.tableLayoutPanelActions.Controls.Add(this.buttonSaveCert, 1, 0);
            this.tableLayoutPanelActions.Controls.Add(this.buttonShowCertificate, 3, 0);
            this.tableLayoutPanelActions.Controls.Add(this.buttonLoad, 0, 0);
            this.tableLayoutPanelActions.Controls.Add(this.buttonClose, 7, 0);
            this.tableLayoutPanelActions.Controls.Add(this.buttonFixCertificate, 5, 0);
            this.tableLayoutPanelActions.Controls.Add(this.buttonRefresh, 2, 0);
            this.tableLayoutPanelActions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanelActions.Location = new System.Drawing.Point(0, 366);
            this.tableLayoutPanelActions.Name = "tableLayoutPanelActions";
            this.tableLayoutPanelActions.RowCount = 1;
            this.tableLayoutPanelActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelActions.Size = new System.Drawing.Size(614, 45);
            this.tableLayoutPanelActions.TabIndex = 1;
            // 
            // buttonSaveCert
            // 
            this.buttonSaveCert.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonSaveCert.AutoSize = true;
            this.buttonSaveCert.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonSaveCert.Location = new System.Drawing.Point(79, 11);
            this.buttonSaveCert.Name = "buttonSaveCert";
            this.buttonSaveCert.Size = new System.Drawing.Size(70, 23);
            this.buttonSaveCert.TabIndex = 7;
            this.buttonSaveCert.Text = "&Snimi certifikat";
            this.buttonSaveCert.UseVisualStyleBackColor = true;
            this.buttonSaveCert.Click += new System.EventHandler(this.ButtonSaveCertClick);
            // 
            // buttonShowCertificate
            // 
            this.buttonShowCertificate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonShowCertificate.AutoSize = true;
            this.buttonShowCertificate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonShowCertificate.Location = new System.Drawing.Point(231, 11);
            this.buttonShowCertificate.Name = "buttonShowCertificate";
            this.buttonShowCertificate.Size = new System.Drawing.Size(58, 23);
            this.buttonShowCertificate.TabIndex = 6;
            this.buttonShowCertificate.Text = "&Certifikat";
            this.buttonShowCertificate.UseVisualStyleBackColor = true;
            this.buttonShowCertificate.Click += new System.EventHandler(this.ButtonShowCertificateClick);
            // 
            // buttonLoad
            // 
            this.buttonLoad.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonLoad.AutoSize = true;
            this.buttonLoad.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonLoad.Location = new System.Drawing.Point(3, 11);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(70, 23);
            this.buttonLoad.TabIndex = 5;
            this.buttonLoad.Text = "&Učitaj karticu";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.ButtonLoadClick);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonRefresh.AutoSize = true;
            this.buttonRefresh.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonRefresh.Location = new System.Drawing.Point(174, 11);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(51, 23);
            this.buttonRefresh.TabIndex = 8;
            this.buttonRefresh.Text = "&Osvježi";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefreshClick);
            // 
            // CezihCardDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 411);
            this.Controls.Add(this.tableLayoutPanelActions);
            this.Controls.Add(this.tableLayoutPanelMaster);
            this.Name = "CezihCardDataForm";
            this.Text = "Smartcard";
            this.tableLayoutPanelMaster.ResumeLayout(false);
            this.groupBoxDll.ResumeLayout(false);
            this.groupBoxDll.PerformLayout();
            this.groupBoxUser.ResumeLayout(false);
            this.tableLayoutPanelOwner.ResumeLayout(false);
            this.tableLayoutPanelOwner.PerformLayout();
            this.groupBoxCard.ResumeLayout(false);
            this.tableLayoutPanelCardData.ResumeLayout(false);
            this.tableLayoutPanelCardData.PerformLayout();
            this.groupBoxReader.ResumeLayout(false);
            this.tableLayoutPanelActions.ResumeLayout(false);
            this.tableLayoutPanelActions.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
