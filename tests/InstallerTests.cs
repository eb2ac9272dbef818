/*
 * Runs the setup class against a temporary install folder, the product registry key and one
 * recorded host version. The constructor copies the shipped product files, links the banner,
 * writes the same settings into the host's ini and into a per-user virtual-store copy, writes the
 * product key, sets every existing Uninstall entry aside, and adds one host entry. Dispose removes
 * the test keys, writes the set-aside entries back and deletes both folder trees. Each test drives
 * the wizard through WithForms with one callback per shown form, in order, and then checks both
 * ini copies and the registry. The "Dialogs" collection keeps xUnit from running these tests in
 * parallel with other tests in that collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using InstallerLibrary15_170;
using Microsoft.Win32;
using RevitINI;
using Xunit;
using static Tests.AddInManagerTests;

namespace Tests
{
    /// <summary>
    /// Part 003 as the setup runs it: product files in a temporary install folder, the registry
    /// values the setup writes, and one installed host version with its settings file.
    /// </summary>
    [Collection("Dialogs")]
    public class InstallerTests : IDisposable
    {
        const string ProductKey = @"SOFTWARE\TrussBuilder";
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const string HostKey = Uninstall + @"\CADHost2009Test";
        /// <summary>
        /// The single existing command lets tests check that install appends a second command, and
        /// that uninstall or rollback leave exactly this text.
        /// </summary>
        const string Settings = "[ExternalCommands]\r\nECCount=1\r\nECName1=Other\r\nECClassName1=Other.Command\r\nECAssembly1=other.dll\r\nECDescription1=other\r\n";
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own root folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "installer-" + Guid.NewGuid().ToString("N"));
        readonly string product, ini, userCopy;
        // the installed programs the machine already records, set aside while the test runs
        readonly Dictionary<string, Dictionary<string, object>> setAside = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// Hard link from libc, so one file is reachable under a second name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libc")]
        static extern int link(string existing, string name);

        public InstallerTests()
        {
            product = Path.Combine(root, "product");
            string host = Path.Combine(root, "host");
            string shipped = Path.Combine(Path.GetDirectoryName(typeof(InstallerTests).Assembly.Location), "product");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to the shipped folder, for example
                // shipped/Image/x.bmp becomes product/Image/x.bmp.
                string target = product + file.Substring(shipped.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // the banner is opened by the exact path the code builds, backslashes and all
            link(Path.Combine(shipped, "Image", "RevitStrucTW_install_bnr.bmp"), product + "\\Image\\RevitStrucTW_install_bnr.bmp");
            ini = Path.Combine(host, "Program", "Revit.ini");
            // Mirrors the full host path under a fresh top folder, for example host
            // /tmp/installer-ab/host gives
            // /vstore-cd/AppData/Local/VirtualStore/tmp/installer-ab/host/Program/Revit.ini;
            // Dispose deletes everything before /AppData, which here is /vstore-cd.
            userCopy = "/vstore-" + Guid.NewGuid().ToString("N") + "/AppData/Local/VirtualStore" + host + "/Program/Revit.ini";
            foreach (string file in new[] { ini, userCopy })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, Settings);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                // The trailing backslash matters, because the install test expects the add-in
                // assembly path to be this value followed directly by AddInManager.dll.
                key.SetValue("InstallLocation", product + "\\");
                key.SetValue("InstallerLanguage", "1033");
            }
            // Copies each entry's values into setAside and then deletes the entry, so the host
            // entry added next is the only installed version the setup can find.
            using (RegistryKey uninstall = Registry.LocalMachine.CreateSubKey(Uninstall))
                foreach (string name in uninstall.GetSubKeyNames())
                {
                    using (RegistryKey entry = uninstall.OpenSubKey(name))
                    {
                        setAside[name] = new Dictionary<string, object>();
                        foreach (string value in entry.GetValueNames())
                            setAside[name][value] = entry.GetValue(value);
                    }
                    uninstall.DeleteSubKeyTree(name);
                }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(HostKey))
            {
                key.SetValue("DisplayName", "CAD Host 2009");
                key.SetValue("InstallLocation", host);
            }
        }

        /// <summary>
        /// DeleteSubKeyTree with false does not throw on a missing key, which is needed because
        /// some tests have already removed the product key or the host key; only the values copied
        /// into setAside are written back.
        /// </summary>
        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ProductKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(HostKey, false);
            foreach (KeyValuePair<string, Dictionary<string, object>> entry in setAside)
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Uninstall + "\\" + entry.Key))
                    foreach (KeyValuePair<string, object> value in entry.Value)
                        key.SetValue(value.Key, value.Value);
            Directory.Delete(root, true);
            // Removes the /vstore-<guid> folder that userCopy was built under.
            Directory.Delete(userCopy.Substring(0, userCopy.IndexOf("/AppData")), true);
        }

        static string Value(string name)
        {
            return RegistryInfo.GetParaFromTrussBuilderRegKey(name);
        }

        /// <summary>
        /// Strips '&amp;' mnemonic markers before comparing and clicks every matching button, so
        /// captions such as "&amp;Yes" match "Yes".
        /// </summary>
        static void ClickText(Form form, string text)
        {
            foreach (Control control in form.Controls)
                if (control is Button && control.Text.Replace("&", "") == text)
                    ((Button)control).PerformClick();
        }

        [Fact]
        public void InstallThroughTheWizard()
        {
            string licence = null;
            object shownVersion = null;
            // Callbacks run in the order the forms appear: version selection, country selection,
            // then the licence.
            WithForms(() => new InstallerLibrary2().Install(new Hashtable()),
                form =>
                {
                    // Reads the second cell of the first grid row, which should be the host's
                    // display name.
                    shownVersion = Field<DataGridView>(form, "VersionSelectDataGridView").Rows[0].Cells[1].FormattedValue;
                    Click(form, "NextButtonVersion");
                },
                form => Click(form, "NextButtonCountrySelect"),
                form =>
                {
                    licence = Field<RichTextBox>(form, "EULARichTextBox").Text;
                    Click(form, "Acceptbutton");
                });
            Assert.Equal("CAD Host 2009", shownVersion);
            Assert.Contains("By choosing Accept", licence);
            // Both the host ini and the virtual-store copy must get the same second command.
            foreach (string file in new[] { ini, userCopy })
            {
                Assert.Equal("2", RevitIniFile.GetStringFromIni("ExternalCommands", "ECCount", file));
                Assert.Equal("AddInManager.CAddInManager", RevitIniFile.GetStringFromIni("ExternalCommands", "ECClassName2", file));
                Assert.Equal(product + "\\AddInManager.dll", RevitIniFile.GetStringFromIni("ExternalCommands", "ECAssembly2", file));
            }
            Assert.Equal("1033", Value("TrussLanguage"));
            Assert.Equal("CAD Host 2009", Value("InstalledVersion_1"));
            Assert.Equal("15.170", Value("ProductVersion"));
            Assert.False(File.Exists(Path.Combine(product, "JalranixLicense.ini")));
        }

        [Fact]
        public void UninstallRemovesTheCommandsAndTheKeyAndSaysSo()
        {
            // Puts the add-in command into both ini copies and records an installed version, so
            // that uninstall has something to remove.
            RevitIniFile.AddCommand(ini, "Add-In Manager", "AddInManager.CAddInManager", product + "\\AddInManager.dll", "manager", true);
            RevitIniFile.AddCommand(userCopy, "Add-In Manager", "AddInManager.CAddInManager", product + "\\AddInManager.dll", "manager", true);
            RegistryInfo.AddValueToTrussBuilderKey("InstalledVersion_3", "CAD Host 2009");
            string shown = null;
            WithForms(() => new InstallerLibrary2().Uninstall(new Hashtable()),
                form => { shown = string.Join(" ", FieldTexts(form)); form.Close(); });
            Assert.Contains("was removed", shown);
            // Removing the command must restore each file to exactly its starting text.
            Assert.Equal(Settings, File.ReadAllText(ini));
            Assert.Equal(Settings, File.ReadAllText(userCopy));
            Assert.Null(Registry.LocalMachine.OpenSubKey(ProductKey));
        }

        [Fact]
        public void RollbackClosesTheWizardAsCancelledAndCleansUp()
        {
            File.Delete(Path.Combine(product, "JalranixLicense.ini"));
            InstallerLibrary2 installer = new InstallerLibrary2();
            Hashtable state = new Hashtable();
            string country = null;
            // Closing the wizard as cancelled makes Install throw, so the test expects an
            // InstallException.
            Assert.Throws<InstallException>(() => WithForms(() => installer.Install(state),
                form => Click(form, "NextButtonVersion"),
                form =>
                {
                    country = Field<ComboBox>(form, "CountrySeleceComboBox").Text;
                    // as the installer host does: the before-rollback event, then Rollback
                    typeof(Installer).GetMethod("OnBeforeRollback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(installer, new object[] { state });
                    installer.Rollback(state);
                }));
            Assert.Equal("United States", country);
            Assert.Equal(Settings, File.ReadAllText(ini));
            Assert.Null(Registry.LocalMachine.OpenSubKey(ProductKey));
        }

        [Fact]
        public void CancelAsksAndAborts()
        {
            // Cancel opens a confirmation dialog and Yes confirms it; the exception message is
            // checked below.
            InstallException cancelled = Assert.Throws<InstallException>(() => WithForms(() => new InstallerLibrary2().Install(new Hashtable()),
                form => Click(form, "VER_Cancel"),
                form => ClickText(form, "Yes")));
            Assert.Equal("The installation was cancelled.", cancelled.Message);
            Assert.Equal(Settings, File.ReadAllText(ini));
        }

        [Fact]
        public void NoInstalledHostVersionSaysSoAndAborts()
        {
            // The constructor has already set aside every other entry, so this leaves no installed
            // host version at all.
            Registry.LocalMachine.DeleteSubKeyTree(HostKey);
            string shown = null;
            Assert.Throws<InstallException>(() => WithForms(() => new InstallerLibrary2().Install(new Hashtable()),
                form => { shown = string.Join(" ", FieldTexts(form)); form.Close(); }));
            Assert.Contains("No host version that Truss Builder needs", shown);
        }
    }
}
