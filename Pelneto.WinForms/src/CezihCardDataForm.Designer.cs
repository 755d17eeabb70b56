namespace Pelneto.WinForms
{
    partial class CezihCardDataForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                _masterCancellationTokenSource?.Dispose();
                base.Dispose(disposing);
            }
        }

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

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMaster;
        private System.Windows.Forms.GroupBox groupBoxUser;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOwner;
        private System.Windows.Forms.TextBox textBoxHzzoNo;
        private System.Windows.Forms.TextBox textBoxJMBG;
        private System.Windows.Forms.TextBox textBoxBirthCountry;
        private System.Windows.Forms.TextBox textBoxBirthPlace;
        private System.Windows.Forms.TextBox textBoxBirthDay;
        private System.Windows.Forms.TextBox textBoxGender;
        private System.Windows.Forms.TextBox textBoxSurname;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.GroupBox groupBoxCard;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCardData;
        private System.Windows.Forms.TextBox textBoxExpirationDate;
        private System.Windows.Forms.TextBox textBoxCardId;
        private System.Windows.Forms.TextBox textBoxCardletVersion;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button buttonFixCertificate;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelActions;
        private System.Windows.Forms.GroupBox groupBoxReader;
        private System.Windows.Forms.Button buttonLoad;
        private System.Windows.Forms.Button buttonShowCertificate;
        private System.Windows.Forms.Button buttonSaveCert;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox groupBoxDll;
        private System.Windows.Forms.TextBox textBoxDllVersion;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.ComboBox comboBoxReaders;
    }
}
