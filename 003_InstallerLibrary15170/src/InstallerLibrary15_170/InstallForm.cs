/*
 * Holds the form's shared state, which InitializeComponent, the constructor and the button
 * handlers read and write, and fills the country list. ComboBoxInitialize reads the license INI
 * through GetCountryLanguageList and adds the numbered countries plus the optional catch-all
 * entry. It then selects an item, whose change handler records the licence file that the Next
 * button loads.
 */
#define DEBUG
namespace InstallerLibrary15_170
{
    using System.Text;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using RevitINI;
    using System.Globalization;
    using System.Collections;
    using System.Resources;
    using System.Runtime.InteropServices;

    public partial class InstallForm : Form
    {
        private System.ComponentModel.Container components;
        private DataGridViewCheckBoxColumn IsSelectedColumn;
        private DataGridViewTextBoxColumn ProductNameColumn;
        private DataGridViewTextBoxColumn LocationColumn;
        private List<InstallMap> installMapListSource;
        private List<CountryInfo> m_pCountryInfoList;
        private List<CountryInfo> m_pLanguageInfoList;
        private string m_EULAFileName;
        private string m_TrussBuilderInstallPath;
        private int m_TrussLanguageLCID;
        private CultureInfo m_CultureInfo;
        private string m_configFilePath;
        private string m_productName;
        private List<string> m_dependentProducts;
        private Hashtable m_registryInformation;
        /// <summary>
        /// Static, so every form instance shares the manager the latest constructor assigned.
        /// </summary>
        public static ResourceManager m_TrussResource;

        /// <summary>
        /// Returns the count of characters copied; callers pass 256-character buffers.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileStringW(string section, string key, string defaultValue, StringBuilder returnedString, int size, string fileName);

        /// <summary>
        /// Fills the country box from the country/licence list in the install folder and selects
        /// the first country, which sets the licence file.
        /// </summary>
        private void ComboBoxInitialize()
        {
            CountryInfo allOtherCountry = null;
            // An empty or unreadable file yields one fallback United States entry, so the list is
            // never empty.
            GetCountryLanguageList(m_pCountryInfoList, m_pLanguageInfoList, m_TrussBuilderInstallPath + "JalranixLicense.ini", ref allOtherCountry);
            foreach (CountryInfo country in m_pCountryInfoList)
                CountrySeleceComboBox.Items.Add(country);
            if (null != allOtherCountry)
                CountrySeleceComboBox.Items.Add(allOtherCountry);
            // Raises SelectedIndexChanged, which sets m_EULAFileName.
            CountrySeleceComboBox.SelectedIndex = 0;
        }
    }
}
