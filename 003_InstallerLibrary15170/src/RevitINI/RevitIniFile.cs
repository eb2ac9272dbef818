using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace RevitINI
{
    /// <summary>
    /// One entry of the configuration: name, class name, assembly and description.
    /// </summary>
    public class ExtCommand
    {
        public string[] param = new string[4];
    }

    /// <summary>
    /// The configuration file and the host's settings files (Revit.ini). Throughout, the bool
    /// says which of the two kinds of entry is meant: true an external command (section
    /// ExternalCommands: ECName/ECClassName/ECAssembly/ECDescription N and ECCount), false an
    /// external application (section ExternalApplications: EAClassName/EAAssembly N and EACount).
    /// </summary>
    public class RevitIniFile
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileStringW(string section, string key, string defaultValue, StringBuilder returnedString, int size, string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool WritePrivateProfileString(string section, string key, string value, string fileName);

        private string m_configPath;
        private bool m_isCommand;

        public RevitIniFile(string configPath, bool isCommand)
        {
            m_configPath = configPath;
            m_isCommand = isCommand;
        }

        public static string GetStringFromIni(string section, string key, string file)
        {
            StringBuilder value = new StringBuilder(1024);
            GetPrivateProfileStringW(section, key, "", value, value.Capacity, file);
            return value.ToString();
        }

        public static int GetIntegralFromIni(string section, string key, string file)
        {
            int value;
            return int.TryParse(GetStringFromIni(section, key, file), out value) ? value : 0;
        }

        /// <summary>
        /// The configuration's entries of this kind: section ExternalCommands or
        /// ExternalApplications with Count and Name/ClassName/Assembly/Description N.
        /// </summary>
        public List<ExtCommand> GetCommands()
        {
            List<ExtCommand> commands = new List<ExtCommand>();
            string section = Section(m_isCommand);
            int count = GetIntegralFromIni(section, "Count", m_configPath);
            for (int i = 1; i <= count; i++)
            {
                ExtCommand command = new ExtCommand();
                string[] keys = { "Name", "ClassName", "Assembly", "Description" };
                for (int k = 0; k < keys.Length; k++)
                    command.param[k] = GetStringFromIni(section, keys[k] + i, m_configPath);
                commands.Add(command);
            }
            return commands;
        }

        private static string Section(bool isCommand)
        {
            return isCommand ? "ExternalCommands" : "ExternalApplications";
        }

        private static string CountKey(bool isCommand)
        {
            return isCommand ? "ECCount" : "EACount";
        }

        private static string[] Keys(bool isCommand)
        {
            return isCommand ? new string[] { "ECName", "ECClassName", "ECAssembly", "ECDescription" } : new string[] { null, "EAClassName", "EAAssembly", null };
        }

        /// <summary>
        /// Appends the entry to the settings file after the last one, unless an entry with the same
        /// class and assembly is there.
        /// </summary>
        public static void AddCommand(string ini, string name, string className, string assembly, string description, bool isCommand)
        {
            string section = Section(isCommand);
            int count = GetIntegralFromIni(section, CountKey(isCommand), ini);
            if (0 != Find(ini, className, assembly, isCommand))
                return;
            string[] keys = Keys(isCommand);
            string[] values = { name, className, assembly, description };
            for (int k = 0; k < keys.Length; k++)
                if (null != keys[k])
                    WritePrivateProfileString(section, keys[k] + (count + 1), values[k], ini);
            WritePrivateProfileString(section, CountKey(isCommand), Convert.ToString(count + 1), ini);
        }

        /// <summary>
        /// Removes the entry with this class and assembly from the settings file; the entries after
        /// it move down one number.
        /// </summary>
        public static void RemoveCommand(string ini, string name, string className, string assembly, bool isCommand)
        {
            string section = Section(isCommand);
            int count = GetIntegralFromIni(section, CountKey(isCommand), ini);
            int found = Find(ini, className, assembly, isCommand);
            if (0 == found)
                return;
            string[] keys = Keys(isCommand);
            for (int i = found; i <= count; i++)
                foreach (string key in keys)
                    if (null != key)
                        WritePrivateProfileString(section, key + i, i < count ? GetStringFromIni(section, key + (i + 1), ini) : null, ini);
            WritePrivateProfileString(section, CountKey(isCommand), Convert.ToString(count - 1), ini);
        }

        private static int Find(string ini, string className, string assembly, bool isCommand)
        {
            string section = Section(isCommand);
            string[] keys = Keys(isCommand);
            int count = GetIntegralFromIni(section, CountKey(isCommand), ini);
            for (int i = 1; i <= count; i++)
                if (GetStringFromIni(section, keys[1] + i, ini) == className && GetStringFromIni(section, keys[2] + i, ini) == assembly)
                    return i;
            return 0;
        }
    }
}
