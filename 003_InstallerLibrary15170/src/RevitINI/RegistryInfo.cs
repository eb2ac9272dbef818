using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace RevitINI
{
    /// <summary>
    /// The installer's registry work: the product's own key, the installed host versions and the
    /// folders they live in. Every folder returned ends in a backslash.
    /// </summary>
    public class RegistryInfo
    {
        private const string TrussBuilderKey = @"SOFTWARE\TrussBuilder";
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string VirtualStore = @"AppData\Local\VirtualStore\";

        public static string GetParaFromTrussBuilderRegKey(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(TrussBuilderKey))
            {
                return null == key ? null : (string)key.GetValue(name);
            }
        }

        public static void AddValueToTrussBuilderKey(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(TrussBuilderKey))
            {
                key.SetValue(name, value);
            }
        }

        public static void DeleteTrussBuilderRegKey()
        {
            Registry.LocalMachine.DeleteSubKeyTree(TrussBuilderKey, false);
        }

        /// <summary>
        /// Product name to install folder, for each of the given products that the registry's
        /// installed-programs list records.
        /// </summary>
        public static Hashtable GetInstallPath(List<string> products)
        {
            Hashtable installPaths = new Hashtable();
            using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(UninstallKey))
            {
                if (null == uninstall)
                    return installPaths;
                foreach (string name in uninstall.GetSubKeyNames())
                    using (RegistryKey program = uninstall.OpenSubKey(name))
                    {
                        string displayName = program.GetValue("DisplayName") as string;
                        string location = program.GetValue("InstallLocation") as string;
                        if (null != displayName && !string.IsNullOrEmpty(location) && products.Contains(displayName) && !installPaths.ContainsKey(displayName))
                            installPaths.Add(displayName, WithBackslash(location));
                    }
            }
            return installPaths;
        }

        /// <summary>
        /// The product names recorded as InstalledVersion_N values.
        /// </summary>
        public static ArrayList GetInstalledVersionName()
        {
            ArrayList names = new ArrayList();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(TrussBuilderKey))
            {
                if (null != key)
                    foreach (string name in key.GetValueNames())
                        if (name.StartsWith("InstalledVersion_"))
                            names.Add(key.GetValue(name));
            }
            return names;
        }

        /// <summary>
        /// Each user's virtualised copy of the folder (under the user's AppData\Local\VirtualStore)
        /// that exists.
        /// </summary>
        public static List<string> GetVirtualPaths(string folder)
        {
            List<string> paths = new List<string>();
            string relative = folder.Substring(Path.GetPathRoot(folder.Replace('\\', Path.DirectorySeparatorChar)).Length).TrimStart('\\', '/');
            string users = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            foreach (string user in Directory.GetDirectories(users))
            {
                string copy = WithBackslash(user + "\\" + VirtualStore + relative);
                if (Directory.Exists(copy))
                    paths.Add(copy);
            }
            return paths;
        }

        public static List<InstallMap> CreateInstallMapList(Hashtable products)
        {
            List<InstallMap> maps = new List<InstallMap>();
            foreach (DictionaryEntry product in products)
                maps.Add(new InstallMap((string)product.Key, (string)product.Value));
            return maps;
        }

        private static string WithBackslash(string folder)
        {
            return folder.EndsWith("\\") ? folder : folder + "\\";
        }
    }

    /// <summary>
    /// One installed host version in the version grid, which binds these properties by name.
    /// </summary>
    public class InstallMap
    {
        public InstallMap(string productName, string location)
        {
            IsSelected = true;
            ProductName = productName;
            Location = location;
        }

        public bool IsSelected { get; set; }
        public string ProductName { get; private set; }
        public string Location { get; private set; }
    }

    /// <summary>
    /// A country of the licence list and its licence file; the combo box shows the country name.
    /// </summary>
    public class CountryInfo
    {
        public string CountryName;
        public string LanguageFile;
        public int LCID;
        public string LCIDHex;

        public override string ToString()
        {
            return CountryName;
        }
    }
}
