/*
 * Tests the macro hookup classes over fresh temporary folders, and the host entry points on a
 * native library. An application hookup creates C# or VB modules and their macros, writing source
 * into one folder per module; a second hookup over the same folder reloads them, which is how
 * persistence is checked. Name checks write their status through a pointer, which is read back as
 * the int enum. Document hookups take a native document whose workshared and checked-out flags
 * decide whether edits are allowed. The last test runs a separate host process so that a failed
 * load happens there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.Revit;
using Microsoft.VisualStudio.Tools.Applications.DesignTime;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using VSTA;
using Xunit;
using Module = VSTA.Module;

namespace Tests
{
    /// <summary>
    /// Part 007 through the hookup classes over temporary folders, and the host entry points on
    /// the native host stand-in.
    /// </summary>
    public unsafe class VstaTests
    {
        /// <summary>
        /// Native helpers create a document and set its workshared and checked-out flags, report
        /// whether it was modified, and create a value box and format it into a caller-sized
        /// buffer.
        /// </summary>
        [DllImport("HostNative")] static extern IntPtr HostDocument_new();
        [DllImport("HostNative")] static extern void HostDocument_set(IntPtr document, bool workshared, bool checkedOut);
        [DllImport("HostNative")] static extern bool HostDocument_isModified(IntPtr document);
        [DllImport("HostNative")] static extern IntPtr ValueBox_new();
        [DllImport("HostNative")] static extern int ValueBox_format(IntPtr box, StringBuilder text, int size);

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "vsta-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        static AppHookup NewAppHookup(string folder)
        {
            // UpdateModules loads whatever modules the folder already holds, so calling this again
            // on a used folder reloads them.
            AppHookup hookup = new AppHookup(new Application(), folder);
            hookup.UpdateModules();
            return hookup;
        }

        /// <summary>
        /// The return value only says whether the check ran; the result is written through the
        /// pointer and read back as UserInputStatusInt.
        /// </summary>
        static UserInputStatusInt CheckModule(Hookup hookup, string name, bool isCSharp)
        {
            UserInputStatus status;
            Assert.True(hookup.CheckUserInputForModuleName(name, isCSharp, &status));
            return *(UserInputStatusInt*)&status;
        }

        static UserInputStatusInt CheckMacro(Hookup hookup, string module, string name)
        {
            UserInputStatus status;
            Assert.True(hookup.CheckUserInputForMacroName(module, name, &status));
            return *(UserInputStatusInt*)&status;
        }

        [Fact]
        public void ModulesAndMacrosPersistAndLoadAgain()
        {
            string folder = NewFolder();
            AppHookup hookup = NewAppHookup(folder);
            Assert.True(hookup.NewModule("Walls", true, "wall tools"));
            Assert.True(hookup.NewModule("Doors", false, "door tools"));
            // Creating an existing module fails, and creating macro "count" next to "Count" fails
            // too, so macro names compare without case.
            Assert.False(hookup.NewModule("Walls", true, "again"));
            Assert.True(hookup.NewMacro("Walls", "Count", "counts"));
            Assert.True(hookup.NewMacro("Walls", "Tag", "tags"));
            Assert.False(hookup.NewMacro("Walls", "count", "twice"));
            Assert.True(hookup.SetMacroProperties("Walls", "Tag", "tags walls"));
            Assert.True(hookup.SetModuleProperties("Doors", "all doors"));
            string source = File.ReadAllText(Path.Combine(folder, "Walls", "Walls.cs"));
            Assert.Contains("public void Count()", source);
            Assert.Contains("public void Tag()", source);
            // The VB module's source file begins with its Namespace line.
            Assert.StartsWith("Namespace Doors", File.ReadAllText(Path.Combine(folder, "Doors", "Doors.vb")));

            AppHookup reloaded = NewAppHookup(folder);
            Module walls = reloaded.GetModule("Walls");
            // Macros come back in the order they were created.
            Assert.Equal(new[] { "Count", "Tag" }, walls.MacroNames);
            Assert.Equal("tags walls", walls.GetMacroDescription("Tag"));
            Assert.Equal("all doors", reloaded.GetModule("Doors").Description);
            Assert.False(reloaded.GetModule("Doors").IsCSharp);

            Assert.True(reloaded.DeleteMacro("Walls", "Tag"));
            // A second delete returns false, and deleting a module also removes its folder.
            Assert.False(reloaded.DeleteMacro("Walls", "Tag"));
            Assert.True(reloaded.DeleteModule("Doors"));
            Assert.False(Directory.Exists(Path.Combine(folder, "Doors")));
            Assert.False(reloaded.DeleteModule("Doors"));
            Assert.Equal(new[] { "Count" }, NewAppHookup(folder).GetModule("Walls").MacroNames);

            // disposing releases the native copy of the module and macro names
            Assert.True(reloaded.GetHookupData() != null);
            reloaded.Dispose();
            // Reads the private list m_hookupDataMemory by reflection and expects it to be empty
            // after Dispose.
            Assert.Empty((System.Collections.Generic.List<IntPtr>)typeof(Hookup).GetField("m_hookupDataMemory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(reloaded));
        }

        [Fact]
        public void EditOpensTheModuleOrMacroAndCreatesAMissingMacro()
        {
            AppHookup hookup = NewAppHookup(NewFolder());
            hookup.NewModule("Walls", true, "");
            string moduleFolder = hookup.GetModule("Walls").ModuleFolder;
            Assert.False(hookup.GetModule("Walls").IsIDEVisible);
            // Editing a macro that does not exist creates it and asks the IDE to show it; the
            // lookup below passes with a lower-case name.
            Assert.True(hookup.EditMacro("Walls", "Fresh"));
            Assert.Contains("show Fresh", MacroIde.Requests);
            Assert.True(hookup.GetModule("Walls").IsMacroNameExisted("fresh"));
            Assert.True(hookup.EditModule("Walls"));
            Assert.Contains("open " + moduleFolder, MacroIde.Requests);
            // Opening a module asks the IDE to open its folder and marks the module as visible in
            // the IDE.
            Assert.True(hookup.GetModule("Walls").IsIDEVisible);
            Assert.False(hookup.EditModule("Missing"));
        }

        [Fact]
        public void NameChecks()
        {
            string folder = NewFolder();
            AppHookup hookup = NewAppHookup(folder);
            hookup.NewModule("Walls", true, "");
            hookup.NewMacro("Walls", "Count", "");
            // The allowed name length depends on the folder length; for a 49-character folder,
            // (260 - 91 - 49) / 4 = 30, so 30 characters pass and 31 give FILENAMETOOLONG.
            int longest = (260 - 91 - folder.Length) / 4;
            Assert.Equal(UserInputStatusInt.NOERROR, CheckModule(hookup, new string('a', longest), true));
            Assert.Equal(UserInputStatusInt.FILENAMETOOLONG, CheckModule(hookup, new string('a', longest + 1), true));
            Assert.Equal(UserInputStatusInt.INVALIDIDENTIFIER, CheckModule(hookup, "1x", true));
            // "Next" is a keyword in VB but not in C#, so it is valid only for a C# module.
            Assert.Equal(UserInputStatusInt.NOERROR, CheckModule(hookup, "Next", true));
            Assert.Equal(UserInputStatusInt.INVALIDIDENTIFIER, CheckModule(hookup, "Next", false));
            // Module names compare without case, so "wALLS" collides with "Walls".
            Assert.Equal(UserInputStatusInt.MODULENAMEEXISTED, CheckModule(hookup, "wALLS", true));
            Assert.Equal(UserInputStatusInt.MACRONAMEEXISTED, CheckMacro(hookup, "Walls", "COUNT"));
            Assert.Equal(UserInputStatusInt.INVALIDIDENTIFIER, CheckMacro(hookup, "Walls", "a b"));
            Assert.Equal(UserInputStatusInt.NOERROR, CheckMacro(hookup, "Walls", "Tag"));
            UserInputStatus status;
            // The check returns false for a module that does not exist.
            Assert.False(hookup.CheckUserInputForMacroName("Missing", "Tag", &status));
        }

        [Fact]
        public void ServiceProviderHandsOutHostObjectAndTypeMap()
        {
            Application application = new Application();
            AppHookup hookup = new AppHookup(application, NewFolder());
            // The item provider returns the same application for any name; the type map translates
            // names both ways and returns null for types or names it does not map.
            IHostItemProvider items = (IHostItemProvider)hookup.ServiceProvider.GetService(typeof(IHostItemProvider));
            Assert.Same(application, items.GetHostObject(typeof(Application), "any"));
            ITypeMapProvider map = (ITypeMapProvider)hookup.ServiceProvider.GetService(typeof(ITypeMapProvider));
            Assert.Equal("Autodesk.Revit.Document", map.GetCanonicalNameForType(typeof(Document)));
            Assert.Equal(typeof(Application), map.GetTypeForCanonicalName("Autodesk.Revit.Application"));
            Assert.Null(map.GetCanonicalNameForType(typeof(string)));
            Assert.Null(map.GetTypeForCanonicalName("Autodesk.Revit.Element"));
        }

        [Fact]
        public void WorksharedDocumentEditsNeedTheElementCheckedOut()
        {
            string folder = NewFolder();
            AppHookup seed = NewAppHookup(folder);
            seed.NewModule("Rooms", true, "");
            IntPtr document = HostDocument_new();
            HostDocument_set(document, true, false);
            // A workshared document that is not checked out must refuse the new macro, stay
            // unmodified and report no macros; once it is checked out, all three flip.
            DocHookup hookup = HookupMgr.GetInstance().CreateDocHookup(new Document("Plan"), folder, (ADocument*)document);
            Assert.False(hookup.NewMacro("Rooms", "Area", ""));
            Assert.False(HostDocument_isModified(document));
            Assert.False(Module1.vstaHasMacros((MFCDoc*)document));
            HostDocument_set(document, true, true);
            Assert.True(hookup.NewMacro("Rooms", "Area", ""));
            Assert.True(HostDocument_isModified(document));
            Assert.True(Module1.vstaHasMacros((MFCDoc*)document));

            DateTime before = hookup.GetModule("Rooms").HistDate;
            // The 20 ms pause lets HistDate move forward measurably once the module is edited and
            // refreshed.
            System.Threading.Thread.Sleep(20);
            hookup.EditModule("Rooms");
            hookup.updateModulesWithIDEOpened();
            Assert.True(hookup.GetModule("Rooms").HistDate > before);
        }

        [Fact]
        public void HostEntryPoints()
        {
            // MACRO_SECURITY "Lowest" denies macros, while "Low", "3" and no variable at all
            // permit them.
            Environment.SetEnvironmentVariable("MACRO_SECURITY", "Lowest");
            Assert.False(Module1.IsSecurityPermitted());
            Environment.SetEnvironmentVariable("MACRO_SECURITY", "Low");
            Assert.True(Module1.IsSecurityPermitted());
            Environment.SetEnvironmentVariable("MACRO_SECURITY", "3");
            Assert.True(Module1.IsSecurityPermitted());
            Environment.SetEnvironmentVariable("MACRO_SECURITY", null);
            Assert.True(Module1.IsSecurityPermitted());

            Module1.vstaStopDebugging();
            Assert.Contains("stop debugging", MacroIde.Requests);

            string folder = NewFolder();
            AppHookup hookup = HookupMgr.GetInstance().CreateAppHookup(new Application(), folder);
            Assert.True(Module1.vstaIsEnabled());
            hookup.NewModule("Walls", true, "");
            hookup.NewMacro("Walls", "Count", "");
            hookup.NewMacro("Walls", "Tag", "");
            hookup.NewModule("Doors", false, "");
            IntPtr box = ValueBox_new();
            // Fills the native box with every module and its macros; the formatted first line
            // lists them as "Module: Macro, Macro; Module:".
            Module1.vstaGetHookupDatas((ValueBox*)box);
            StringBuilder text = new StringBuilder(8192);
            ValueBox_format(box, text, text.Capacity);
            Assert.Contains("Walls: Count, Tag; Doors:", text.ToString().Split('\n')[0]);
        }

        [Fact]
        public void HookupIsDisabledByAnExceptionWhileLoading()
        {
            string folder = NewFolder();
            // The folder contains a subfolder that is not a valid module, so loading throws. The
            // runner gets the folder and the "enabled" request, echoes "> enabled" and then prints
            // False, because the hookup reports itself disabled.
            Directory.CreateDirectory(Path.Combine(folder, "NotAModule"));
            string runner = Path.Combine(Path.GetDirectoryName(typeof(VstaTests).Assembly.Location), "VstaHost.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + runner + "\" \"" + folder + "\" enabled") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal("> enabled\nFalse", output.Trim());
            }
        }
    }
}
