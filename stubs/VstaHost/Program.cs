// Runner standing in for the CAD host's native side of the macro hookup: creates the application
// hookup and document hookups through HookupMgr over the folders given, then carries out commands
// (from the command line, else standard input, one a line) and prints each result.
//   VstaHost APP_FOLDER [DOC=FOLDER ...] ["command" ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualStudio.Tools.Applications.DesignTime;
using VSTA;

namespace VstaHost
{
    unsafe class Program
    {
        [DllImport("HostNative")] static extern IntPtr HostDocument_new();
        [DllImport("HostNative")] static extern void HostDocument_set(IntPtr document, bool workshared, bool checkedOut);
        [DllImport("HostNative")] static extern bool HostDocument_isModified(IntPtr document);
        [DllImport("HostNative")] static extern IntPtr ValueBox_new();
        [DllImport("HostNative")] static extern int ValueBox_format(IntPtr box, StringBuilder text, int size);

        static readonly Dictionary<string, Hookup> hookups = new Dictionary<string, Hookup>();
        static readonly Dictionary<string, IntPtr> documents = new Dictionary<string, IntPtr>();
        static readonly Dictionary<string, bool[]> documentStates = new Dictionary<string, bool[]>();

        static void Main(string[] args)
        {
            List<string> commands = new List<string>();
            hookups["app"] = HookupMgr.GetInstance().CreateAppHookup(new Autodesk.Revit.Application(), Path.GetFullPath(args[0]));
            for (int i = 1; i < args.Length; i++)
            {
                int equal = args[i].IndexOf('=');
                if (equal > 0 && !args[i].Contains(" "))
                {
                    string name = args[i].Substring(0, equal);
                    documents[name] = HostDocument_new();
                    documentStates[name] = new bool[2];
                    hookups[name] = HookupMgr.GetInstance().CreateDocHookup(new Autodesk.Revit.Document(name), Path.GetFullPath(args[i].Substring(equal + 1)), (ADocument*)documents[name]);
                }
                else
                    commands.Add(args[i]);
            }
            if (commands.Count == 0)
                for (string line; (line = Console.ReadLine()) != null; )
                    commands.Add(line);
            foreach (string command in commands)
                if (command.Trim().Length > 0)
                    Console.WriteLine("> " + command + "\n" + Run(command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
        }

        static string Rest(string[] words, int from)
        {
            return from < words.Length ? string.Join(" ", words, from, words.Length - from) : "";
        }

        static string Run(string[] w)
        {
            Hookup hookup = w.Length > 1 && hookups.ContainsKey(w[1]) ? hookups[w[1]] : null;
            UserInputStatus status;
            switch (w[0])
            {
                case "list":
                    StringBuilder list = new StringBuilder();
                    foreach (Module module in hookup.Modules)
                    {
                        list.AppendLine(module.ModuleName + " (" + (module.IsCSharp ? "C#" : "VB") + ") " + module.Description);
                        foreach (string macro in module.MacroNames)
                            list.AppendLine("  " + macro + " " + module.GetMacroDescription(macro));
                    }
                    return list.ToString().TrimEnd();
                case "newmodule": return hookup.NewModule(w[2], w[3] != "vb", Rest(w, 4)).ToString();
                case "deletemodule": return hookup.DeleteModule(w[2]).ToString();
                case "describemodule": return hookup.SetModuleProperties(w[2], Rest(w, 3)).ToString();
                case "editmodule": return hookup.EditModule(w[2]) + " " + string.Join(", ", MacroIde.Requests);
                case "newmacro": return hookup.NewMacro(w[2], w[3], Rest(w, 4)).ToString();
                case "deletemacro": return hookup.DeleteMacro(w[2], w[3]).ToString();
                case "describemacro": return hookup.SetMacroProperties(w[2], w[3], Rest(w, 4)).ToString();
                case "editmacro": return hookup.EditMacro(w[2], w[3]) + " " + string.Join(", ", MacroIde.Requests);
                case "checkmodule":
                    hookup.CheckUserInputForModuleName(w[2], w.Length < 4 || w[3] != "vb", &status);
                    return (*(UserInputStatusInt*)&status).ToString();
                case "checkmacro":
                    return hookup.CheckUserInputForMacroName(w[2], w[3], &status) ? (*(UserInputStatusInt*)&status).ToString() : "no such module";
                case "security":
                    Environment.SetEnvironmentVariable("MACRO_SECURITY", w[1]);
                    return "permitted: " + Module1.IsSecurityPermitted();
                case "enabled": return Module1.vstaIsEnabled().ToString();
                case "worksharing":
                case "checkout":
                    documentStates[w[1]][w[0] == "worksharing" ? 0 : 1] = w[2] == "on" || w[2] == "yes";
                    HostDocument_set(documents[w[1]], documentStates[w[1]][0], documentStates[w[1]][1]);
                    return "ok";
                case "modified": return HostDocument_isModified(documents[w[1]]).ToString();
                case "hasmacros": return Module1.vstaHasMacros((MFCDoc*)documents[w[1]]).ToString();
                case "ideopened":
                    hookup.updateModulesWithIDEOpened();
                    return "ok";
                case "stopdebugging":
                    Module1.vstaStopDebugging();
                    return string.Join(", ", MacroIde.Requests);
                case "data":
                    IntPtr box = ValueBox_new();
                    Module1.vstaGetHookupDatas((ValueBox*)box);
                    StringBuilder text = new StringBuilder(8192);
                    ValueBox_format(box, text, text.Capacity);
                    return text.ToString().TrimEnd();
                default: return "unknown command";
            }
        }
    }
}
