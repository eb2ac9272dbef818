#define DEBUG
namespace InstallerLibrary15_170
{
    using System;
    using System.IO;
    using System.Text;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using RevitINI;
    using System.Globalization;
    using System.Collections;
    using System.Resources;
    using System.Reflection;

    public partial class InstallForm : Form
    {

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InstallForm));
            this.VersionSelectPictureBox = new System.Windows.Forms.PictureBox();
            this.VersionSelectCaptionlabel = new System.Windows.Forms.Label();
            this.CountrySelectCaptionLabel = new System.Windows.Forms.Label();
            this.EULACapLabel = new System.Windows.Forms.Label();
            this.VER_Panel = new System.Windows.Forms.Panel();
            this.VerSelectBackBotton = new System.Windows.Forms.Button();
            this.VersionSelectSubCap = new System.Windows.Forms.Label();
            this.VersionSelectDataGridView = new System.Windows.Forms.DataGridView();
            this.VerionSelectNoteLabel = new System.Windows.Forms.Label();
            this.VER_Cancel = new System.Windows.Forms.Button();
            this.NextButtonVersion = new System.Windows.Forms.Button();
            this.EULAPanel = new System.Windows.Forms.Panel();
            this.EULASubCap = new System.Windows.Forms.Label();
            this.LA_Cancel = new System.Windows.Forms.Button();
            this.Acceptbutton = new System.Windows.Forms.Button();
            this.EULABackButton = new System.Windows.Forms.Button();
            this.EULARichTextBox = new System.Windows.Forms.RichTextBox();
            this.CountrySelectSubCap = new System.Windows.Forms.Label();
            this.BackButtonCountrySelect = new System.Windows.Forms.Button();
            this.CountrySeleceComboBox = new System.Windows.Forms.ComboBox();
            this.CountrySelectLabel = new System.Windows.Forms.Label();
            this.NextButtonCountrySelect = new System.Windows.Forms.Button();
            this.LOC_Cancel = new System.Windows.Forms.Button();
            this.LanguageSelectLabel = new System.Windows.Forms.Label();
            this.LanguageSelectComboBox = new System.Windows.Forms.ComboBox();
            this.SelectCountryPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.VersionSelectPictureBox)).BeginInit();
            this.VER_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VersionSelectDataGridView)).BeginInit();
            this.EULAPanel.SuspendLayout();
            this.SelectCountryPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // VersionSelectPictureBox
            // 
            this.VersionSelectPictureBox.AccessibleDescription = null;
            this.VersionSelectPictureBox.AccessibleName = null;
            resources.ApplyResources(this.VersionSelectPictureBox, "VersionSelectPictureBox");
            this.VersionSelectPictureBox.BackgroundImage = null;
            this.VersionSelectPictureBox.Font = null;
            this.VersionSelectPictureBox.ImageLocation = null;
            this.VersionSelectPictureBox.Name = "VersionSelectPictureBox";
            this.VersionSelectPictureBox.TabStop = false;
            // 
            // VersionSelectCaptionlabel
            // 
            this.VersionSelectCaptionlabel.AccessibleDescription = null;
            this.VersionSelectCaptionlabel.AccessibleName = null;
            resources.ApplyResources(this.VersionSelectCaptionlabel, "VersionSelectCaptionlabel");
            this.VersionSelectCaptionlabel.BackColor = System.Drawing.Color.White;
            this.VersionSelectCaptionlabel.Name = "VersionSelectCaptionlabel";
            // 
            // CountrySelectCaptionLabel
            // 
            this.CountrySelectCaptionLabel.AccessibleDescription = null;
            this.CountrySelectCaptionLabel.AccessibleName = null;
            resources.ApplyResources(this.CountrySelectCaptionLabel, "CountrySelectCaptionLabel");
            this.CountrySelectCaptionLabel.BackColor = System.Drawing.Color.White;
            this.CountrySelectCaptionLabel.Name = "CountrySelectCaptionLabel";
            // 
            // EULACapLabel
            // 
            this.EULACapLabel.AccessibleDescription = null;
            this.EULACapLabel.AccessibleName = null;
            resources.ApplyResources(this.EULACapLabel, "EULACapLabel");
            this.EULACapLabel.BackColor = System.Drawing.Color.White;
            this.EULACapLabel.Name = "EULACapLabel";
            // 
            // VER_Panel
            // 
            this.VER_Panel.AccessibleDescription = null;
            this.VER_Panel.AccessibleName = null;
            resources.ApplyResources(this.VER_Panel, "VER_Panel");
            this.VER_Panel.BackgroundImage = null;
            this.VER_Panel.Controls.Add(this.VerSelectBackBotton);
            this.VER_Panel.Controls.Add(this.VersionSelectSubCap);
            this.VER_Panel.Controls.Add(this.VersionSelectDataGridView);
            this.VER_Panel.Controls.Add(this.VerionSelectNoteLabel);
            this.VER_Panel.Controls.Add(this.VER_Cancel);
            this.VER_Panel.Controls.Add(this.NextButtonVersion);
            this.VER_Panel.Font = null;
            this.VER_Panel.Name = "VER_Panel";
            // 
            // VerSelectBackBotton
            // 
            this.VerSelectBackBotton.AccessibleDescription = null;
            this.VerSelectBackBotton.AccessibleName = null;
            resources.ApplyResources(this.VerSelectBackBotton, "VerSelectBackBotton");
            this.VerSelectBackBotton.BackgroundImage = null;
            this.VerSelectBackBotton.Font = null;
            this.VerSelectBackBotton.Name = "VerSelectBackBotton";
            this.VerSelectBackBotton.UseVisualStyleBackColor = true;
            // 
            // VersionSelectSubCap
            // 
            this.VersionSelectSubCap.AccessibleDescription = null;
            this.VersionSelectSubCap.AccessibleName = null;
            resources.ApplyResources(this.VersionSelectSubCap, "VersionSelectSubCap");
            this.VersionSelectSubCap.BackColor = System.Drawing.SystemColors.Control;
            this.VersionSelectSubCap.Name = "VersionSelectSubCap";
            // 
            // VersionSelectDataGridView
            // 
            this.VersionSelectDataGridView.AccessibleDescription = null;
            this.VersionSelectDataGridView.AccessibleName = null;
            resources.ApplyResources(this.VersionSelectDataGridView, "VersionSelectDataGridView");
            this.VersionSelectDataGridView.BackgroundImage = null;
            this.VersionSelectDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.VersionSelectDataGridView.Font = null;
            this.VersionSelectDataGridView.Name = "VersionSelectDataGridView";
            this.VersionSelectDataGridView.RowTemplate.Height = 24;
            this.VersionSelectDataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.VersionSelectDataGridView_CurrentCellDirtyStateChanged);
            this.VersionSelectDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.VersionSelectDataGridView_CellValueChanged);
            // 
            // VerionSelectNoteLabel
            // 
            this.VerionSelectNoteLabel.AccessibleDescription = null;
            this.VerionSelectNoteLabel.AccessibleName = null;
            resources.ApplyResources(this.VerionSelectNoteLabel, "VerionSelectNoteLabel");
            this.VerionSelectNoteLabel.Name = "VerionSelectNoteLabel";
            // 
            // VER_Cancel
            // 
            this.VER_Cancel.AccessibleDescription = null;
            this.VER_Cancel.AccessibleName = null;
            resources.ApplyResources(this.VER_Cancel, "VER_Cancel");
            this.VER_Cancel.BackgroundImage = null;
            this.VER_Cancel.Font = null;
            this.VER_Cancel.Name = "VER_Cancel";
            this.VER_Cancel.UseVisualStyleBackColor = true;
            this.VER_Cancel.Click += new System.EventHandler(this.CancelInstall);
            // 
            // NextButtonVersion
            // 
            this.NextButtonVersion.AccessibleDescription = null;
            this.NextButtonVersion.AccessibleName = null;
            resources.ApplyResources(this.NextButtonVersion, "NextButtonVersion");
            this.NextButtonVersion.BackgroundImage = null;
            this.NextButtonVersion.Font = null;
            this.NextButtonVersion.Name = "NextButtonVersion";
            this.NextButtonVersion.UseVisualStyleBackColor = true;
            this.NextButtonVersion.Click += new System.EventHandler(this.NextButtonVersion_Click);
            // 
            // EULAPanel
            // 
            this.EULAPanel.AccessibleDescription = null;
            this.EULAPanel.AccessibleName = null;
            resources.ApplyResources(this.EULAPanel, "EULAPanel");
            this.EULAPanel.BackgroundImage = null;
            this.EULAPanel.Controls.Add(this.EULASubCap);
            this.EULAPanel.Controls.Add(this.LA_Cancel);
            this.EULAPanel.Controls.Add(this.Acceptbutton);
            this.EULAPanel.Controls.Add(this.EULABackButton);
            this.EULAPanel.Controls.Add(this.EULARichTextBox);
            this.EULAPanel.Name = "EULAPanel";
            // 
            // EULASubCap
            // 
            this.EULASubCap.AccessibleDescription = null;
            this.EULASubCap.AccessibleName = null;
            resources.ApplyResources(this.EULASubCap, "EULASubCap");
            this.EULASubCap.BackColor = System.Drawing.SystemColors.Control;
            this.EULASubCap.Name = "EULASubCap";
            // 
            // LA_Cancel
            // 
            this.LA_Cancel.AccessibleDescription = null;
            this.LA_Cancel.AccessibleName = null;
            resources.ApplyResources(this.LA_Cancel, "LA_Cancel");
            this.LA_Cancel.BackgroundImage = null;
            this.LA_Cancel.Font = null;
            this.LA_Cancel.Name = "LA_Cancel";
            this.LA_Cancel.UseVisualStyleBackColor = true;
            this.LA_Cancel.Click += new System.EventHandler(this.CancelInstall);
            // 
            // Acceptbutton
            // 
            this.Acceptbutton.AccessibleDescription = null;
            this.Acceptbutton.AccessibleName = null;
            resources.ApplyResources(this.Acceptbutton, "Acceptbutton");
            this.Acceptbutton.BackgroundImage = null;
            this.Acceptbutton.Font = null;
            this.Acceptbutton.Name = "Acceptbutton";
            this.Acceptbutton.UseVisualStyleBackColor = true;
            this.Acceptbutton.Click += new System.EventHandler(this.Acceptbutton_Click);
            // 
            // EULABackButton
            // 
            this.EULABackButton.AccessibleDescription = null;
            this.EULABackButton.AccessibleName = null;
            resources.ApplyResources(this.EULABackButton, "EULABackButton");
            this.EULABackButton.BackgroundImage = null;
            this.EULABackButton.Font = null;
            this.EULABackButton.Name = "EULABackButton";
            this.EULABackButton.UseVisualStyleBackColor = true;
            this.EULABackButton.Click += new System.EventHandler(this.EULABackButton_Click);
            // 
            // EULARichTextBox
            // 
            this.EULARichTextBox.AccessibleDescription = null;
            this.EULARichTextBox.AccessibleName = null;
            resources.ApplyResources(this.EULARichTextBox, "EULARichTextBox");
            this.EULARichTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.EULARichTextBox.BackgroundImage = null;
            this.EULARichTextBox.Font = null;
            this.EULARichTextBox.Name = "EULARichTextBox";
            this.EULARichTextBox.ReadOnly = true;
            // 
            // CountrySelectSubCap
            // 
            this.CountrySelectSubCap.AccessibleDescription = null;
            this.CountrySelectSubCap.AccessibleName = null;
            resources.ApplyResources(this.CountrySelectSubCap, "CountrySelectSubCap");
            this.CountrySelectSubCap.BackColor = System.Drawing.SystemColors.Control;
            this.CountrySelectSubCap.Name = "CountrySelectSubCap";
            // 
            // BackButtonCountrySelect
            // 
            this.BackButtonCountrySelect.AccessibleDescription = null;
            this.BackButtonCountrySelect.AccessibleName = null;
            resources.ApplyResources(this.BackButtonCountrySelect, "BackButtonCountrySelect");
            this.BackButtonCountrySelect.BackgroundImage = null;
            this.BackButtonCountrySelect.Font = null;
            this.BackButtonCountrySelect.Name = "BackButtonCountrySelect";
            this.BackButtonCountrySelect.UseVisualStyleBackColor = true;
            this.BackButtonCountrySelect.Click += new System.EventHandler(this.BackButtonCountrySelect_Click);
            // 
            // CountrySeleceComboBox
            // 
            this.CountrySeleceComboBox.AccessibleDescription = null;
            this.CountrySeleceComboBox.AccessibleName = null;
            resources.ApplyResources(this.CountrySeleceComboBox, "CountrySeleceComboBox");
            this.CountrySeleceComboBox.BackgroundImage = null;
            this.CountrySeleceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CountrySeleceComboBox.Font = null;
            this.CountrySeleceComboBox.FormattingEnabled = true;
            this.CountrySeleceComboBox.Name = "CountrySeleceComboBox";
            this.CountrySeleceComboBox.Sorted = true;
            this.CountrySeleceComboBox.SelectedIndexChanged += new System.EventHandler(this.CountrySeleceComboBox_SelectedIndexChanged);
            // 
            // CountrySelectLabel
            // 
            this.CountrySelectLabel.AccessibleDescription = null;
            this.CountrySelectLabel.AccessibleName = null;
            resources.ApplyResources(this.CountrySelectLabel, "CountrySelectLabel");
            this.CountrySelectLabel.Font = null;
            this.CountrySelectLabel.Name = "CountrySelectLabel";
            // 
            // NextButtonCountrySelect
            // 
            this.NextButtonCountrySelect.AccessibleDescription = null;
            this.NextButtonCountrySelect.AccessibleName = null;
            resources.ApplyResources(this.NextButtonCountrySelect, "NextButtonCountrySelect");
            this.NextButtonCountrySelect.BackgroundImage = null;
            this.NextButtonCountrySelect.Font = null;
            this.NextButtonCountrySelect.Name = "NextButtonCountrySelect";
            this.NextButtonCountrySelect.UseVisualStyleBackColor = true;
            this.NextButtonCountrySelect.Click += new System.EventHandler(this.NextButtonCountrySelect_Click);
            // 
            // LOC_Cancel
            // 
            this.LOC_Cancel.AccessibleDescription = null;
            this.LOC_Cancel.AccessibleName = null;
            resources.ApplyResources(this.LOC_Cancel, "LOC_Cancel");
            this.LOC_Cancel.BackgroundImage = null;
            this.LOC_Cancel.Font = null;
            this.LOC_Cancel.Name = "LOC_Cancel";
            this.LOC_Cancel.UseVisualStyleBackColor = true;
            this.LOC_Cancel.Click += new System.EventHandler(this.CancelInstall);
            // 
            // LanguageSelectLabel
            // 
            this.LanguageSelectLabel.AccessibleDescription = null;
            this.LanguageSelectLabel.AccessibleName = null;
            resources.ApplyResources(this.LanguageSelectLabel, "LanguageSelectLabel");
            this.LanguageSelectLabel.BackColor = System.Drawing.Color.Transparent;
            this.LanguageSelectLabel.Font = null;
            this.LanguageSelectLabel.Name = "LanguageSelectLabel";
            // 
            // LanguageSelectComboBox
            // 
            this.LanguageSelectComboBox.AccessibleDescription = null;
            this.LanguageSelectComboBox.AccessibleName = null;
            resources.ApplyResources(this.LanguageSelectComboBox, "LanguageSelectComboBox");
            this.LanguageSelectComboBox.BackgroundImage = null;
            this.LanguageSelectComboBox.Font = null;
            this.LanguageSelectComboBox.FormattingEnabled = true;
            this.LanguageSelectComboBox.Name = "LanguageSelectComboBox";
            this.LanguageSelectComboBox.SelectedIndexChanged += new System.EventHandler(this.LanguageSelectComboBox_SelectedIndexChanged);
            // 
            // SelectCountryPanel
            // 
            this.SelectCountryPanel.AccessibleDescription = null;
            this.SelectCountryPanel.AccessibleName = null;
            resources.ApplyResources(this.SelectCountryPanel, "SelectCountryPanel");
            this.SelectCountryPanel.BackgroundImage = null;
            this.SelectCountryPanel.Controls.Add(this.NextButtonCountrySelect);
            this.SelectCountryPanel.Controls.Add(this.LanguageSelectLabel);
            this.SelectCountryPanel.Controls.Add(this.LanguageSelectComboBox);
            this.SelectCountryPanel.Controls.Add(this.LOC_Cancel);
            this.SelectCountryPanel.Controls.Add(this.CountrySelectLabel);
            this.SelectCountryPanel.Controls.Add(this.CountrySeleceComboBox);
            this.SelectCountryPanel.Controls.Add(this.BackButtonCountrySelect);
            this.SelectCountryPanel.Controls.Add(this.CountrySelectSubCap);
            this.SelectCountryPanel.Font = null;
            this.SelectCountryPanel.Name = "SelectCountryPanel";
            // 
            // InstallForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = null;
            this.ControlBox = false;
            this.Controls.Add(this.CountrySelectCaptionLabel);
            this.Controls.Add(this.VersionSelectCaptionlabel);
            this.Controls.Add(this.EULACapLabel);
            this.Controls.Add(this.VersionSelectPictureBox);
            this.Controls.Add(this.SelectCountryPanel);
            this.Controls.Add(this.VER_Panel);
            this.Controls.Add(this.EULAPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.InstallForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.VersionSelectPictureBox)).EndInit();
            this.VER_Panel.ResumeLayout(false);
            this.VER_Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VersionSelectDataGridView)).EndInit();
            this.EULAPanel.ResumeLayout(false);
            this.EULAPanel.PerformLayout();
            this.SelectCountryPanel.ResumeLayout(false);
            this.SelectCountryPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.PictureBox VersionSelectPictureBox;
        private System.Windows.Forms.Label VersionSelectCaptionlabel;
        private System.Windows.Forms.Label CountrySelectCaptionLabel;
        private System.Windows.Forms.Panel VER_Panel;
        private System.Windows.Forms.Label VersionSelectSubCap;
        private System.Windows.Forms.DataGridView VersionSelectDataGridView;
        private System.Windows.Forms.Button NextButtonVersion;
        private System.Windows.Forms.Button VER_Cancel;
        private System.Windows.Forms.Panel EULAPanel;
        private System.Windows.Forms.Label EULASubCap;
        private System.Windows.Forms.Button LA_Cancel;
        private System.Windows.Forms.Button Acceptbutton;
        private System.Windows.Forms.Label VerionSelectNoteLabel;
        private System.Windows.Forms.Button EULABackButton;
        private System.Windows.Forms.RichTextBox EULARichTextBox;
        private System.Windows.Forms.Label CountrySelectSubCap;
        private System.Windows.Forms.Button BackButtonCountrySelect;
        private System.Windows.Forms.ComboBox CountrySeleceComboBox;
        private System.Windows.Forms.Label CountrySelectLabel;
        private System.Windows.Forms.Button NextButtonCountrySelect;
        private System.Windows.Forms.Button LOC_Cancel;
        private System.Windows.Forms.Label LanguageSelectLabel;
        private System.Windows.Forms.ComboBox LanguageSelectComboBox;
        private System.Windows.Forms.Panel SelectCountryPanel;
        private System.Windows.Forms.Button VerSelectBackBotton;
        private System.Windows.Forms.Label EULACapLabel;

        public bool m_cancelled;

        // Constructor
        public InstallForm()
        {
            try
            {
                // Required for Windows Form Designer support
                InitializeComponent();

                m_TrussResource = new ResourceManager("InstallerLibrary15_170.InstallerLibraryResourceFile", Assembly.GetExecutingAssembly());
                m_CultureInfo = new CultureInfo(Convert.ToInt32(RegistryInfo.GetParaFromTrussBuilderRegKey("InstallerLanguage")));

                m_TrussBuilderInstallPath = RegistryInfo.GetParaFromTrussBuilderRegKey("InstallLocation");
                m_configFilePath = m_TrussBuilderInstallPath + "InstallationConfigure.ini";
                m_productName = RevitIniFile.GetStringFromIni("ProductName", "FullName", m_configFilePath);

                // set the the name of the dependent products
                m_dependentProducts = new List<string>();
                int countOfEntry = RevitIniFile.GetIntegralFromIni("DependentSoftware", "Count", m_configFilePath);
                if (countOfEntry > 0)
                {
                    for (int index = 1; index < countOfEntry + 1; index++)
                    {
                        string productName = RevitIniFile.GetStringFromIni("DependentSoftware", "FullName" + Convert.ToString(index), m_configFilePath);
                        m_dependentProducts.Add(productName);
                    }
                }

                // register information
                m_registryInformation = new Hashtable();
                int countOfRegitsersInfo = RevitIniFile.GetIntegralFromIni("RegistryInformation", "Count", m_configFilePath);
                if (countOfRegitsersInfo > 0)
                {
                    for (int index = 1; index < countOfRegitsersInfo + 1; index++)
                    {
                        string Key = RevitIniFile.GetStringFromIni("RegistryInformation", "Key" + Convert.ToString(index), m_configFilePath);
                        string Value = RevitIniFile.GetStringFromIni("RegistryInformation", "Value" + Convert.ToString(index), m_configFilePath);
                        m_registryInformation.Add(Key, Value);
                    }
                }

                m_pLanguageInfoList = new List<CountryInfo>();
                m_pCountryInfoList = new List<CountryInfo>();
                m_cancelled = false;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeFormStringContainProductName()
        {
            this.Text = m_productName;
            CountrySelectCaptionLabel.Text = CountrySelectCaptionLabel.Text.Replace("#", m_productName);
            VersionSelectSubCap.Text = VersionSelectSubCap.Text.Replace("#", m_productName);
        }

        private void InitializeDataGridColumn()
        {
            DataGridViewColumn[] dataGridColumnArray = null;

            IsSelectedColumn = new DataGridViewCheckBoxColumn();
            ProductNameColumn = new DataGridViewTextBoxColumn();
            LocationColumn = new DataGridViewTextBoxColumn();

            VersionSelectDataGridView.AutoGenerateColumns = false;
            dataGridColumnArray = new DataGridViewColumn[3];
            dataGridColumnArray[0] = IsSelectedColumn;
            dataGridColumnArray[1] = ProductNameColumn;
            dataGridColumnArray[2] = LocationColumn;
            VersionSelectDataGridView.Columns.AddRange(dataGridColumnArray);
            VersionSelectDataGridView.RowHeadersVisible = false;


            // Set the Name of each colums
            IsSelectedColumn.HeaderText = "Selected";
            IsSelectedColumn.DataPropertyName = "IsSelected";
            IsSelectedColumn.Name = "IsSelectedColumn";
            IsSelectedColumn.Width = VersionSelectDataGridView.Width / 6;

            ProductNameColumn.HeaderText = "Product Name";
            ProductNameColumn.DataPropertyName = "ProductName";
            ProductNameColumn.Name = "Product Name";
            ProductNameColumn.Width = VersionSelectDataGridView.Width / 3;
            ProductNameColumn.ReadOnly = true;

            LocationColumn.HeaderText = "Location";
            LocationColumn.DataPropertyName = "Location";
            LocationColumn.Name = "Location";
            LocationColumn.Width = VersionSelectDataGridView.Width / 2;
            LocationColumn.ReadOnly = true;
            VersionSelectDataGridView.DataSource = installMapListSource;
        }

        private void InitializePictureBox()
        {
            Bitmap orgImage = null;

            orgImage = new Bitmap(m_TrussBuilderInstallPath + "Image\\RevitStrucTW_install_bnr.bmp");

            VersionSelectPictureBox.Image = orgImage;
            VersionSelectPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        private void GetCountryLanguageList(List<CountryInfo> CountryInfoList, List<CountryInfo> LanguageInfoList, string filename, ref CountryInfo AllOtherCountry)
        {
            int length;
            int bytes_read;
            string strIndex;
            StringBuilder licenseBuffer = null;
            StringBuilder countryBuffer = null;
            StringBuilder lcidBuffer = null;

            {
                length = 0;
                licenseBuffer = new StringBuilder(256);
                countryBuffer = new StringBuilder(256);
                lcidBuffer = new StringBuilder(256);
                bytes_read = 0;
                const int totalNumberOfCountry = 999;

                try
                {
                    for (length = 1; length <= totalNumberOfCountry; ++length)
                    {
                        strIndex = string.Format("{0,3:0##}", length);

                        bytes_read = GetPrivateProfileStringW(strIndex, "LicenseFile", "", licenseBuffer, 256, filename);

                        if (bytes_read > 0)
                        {
                            bytes_read = GetPrivateProfileStringW(strIndex, "Country", "", countryBuffer, 256, filename);
                            bytes_read = GetPrivateProfileStringW(strIndex, "LCID", "", lcidBuffer, 256, filename);

                            if (length == totalNumberOfCountry)
                            {
                                AllOtherCountry = GetCountryInfo(countryBuffer.ToString(), licenseBuffer.ToString(), lcidBuffer.ToString());
                            }
                            else
                            {
                                CountryInfoList.Add(GetCountryInfo(countryBuffer.ToString(), licenseBuffer.ToString(), lcidBuffer.ToString()));
                            }
                        }
                    }

                    if (0 == CountryInfoList.Count)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception)
                {
                    ReadFileErrorHandle(CountryInfoList, LanguageInfoList);
                }
            }
        }

        private void ReadFileErrorHandle(List<CountryInfo> CountryInfoList, List<CountryInfo> LanguageInfoList)
        {
            CountryInfo oUS, oLanguage = null;

            oUS = new CountryInfo();
            oUS.CountryName = "United States";
            oUS.LanguageFile = "US Canada.rtf";
            CountryInfoList.Add(oUS);

            oLanguage = new CountryInfo();
            oLanguage.CountryName = "English";
            oLanguage.LCID = 1033;
            LanguageInfoList.Add(oLanguage);
        }

        private CountryInfo GetCountryInfo(string CountryName, string LanguageFile, string LCID)
        {
            CountryInfo CountryInfoObj = null;
            char[] DelimiterChars = null;
            string[] LCIDArray = null;

            CountryInfoObj = new CountryInfo();
            DelimiterChars = new char[1];
            DelimiterChars[0] = ',';
            LCIDArray = LCID.Split(DelimiterChars);

            CountryInfoObj.CountryName = CountryName;
            CountryInfoObj.LCIDHex = "";
            CountryInfoObj.LCID = Convert.ToInt32(LCIDArray[0].Trim());
            CountryInfoObj.LanguageFile = LanguageFile;

            return CountryInfoObj;
        }

        private CountryInfo GetCountryInfoFromLine(string line)
        {
            CountryInfo CountryInfoObj = null;
            string[] StringSeparator = null;
            char[] DelimiterChars = null;

            CountryInfoObj = new CountryInfo();
            DelimiterChars = new char[1];
            DelimiterChars[0] = '\t';
            StringSeparator = line.Split(DelimiterChars);

            CountryInfoObj.CountryName = StringSeparator[0].Trim();
            CountryInfoObj.LCIDHex = StringSeparator[1].Trim();
            CountryInfoObj.LCID = Convert.ToInt32(StringSeparator[2].Trim());
            CountryInfoObj.LanguageFile = StringSeparator[3].Trim();

            return CountryInfoObj;
        }

        private CountryInfo GetLanguageInfoFromLine(string line)
        {
            CountryInfo oLanguageInfo = null;
            string[] aryStringSeparator = null;
            char[] aryDelimiterChars = null;

            oLanguageInfo = new CountryInfo();
            aryDelimiterChars = new char[1];
            aryDelimiterChars[0] = '\t';
            aryStringSeparator = line.Split(aryDelimiterChars);

            oLanguageInfo.CountryName = aryStringSeparator[0].Trim();
            oLanguageInfo.LCID = Convert.ToInt32(aryStringSeparator[1].Trim());
            oLanguageInfo.LCIDHex = "";
            oLanguageInfo.LanguageFile = "";

            return oLanguageInfo;
        }

        private void DeleteExtraLicenseAgreementFile()
        {
            int index;
            string pdfPath;
            CountryInfo pCountryInfos;
            CountryInfo pCoutrySelected = null;

            pCountryInfos = null;
            pdfPath = null;
            pCoutrySelected = (CountryInfo)CountrySeleceComboBox.SelectedItem;

            for (index = 0; index < CountrySeleceComboBox.Items.Count; ++index)
            {

                pCountryInfos = (CountryInfo)CountrySeleceComboBox.Items[index];

                if (pCountryInfos.LanguageFile.CompareTo(pCoutrySelected.LanguageFile) != 0)
                {
                    pdfPath = m_TrussBuilderInstallPath + "License\\" + pCountryInfos.LanguageFile;
                    if (File.Exists(pdfPath)) // the file is exist
                    {
                        File.SetAttributes(pdfPath, FileAttributes.Normal);
                        File.Delete(pdfPath); // delete the file
                    }
                }
            }

            DeleteMisc();
        }

        private void DeleteMisc()
        {
            string pdfPath = null;
            pdfPath = m_TrussBuilderInstallPath + "JalranixLicense.ini";

            File.SetAttributes(pdfPath, FileAttributes.Normal);

            File.Delete(pdfPath); // delete the file
        }

        private void ShowVersion()
        {
            VER_Panel.Visible = true;
            VersionSelectCaptionlabel.Visible = true;
            SelectCountryPanel.Visible = false;
            CountrySelectCaptionLabel.Visible = false;
            EULAPanel.Visible = false;
            EULACapLabel.Visible = false;

            NextButtonVersion.Focus();
        }

        private void ShowCountry()
        {
            VER_Panel.Visible = false;
            VersionSelectCaptionlabel.Visible = false;
            SelectCountryPanel.Visible = true;
            CountrySelectCaptionLabel.Visible = true;
            EULAPanel.Visible = false;
            EULACapLabel.Visible = false;
            NextButtonCountrySelect.Focus();
        }

        private void ShowEULA()
        {
            VER_Panel.Visible = false;
            VersionSelectCaptionlabel.Visible = false;
            SelectCountryPanel.Visible = false;
            CountrySelectCaptionLabel.Visible = false;
            EULAPanel.Visible = true;
            EULACapLabel.Visible = true;
            Acceptbutton.Focus();
        }

        private void InstallForm_Load(object sender, EventArgs e)
        {
            Hashtable productsInstalled = null;

            m_TrussLanguageLCID = 1033;
            LanguageSelectLabel.Visible = false;
            LanguageSelectComboBox.Visible = false;

            // setting the location of the Country Section
            Point point = new System.Drawing.Point(53, 129);
            CountrySelectLabel.Location = point;
            Point point1 = new System.Drawing.Point(152, 126);
            CountrySeleceComboBox.Location = point1;
            CountrySelectSubCap.Text = m_TrussResource.GetString("CountrySelectSubCapOneLanguage");

            this.TopLevel = true;

            // set the DataGridView attribute
            VersionSelectDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            // get the install path string
            productsInstalled = RegistryInfo.GetInstallPath(m_dependentProducts);
            // set the installMapListSource
            installMapListSource = RegistryInfo.CreateInstallMapList(productsInstalled);

            // Nothing can do if not get version
            if (productsInstalled == null)
            {
                return;
            }
            // modify the form string with the structrual product name
            InitializeFormStringContainProductName();
            // intialize the datagridview
            InitializeDataGridColumn();
            ComboBoxInitialize();

            // Intialize PictureBox
            InitializePictureBox();

            // Show the first page
            ShowVersion();
        }

        private void NextButtonVersion_Click(object sender, EventArgs e)
        {
            ShowCountry();
        }

        private void VersionSelectDataGridView_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            if (VersionSelectDataGridView.IsCurrentCellDirty)
            {
                VersionSelectDataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void VersionSelectDataGridView_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {

            const bool want_selected = true;
            int i;
            InstallMap oMap = null;

            for (i = 0; i < installMapListSource.Count; ++i) 
            {
                oMap = installMapListSource[i];

                if (want_selected == oMap.IsSelected)
                {
                    NextButtonVersion.Enabled = true;
                    break; 
                }
            }

            if (i == installMapListSource.Count)
            {
                NextButtonVersion.Enabled = false;
            }
        }

        private void CountrySeleceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CountryInfo pChoosedCountryInfo = null;

            pChoosedCountryInfo = (CountryInfo)CountrySeleceComboBox.SelectedItem;
            m_EULAFileName = pChoosedCountryInfo.LanguageFile;
        }

        private void NextButtonCountrySelect_Click(object sender, EventArgs e)
        {
            string strEULAFilePath = null;

            ShowEULA();

            strEULAFilePath = m_TrussBuilderInstallPath + "License\\" + m_EULAFileName;

            try
            {
                EULARichTextBox.LoadFile(strEULAFilePath);
            }
            catch (Exception)
            {

            }
        }

        private void BackButtonCountrySelect_Click(object sender, EventArgs e)
        {
            ShowVersion();
        }

        private void EULABackButton_Click(object sender, EventArgs e)
        {
            ShowCountry();
        }

        private void Acceptbutton_Click(object sender, EventArgs e)
        {
            List<ExtCommand> pExtCommandList = null;
            ExtCommand extCommand;
            int i;
            IDictionaryEnumerator enumerator = null;

            InstallMap pSelectedlInstallMap = null;
            int j;
            int index;
            ExtCommand ecParam;


            string strTargetName = null;
            string strPath = null;

            RevitIniFile oRevitIniFileParam;
            RevitIniFile oRevitIniFileNoParam = null;
            List<string> virtualPath = null;

            oRevitIniFileParam = null;
            pExtCommandList = null;
            extCommand = null;
            oRevitIniFileNoParam = null;
            ecParam = null;
            enumerator = null;

            try
            {
                int languageLcid = m_TrussLanguageLCID;
                //add the language code to registry key 
                RegistryInfo.AddValueToTrussBuilderKey("TrussLanguage", languageLcid.ToString());

                // Write the register information to
                strTargetName = m_TrussBuilderInstallPath + "AddInManager.dll";

                for (i = 0; i < installMapListSource.Count; ++i)
                {
                    pSelectedlInstallMap = installMapListSource[i];
                    if (false == pSelectedlInstallMap.IsSelected)
                    {
                        continue;
                    }

                    strPath = pSelectedlInstallMap.Location + "Program\\Revit.ini";
                    virtualPath = RegistryInfo.GetVirtualPaths(pSelectedlInstallMap.Location);
                    oRevitIniFileParam = new RevitIniFile(m_configFilePath, true);

                    pExtCommandList = oRevitIniFileParam.GetCommands();
                    if (pExtCommandList.Count > 0)
                    {
                        for (j = 0; j < pExtCommandList.Count; ++j)
                        {
                            extCommand = pExtCommandList[j];

                            RevitIniFile.AddCommand(strPath, extCommand.param[0], extCommand.param[1], strTargetName, extCommand.param[3], true);
                            foreach (string vPath in virtualPath)
                            {
                                RevitIniFile.AddCommand(vPath + "Program\\Revit.ini", extCommand.param[0], extCommand.param[1], strTargetName, extCommand.param[3], true);
                            }
                        }
                    }

                    oRevitIniFileNoParam = new RevitIniFile(m_configFilePath, false);
                    pExtCommandList = oRevitIniFileNoParam.GetCommands();
                    if (pExtCommandList.Count > 0)
                    {
                        for (j = 0; j < pExtCommandList.Count; ++j)
                        {
                            ecParam = pExtCommandList[j];

                            RevitIniFile.AddCommand(strPath, ecParam.param[0], ecParam.param[1], strTargetName, ecParam.param[3], false);
                        }
                    }

                    index = i + 1;
                    RegistryInfo.AddValueToTrussBuilderKey("InstalledVersion_" + index.ToString(), pSelectedlInstallMap.ProductName);
                }

                // write the information about register
                if (m_registryInformation.Count > 0)
                {
                    enumerator = m_registryInformation.GetEnumerator();
                    enumerator.Reset();
                    while (enumerator.MoveNext())
                    {
                        RegistryInfo.AddValueToTrussBuilderKey(enumerator.Key.ToString(), enumerator.Value.ToString());
                    }
                }
                // delete the language agreement not used
                DeleteExtraLicenseAgreementFile();
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.WriteLine(err.ToString());
                MessageBox.Show(m_TrussResource.GetString("ErrorMessage", m_CultureInfo), m_productName);
                m_cancelled = true;
            }

            Close();
        }

        private void LanguageSelectComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CountryInfo pChoosedLanguageInfo = null;

            pChoosedLanguageInfo = (CountryInfo)LanguageSelectComboBox.SelectedItem;
        }

        private void CancelInstall(object sender, EventArgs e)
        {
            string msg;
            string titleStr = null;

            msg = null;

            try
            {
                titleStr = m_productName;
                msg = m_TrussResource.GetString("ConfirmCancel", m_CultureInfo);

                if (DialogResult.Yes != MessageBox.Show(this, msg, titleStr, MessageBoxButtons.YesNo))
                {
                    return;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.WriteLine(err.ToString());
                return;
            }

            m_cancelled = true;
            Close();
        }
    }
}
