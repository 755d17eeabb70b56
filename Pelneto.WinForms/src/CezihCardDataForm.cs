/*
 * Reads smartcard data through a reader chosen in a combo box, shows card and owner fields, and
 * lets the user view, save or register the card's certificate. The constructor probes the card
 * type. RefreshCardsData then lists the readers and hands the first one to RefreshCardData, which
 * opens the card through GetSmartCardEx and pushes its fields through SetData. The fields
 * _smartCardType and _cardId are rewritten as side effects of GetSmartCardType, GetSmartCardEx and
 * SetData, and they drive the window title and which buttons are enabled. Every card object
 * receives the token of one shared cancellation source, which is disposed with the form.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Pelneto.AkdSHCard;
using Pelneto.CezihSupport;
using Pelneto.Core;
using Pelneto.Core.CommonUtils;
using Pelneto.Exceptions;
using Pelneto.Log;
using Pelneto.OldCezihCard;

namespace Pelneto.WinForms
{
    public partial class CezihCardDataForm : Form
    {
        /// <summary>
        /// Used for the default file name, the dialog's DefaultExt and the suffix appended after
        /// saving. It is compared case-sensitively there.
        /// </summary>
        private const string CertFileExtension = ".pfx";
        private const string SmartcardProblemTitle = "Smartcard problem";

        /// <summary>
        /// Shared by the calls that do not build their own NullLogger.
        /// </summary>
        private readonly ILogger _nonLogger;
        /// <summary>
        /// Its token is passed to every card object created here, in both GetSmartCardEx and
        /// GetSmartCard.
        /// </summary>
        private readonly CancellationTokenSource _masterCancellationTokenSource;
        
        /// <summary>
        /// Can be changed by GetSmartCardEx when it falls back to the other card type, so later
        /// calls use the type that last answered.
        /// </summary>
        private SmartCardType _smartCardType;
        /// <summary>
        /// Empty means no card is known. SetButtonsEnabled relies on this to keep the card actions
        /// disabled.
        /// </summary>
        private string _cardId;

        public CezihCardDataForm()
        {
            // Must run first, because SetButtonsEnabled and SetTitle read the controls it creates.
            InitializeComponent();

            // Created before any card object, since GetSmartCard and GetSmartCardEx read its
            // token.
            _masterCancellationTokenSource = new CancellationTokenSource();
            _nonLogger = new NullLogger();
            
            _smartCardType = GetSmartCardType();

            SetTitle();

            // With no reader selected yet, SelectedIndex is -1, so all four card buttons start
            // disabled.
            SetButtonsEnabled();
            
            // When probing fails, the reader list stays empty and only Refresh and Close are
            // usable until the user refreshes.
            if (_smartCardType != SmartCardType.Unknown)
            {
                RefreshCardsData();
            }
        }

        private void SetButtonsEnabled(bool? enabled = null)
        {
            // The default rule needs both a selected reader and a non-blank card id. A non-null
            // argument overrides it. The Refresh and Close buttons are never touched.
            var isEnabled = comboBoxReaders.SelectedIndex >= 0 && !string.IsNullOrWhiteSpace(_cardId);

            if (enabled.HasValue)
            {
                isEnabled = enabled.Value;
            }

            buttonLoad.Enabled = isEnabled;
            buttonSaveCert.Enabled = isEnabled;
            buttonShowCertificate.Enabled = isEnabled;
            buttonFixCertificate.Enabled = isEnabled;
        }

        private void SetTitle()
        {
            // With an empty _cardId the brackets hold only the card type name.
            Text = $@"{AppVersionInfo.AppName} {AppVersionInfo.AppVersion} [{_smartCardType} {_cardId}]";
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ButtonLoadClick(object sender, EventArgs e)
        {
            // Passes readPrivate, so the PIN is asked and the owner's personal fields are filled
            // in after verification.
            if (comboBoxReaders.SelectedIndex >= 0)
            {
                RefreshCardData(comboBoxReaders.SelectedIndex, true);
            }
        }

        private void SetData(string cardId, string expirationDate, string userName, string surName, string gender, string birthPlace, string birthDay, string birthCountry, string jmbg, string cardletVersion, string hzzoNo)
        {
            textBoxCardletVersion.Text = cardletVersion;
            // The chained assignment keeps _cardId equal to the displayed id. The title and the
            // button state below are then computed from that new value.
            _cardId = textBoxCardId.Text = cardId;

            textBoxExpirationDate.Text = expirationDate;
            textBoxName.Text = userName;
            textBoxSurname.Text = surName;
            textBoxGender.Text = gender;
            textBoxBirthPlace.Text = birthPlace;
            textBoxBirthDay.Text = birthDay;
            textBoxBirthCountry.Text = birthCountry;
            textBoxJMBG.Text = jmbg;
            textBoxHzzoNo.Text = hzzoNo;

            SetTitle();
            SetButtonsEnabled();
        }

        /// <summary>
        /// Clears the display only. _cardId, the title and the button state are left as they were.
        /// </summary>
        private void HideData()
        {
            textBoxCardId.Text = string.Empty;
            textBoxDllVersion.Text = string.Empty;

            textBoxCardletVersion.Text = string.Empty;
            textBoxExpirationDate.Text = string.Empty;
            textBoxName.Text = string.Empty;
            textBoxSurname.Text = string.Empty;
            textBoxGender.Text = string.Empty;
            textBoxBirthPlace.Text = string.Empty;
            textBoxBirthDay.Text = string.Empty;
            textBoxBirthCountry.Text = string.Empty;
            textBoxJMBG.Text = string.Empty;
            textBoxHzzoNo.Text = string.Empty;
        }

        private void ButtonFixCertificateClick(object sender, EventArgs e)
        {
            var reader = GetCurrentReaderName();

            if (string.IsNullOrWhiteSpace(reader))
            {
                return;
            }

            // Requires that a card id has already been displayed, which a successful refresh
            // provides.
            if (string.IsNullOrWhiteSpace(textBoxCardId.Text))
            {
                return;
            }

            var cardId = string.Empty;
            var serialNo = string.Empty;
            var logger = new NullLogger();
            // Reads without a PIN through the provider from GetSmartCard, taking both the card id
            // and the certificate serial number. A SmartCardException from either read leaves
            // cardId empty, which leads to the error message below.
            using (var card = GetSmartCard(_smartCardType, logger, reader))
            {
                try
                {
                    card.ReadCard();

                    cardId = card.CardId;
                    serialNo = card.GetX509Certificate().GetSerialNumberString();
                }
                catch (SmartCardException)
                {
                    cardId = string.Empty;
                }
            }


            if (string.IsNullOrWhiteSpace(cardId))
            {
                MessageBox.Show(@"Ne mogu pročitati cardId s kartice", AppVersionInfo.AppName,MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The serial number goes to the constructor, while the card id is given to
            // FixCertificateRegistry, whose false result is reported as a failure.
            var cezihCardFix = GetCezihCardFix(serialNo, _smartCardType, logger);

            var result = cezihCardFix.FixCertificateRegistry(cardId);

            if (!result)
            {
                MessageBox.Show(@"Ne mogu registrirati certifikat s kartice", AppVersionInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show(@"Registriran certifikat s kartice", AppVersionInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ButtonShowCertificateClick(object sender, EventArgs e)
        {
            var reader = GetCurrentReaderName();

            if (string.IsNullOrWhiteSpace(reader))
            {
                return;
            }

            // Asks nothing and returns empty when _cardId is blank, so the click then does
            // nothing.
            var pin = AskUserPin(_cardId, reader);

            if (string.IsNullOrWhiteSpace(pin))
            {
                return;
            }

            try
            {
                // A null from GetSmartCardEx, or any other failure in this block, ends in the
                // outer catch with a generic message.
                using (var card = GetSmartCardEx(_smartCardType, _nonLogger, reader))
                {
                    try
                    {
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

                    // Personal fields are shown only after the PIN passed verification above.
                    SetData(card.CardId, card.CardExpirationDate, card.UserName, card.UserSurName, 
                            card.GetUserGender(), card.GetUserBirthPlace(), card.GetUserBirthDate(), 
                            card.GetUserBirthCountry(), card.GetUserJMBG(), card.CardletVersion, card.UserId);

                    // A second provider is initialised with the verified PIN and the card id, and
                    // the certificate is taken from it.
                    using (var card2 = GetSmartCard(_smartCardType, _nonLogger))
                    {
                        card2.Initialize(pin, card.CardId);

                        
                        var cert = card2.GetX509Certificate2(); 

                        using (var form = new CertShowForm(cert.FriendlyName, cert.Version.ToString(CultureInfo.InvariantCulture), cert.ToString()))
                        {
                            form.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Ne mogu pročitati certifikat s kartice " + ex.Message, AppVersionInfo.AppName,MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string AskUserPin(string cardId, string reader = "")
        {
            // Callers treat an empty result as "abort", so a missing card id cancels the action
            // before any dialog appears.
            if (string.IsNullOrWhiteSpace(cardId))
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(reader))
            {
                reader = GetCurrentReaderName();
            }

            using (var form = new PinEntryForm(cardId, reader))
            {
                var result = form.ShowDialog();

                // Processes pending window messages after the dialog closes, before the caller
                // goes on to card work.
                Application.DoEvents();

                if (result == DialogResult.OK)
                {
                    return form.Pin;
                }
            }

            // Also reached when the user cancels the dialog.
            return string.Empty;
        }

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

            // Its result is the password handed to SaveToFile in ButtonSaveCertClick.
            using (var form = new PasswordEntryForm(cardId, reader))
            {
                var result = form.ShowDialog();

                Application.DoEvents();

                if (result == DialogResult.OK)
                {
                    return form.Password;
                }
            }

            return string.Empty;
        }

        private void ButtonSaveCertClick(object sender, EventArgs e)
        {
            var reader = GetCurrentReaderName();

            if (string.IsNullOrWhiteSpace(reader))
            {
                return;
            }


            // The reader, PIN and password are all collected before the card is opened. Cancelling
            // any of them returns with nothing read.
            var pin = AskUserPin(_cardId, reader);

            if (string.IsNullOrWhiteSpace(pin))
            {
                return;
            }

            var password = AskUserPassword(_cardId, reader);

            if (string.IsNullOrWhiteSpace(password))
            {
                return;
            }


            try
            {
            using (var card = GetSmartCard(_smartCardType, _nonLogger, reader))
            {
                card.Initialize(pin);
                card.ReadCard();



                // Reset clears what a previous save left in the shared dialog before new settings
                // are applied.
                saveFileDialog1.Reset();
                saveFileDialog1.FileName =  GetDefaultFilename(card);
                saveFileDialog1.Filter = @"Certifikati|*.pfx";
                saveFileDialog1.SupportMultiDottedExtensions = true;
                saveFileDialog1.ValidateNames = true;
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.DefaultExt = CertFileExtension;

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    var filename = saveFileDialog1.FileName;
                    // The comparison is ordinal, so "x.PFX" gets a second suffix: GetExtension
                    // gives ".PFX", which differs from ".pfx", and the result is "x.PFX.pfx".
                    if (!string.Equals(Path.GetExtension(filename), CertFileExtension))
                    {
                        filename += CertFileExtension;
                    }

                    card.SaveToFile(filename, password);
                }
            }
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Ne mogu pročitati certifikat s kartice " + ex.Message, AppVersionInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static string GetDefaultFilename(ISecurityProvider card)
        {
            // Spaces become hyphens and the parts are joined with dots, for example name "A B",
            // surname "C" and number "M" give "A-B.C.M.pfx".
            var ime = card.UserName.Replace(' ', '-');
            var prezime = card.UserSurname.Replace(' ', '-');
            var mbo = card.UserMbo;

            var filename = ime + "." + prezime + "." + mbo + CertFileExtension;

            return filename;
        }

        private void RefreshCardsData()
        {
            HideData();

            // Repeats until the readers are enumerated or the user chooses Cancel. On Cancel the
            // buttons are disabled and the old combo items are kept. A null card from
            // GetSmartCardEx also lands in the catch.
            while (true)
            {
                try
                {
                    using (var sc = GetSmartCardEx(_smartCardType, _nonLogger))
                    {
                        var cards = sc.EnumerateCards();

                        // Cleared only after enumeration succeeded. Clearing also resets
                        // SelectedIndex to -1.
                        comboBoxReaders.Items.Clear();
                        foreach (var reader in cards.Keys)
                        {
                            comboBoxReaders.Items.Add(reader);
                        }
                    }

                    break;
                }
                catch (Exception)
                {
                    if (MessageBox.Show(@"Ne mogu pročitati podatke s kartica. Molim, provjerite čitač i karticu.",
                            @"Problem s čitačem kartica", MessageBoxButtons.RetryCancel) == DialogResult.Cancel)
                    {
                        SetButtonsEnabled(false);
                        return;
                    }
                }
            }

            // No readers: the card id is dropped and the title and buttons reflect that.
            if (comboBoxReaders.Items.Count < 1)
            {
                _cardId = string.Empty;

                SetTitle();
                
                SetButtonsEnabled(false);

                return;
            }
            
            RefreshCardData(0);
        }

        private void RefreshCardData(int selectedIndex, bool readPrivate=false)
        {
            // When the index changes, this raises SelectedIndexChanged, whose handler calls this
            // method again with the same index. That nested call finds the index unchanged, reads
            // the card, and then this call continues and reads it again.
            comboBoxReaders.SelectedIndex = selectedIndex;
            
            var reader = GetCurrentReaderName();

            try
            {
                using (var card = GetSmartCardEx(_smartCardType, _nonLogger, reader))
                {
                    textBoxDllVersion.Text = card.TerminalVersion;

                    // Shows only the data readable without a PIN. The personal fields are blanked
                    // and _cardId is set, which AskUserPin needs below.
                    SetData(card.CardId, card.CardExpirationDate, card.UserName, card.UserSurName, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, card.CardletVersion, card.UserId);

                    if (readPrivate)
                    {
                        var pin = AskUserPin(_cardId, reader);

                        if (string.IsNullOrWhiteSpace(pin))
                        {
                            return;
                        }

                        // A wrong PIN keeps the public data already shown.
                        if (!card.VerifyPin(pin))
                        {
                            MessageBox.Show(@"PIN nije OK", reader + " " + SmartcardProblemTitle);
                            return;
                        }

                        SetData(card.CardId, card.CardExpirationDate, card.UserName, card.UserSurName, card.GetUserGender(), card.GetUserBirthPlace(), card.GetUserBirthDate(), card.GetUserBirthCountry(), card.GetUserJMBG(), card.CardletVersion, card.UserId);
                    }
                }
            }
            catch (Exception)
            {
                // Also reached when GetSmartCardEx returned null after its tries were used up.
                SetButtonsEnabled(false);
                MessageBox.Show(@"Ne mogu pristupiti kartici !", reader + " " + SmartcardProblemTitle);
            }
        }
        
        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            RefreshCardsData();
        }

        /// <summary>
        /// Also fires when RefreshCardData or a combo reset sets the index programmatically.
        /// </summary>
        private void ComboBoxReadersSelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshCardData(comboBoxReaders.SelectedIndex);
        }

        private string GetCurrentReaderName()
        {
            // Returns an empty string when nothing is selected. Callers treat empty as "no
            // reader".
            return comboBoxReaders.SelectedIndex >= 0 ? comboBoxReaders.Items[comboBoxReaders.SelectedIndex].ToString() : string.Empty;
        }

        private ISmartCard GetSmartCardEx(SmartCardType smartCardType, ILogger logger, string connectToReader = null)
        {
            if (smartCardType == SmartCardType.Unknown)
            {
                smartCardType = SmartCardType.Cezih;
            }

            // At most three tries, switching card type after each failure. For example, Cezih
            // fails, then AkdSH fails, then Cezih fails, which leaves the type Unknown and returns
            // null.
            var tries = 1;
            do
            {
                // Only reading CardId below is retried. An exception thrown by the constructor
                // leaves the method.
                var card = smartCardType == SmartCardType.AkdSH ? new AkdSHCard.CezihCard(logger, _masterCancellationTokenSource.Token, connectToReader) : (ISmartCard)new OldCezihCard.CezihCard(logger, _masterCancellationTokenSource.Token, connectToReader);

                try
                {
                    // A successful read records both the card id and the type that worked, so
                    // later calls start with that type.
                    _cardId = card.CardId;
                    _smartCardType = smartCardType;

                    SetTitle();

                    return card;
                }
                catch (SmartCardException)
                {
                    _cardId = string.Empty;
                    smartCardType = smartCardType == SmartCardType.AkdSH ? SmartCardType.Cezih : SmartCardType.AkdSH;
                }
                finally
                {
                    ++tries;
                }
            } while (tries <= 3);

            _smartCardType = SmartCardType.Unknown;

            SetTitle();

            return null;
        }

        private SmartCardType GetSmartCardType(SmartCardType smartCardType = SmartCardType.Unknown)
        {
            var logger = new NullLogger();

            try
            {
                // Probes with Unknown by default. Only SmartCardException is turned into Unknown,
                // and any other exception reaches the caller.
                using (var card = GetSmartCard(smartCardType, logger))
                {
                    smartCardType = card.ProbeSmartCardType();
                    _cardId = card.CardId;

                    return smartCardType;
                }
            }
            catch (SmartCardException)
            {
                _cardId = string.Empty;
                return SmartCardType.Unknown;
            }
        }

        private IAdvancedSecurityProvider GetSmartCard(SmartCardType smartCardType, ILogger logger, string reader = null)
        {
            // A null reader is passed through unchanged. The provider decides what that means.
            return new AdvancedSecurityProvider(smartCardType, logger, _masterCancellationTokenSource.Token, reader);
        }

        private static ICezihCardFix GetCezihCardFix(string serialNo, SmartCardType smartCardType, ILogger logger)
        {
            // The card type and logger are given together with the certificate serial number read
            // in ButtonFixCertificateClick.
            return new CezihCardFix(logger, serialNo, smartCardType);
        }
    }
}
