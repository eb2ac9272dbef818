/*
 * Keeps one macro module's state in memory and mirrors each change to two files in the module's
 * own folder: a key=value properties file and a generated C# or VB source stub with one empty
 * parameterless method per macro. One constructor creates a new module and writes both files; the
 * other rebuilds the state from the properties file alone. Each change goes through Save, which
 * rewrites both files in full. Opening, showing and closing the module is left to the macro IDE,
 * addressed by folder path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.Tools.Applications.DesignTime;

namespace VSTA
{
    /// <summary>
    /// A macro module: a folder named after the module under its hookup's folder, holding the
    /// module's source (C# or VB, one parameterless public method a macro) and a properties file
    /// with its language, description, history date and macros with their descriptions.
    /// </summary>
    public class Module : IDisposable
    {
        private Hookup m_hookup;
        private string m_moduleName;
        private bool m_isCSharp;
        private string m_description;
        private DateTime m_histDate;
        /// <summary>
        /// Name and description pairs in insertion order, which Save keeps for the Macro lines and
        /// methods; lookups ignore case.
        /// </summary>
        private List<KeyValuePair<string, string>> m_macros = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// New module: creates its folder and files.
        /// </summary>
        public Module(Hookup hookup, string moduleName, bool isCSharp, string moduleDesc)
        {
            m_hookup = hookup;
            m_moduleName = moduleName;
            // Refuses an existing folder, so a new module does not overwrite files already there.
            if (Directory.Exists(ModuleFolder))
                throw new IOException(ModuleFolder + " exists");
            m_isCSharp = isCSharp;
            // Save passes the description to OneLine, which calls Replace, so null is stored as an
            // empty string.
            m_description = moduleDesc ?? "";
            m_histDate = DateTime.Now;
            Directory.CreateDirectory(ModuleFolder);
            Save();
        }

        /// <summary>
        /// Existing module, read from its folder.
        /// </summary>
        public Module(Hookup hookup, string moduleFolderName)
        {
            m_hookup = hookup;
            // The folder name doubles as the module name, so the properties file is read from
            // Name\Name.module.
            m_moduleName = moduleFolderName;
            // Unrecognised keys are skipped and missing ones leave field defaults, so a file
            // without Language loads as VB and one without Description leaves it null.
            foreach (string line in File.ReadAllLines(PropertiesFile))
            {
                int equal = line.IndexOf('=');
                // Every line needs an '=': it splits at the first one, so 'Description=a=b' gives
                // value a=b, while a line without '=' makes Substring throw.
                string key = line.Substring(0, equal), value = line.Substring(equal + 1);
                // Macro values split at the first '|', e.g. 'Run|Copies x' gives name Run and
                // description 'Copies x'; HistDate is parsed invariantly to match Save's
                // round-trip format.
                if (key == "Language")
                    m_isCSharp = value == "CSharp";
                else if (key == "Description")
                    m_description = value;
                else if (key == "HistDate")
                    m_histDate = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else if (key == "Macro")
                    m_macros.Add(new KeyValuePair<string, string>(value.Substring(0, value.IndexOf('|')), value.Substring(value.IndexOf('|') + 1)));
            }
        }

        public string ModuleName
        {
            get { return m_moduleName; }
        }

        public string ModuleFolder
        {
            get { return Path.Combine(m_hookup.HookupFolder, m_moduleName); }
        }

        public bool IsCSharp
        {
            get { return m_isCSharp; }
        }

        public string Description
        {
            get { return m_description; }
        }

        public DateTime HistDate
        {
            get { return m_histDate; }
        }

        public List<string> MacroNames
        {
            // A new list each call; changing it does not change the module's macros.
            get { return m_macros.ConvertAll(macro => macro.Key); }
        }

        public string GetMacroDescription(string macroName)
        {
            int index = IndexOfMacro(macroName);
            return index < 0 ? null : m_macros[index].Value;
        }

        public bool IsIDEVisible
        {
            get { return MacroIde.IsModuleOpen(ModuleFolder); }
        }

        private string PropertiesFile
        {
            // Module Tools keeps Tools\Tools.module beside Tools\Tools.cs or Tools\Tools.vb.
            get { return Path.Combine(ModuleFolder, m_moduleName + ".module"); }
        }

        private string SourceFile
        {
            get { return Path.Combine(ModuleFolder, m_moduleName + (m_isCSharp ? ".cs" : ".vb")); }
        }

        public bool EditModule()
        {
            MacroIde.OpenModule(ModuleFolder);
            return true;
        }

        public bool SetModuleProperties(string moduleDesc)
        {
            m_description = moduleDesc ?? "";
            Save();
            return true;
        }

        /// <summary>
        /// Opens the macro in the IDE, creating it first when it does not exist.
        /// </summary>
        public bool EditMacro(string macroName)
        {
            // An unknown name is first added with an empty description and saved, so the IDE opens
            // a method present in the source.
            if (!IsMacroNameExisted(macroName) && !NewMacro(macroName, ""))
                return false;
            MacroIde.OpenMacro(ModuleFolder, macroName);
            return true;
        }

        public bool NewMacro(string macroName, string macroDesc)
        {
            // The check ignores case, so 'run' is refused when 'Run' exists.
            if (IsMacroNameExisted(macroName))
                return false;
            m_macros.Add(new KeyValuePair<string, string>(macroName, macroDesc ?? ""));
            Save();
            return true;
        }

        public bool DeleteMacro(string macroName)
        {
            int index = IndexOfMacro(macroName);
            if (index < 0)
                return false;
            m_macros.RemoveAt(index);
            Save();
            return true;
        }

        public bool SetMacroProperties(string macroName, string macroDesc)
        {
            int index = IndexOfMacro(macroName);
            if (index < 0)
                return false;
            // KeyValuePair cannot be changed in place, so the entry is replaced, keeping the
            // stored name's casing.
            m_macros[index] = new KeyValuePair<string, string>(m_macros[index].Key, macroDesc ?? "");
            Save();
            return true;
        }

        /// <summary>
        /// Macro names are compared ignoring case.
        /// </summary>
        public bool IsMacroNameExisted(string macroName)
        {
            return IndexOfMacro(macroName) >= 0;
        }

        public void UpdateModuleHistDate()
        {
            m_histDate = DateTime.Now;
            Save();
        }

        /// <summary>
        /// The native element that stores a document's macros; application modules have none.
        /// </summary>
        internal unsafe APIVSTAMacroElem* getVSTAMacroElement()
        {
            DocHookup docHookup = m_hookup as DocHookup;
            // Only document modules have a macro element; application modules yield null.
            return docHookup == null ? null : NativeMethods.ADocument_getVSTAMacroElem(docHookup.getADocument());
        }

        public void Dispose()
        {
            MacroIde.CloseModule(ModuleFolder);
        }

        private int IndexOfMacro(string macroName)
        {
            return m_macros.FindIndex(macro => string.Equals(macro.Key, macroName, StringComparison.OrdinalIgnoreCase));
        }

        private static string OneLine(string text)
        {
            // Keeps text on one line so it cannot break a properties line or the single-line
            // summary comment.
            return text.Replace('\r', ' ').Replace('\n', ' ');
        }

        private void Save()
        {
            StringBuilder properties = new StringBuilder();
            properties.AppendLine("Language=" + (m_isCSharp ? "CSharp" : "VisualBasic"));
            properties.AppendLine("Description=" + OneLine(m_description));
            properties.AppendLine("HistDate=" + m_histDate.ToString("o"));
            StringBuilder source = new StringBuilder();
            // Opens a namespace named after the module holding a partial ThisModule class; the
            // closing lines come after the macro loop.
            source.AppendLine(m_isCSharp ? "namespace " + m_moduleName + "\n{\n    public partial class ThisModule\n    {" : "Namespace " + m_moduleName + "\n    Public Partial Class ThisModule");
            foreach (KeyValuePair<string, string> macro in m_macros)
            {
                properties.AppendLine("Macro=" + macro.Key + "|" + OneLine(macro.Value));
                source.AppendLine((m_isCSharp ? "        /// " : "        ''' ") + "<summary>" + OneLine(macro.Value) + "</summary>");
                source.AppendLine(m_isCSharp ? "        public void " + macro.Key + "()\n        {\n        }" : "        Public Sub " + macro.Key + "()\n        End Sub");
            }
            source.AppendLine(m_isCSharp ? "    }\n}" : "    End Class\nEnd Namespace");
            File.WriteAllText(PropertiesFile, properties.ToString());
            // AppendLine adds Environment.NewLine while the templates embed '\n', so line endings
            // are unified to '\n'.
            File.WriteAllText(SourceFile, source.ToString().Replace("\r\n", "\n"));
        }
    }
}
