/*
 * Tests the add-in manager against a Revit.ini written beside the running executable. Each test
 * writes the settings with WriteIni or WriteSampleIni, then drives a DataManager or the manager's
 * Execute, and checks the file through IniValue or the manager's private controls. Calls that
 * block in a modal dialog go through WithForms, which runs the call while a timer feeds scripted
 * steps to whatever form is on top. Steps reach controls by private field name through Field and
 * Click, and a failure inside a step is rethrown once the call has returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AddInManager;
using Autodesk.Revit;
using Application = System.Windows.Forms.Application;
using Module = AddInManager.Module;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 001, through the manager's own classes; every test shares the settings file beside the
    /// running executable, so they stay in one class and run one after another.
    /// </summary>
    [Collection("Dialogs")]
    public class AddInManagerTests
    {
        static AddInManagerTests()
        {
            // the host's API assembly is loaded in the host before any command runs
            typeof(IExternalCommand).ToString();
        }

        static readonly string Folder = Path.GetDirectoryName(typeof(AddInManagerTests).Assembly.Location);
        static readonly string Plugin = Path.Combine(Folder, "SamplePlugin.dll");
        /// <summary>
        /// Taken from Application.ExecutablePath, the folder of the running process rather than of
        /// the test assembly, because that is where the host looks for its settings file.
        /// </summary>
        static readonly string Ini = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Revit.ini");

        static void WriteIni(params string[] lines)
        {
            // Lines are joined with CRLF and one more is appended, so the last line is terminated
            // too.
            File.WriteAllText(Ini, string.Join("\r\n", lines) + "\r\n");
        }

        static void WriteSampleIni()
        {
            // ECCount is 3 but four commands are written, so Beyond lies past the count, and entry
            // 1 names the manager itself. The read test expects only First and Second, which are
            // the two sample plug-in classes within the count.
            WriteIni("[ExternalCommands]", "ECCount=3",
                "ECName1=Manager", "ECClassName1=AddInManager.CAddInManager", "ECAssembly1=" + typeof(CAddInManager).Assembly.Location,
                "ECName2=First", "ECClassName2=SamplePlugin.SampleCommand", "ECAssembly2=" + Plugin, "ECDescription2=first one",
                "ECName3=Second", "ECClassName3=SamplePlugin.Other", "ECAssembly3=" + Plugin,
                "ECName4=Beyond", "ECClassName4=SamplePlugin.Beyond", "ECAssembly4=" + Plugin,
                "[ExternalApplications]", "EACount=1", "EAClassName1=SamplePlugin.SampleApplication", "EAAssembly1=" + Plugin);
        }

        static string IniValue(string section, string key)
        {
            StringBuilder value = new StringBuilder(1024);
            // Reads through the manager's own profile reader, so the test sees the file as the
            // manager would.
            Module.GetPrivateProfileString(section, key, "", value, 1024, Ini);
            return value.ToString();
        }

        /// <summary>
        /// Runs the action and, from a timer inside the modal loop it enters, applies one step a
        /// tick to the topmost open form; a form still open well after the last step is closed and
        /// fails the test.
        /// </summary>
        internal static void WithForms(Action action, params Action<Form>[] steps)
        {
            // Counts only ticks that found an open form; each such tick gets the next step index.
            int tick = 0;
            // Set on the UI thread by a failing step and checked after action returns, because an
            // exception left inside the timer's posted callback would not reach the test.
            Exception failure = null;
            // A Windows Forms timer ticks through the message loop, so it keeps running inside the
            // modal loop that action blocks in.
            using (Timer timer = new Timer { Interval = 300 })
            {
                timer.Tick += delegate
                {
                    // Nothing is open yet, so this tick is not counted as a step.
                    if (Application.OpenForms.Count == 0)
                        return;
                    // The last form in OpenForms is taken as the topmost, for example a message
                    // box opened over the manager.
                    Form form = Application.OpenForms[Application.OpenForms.Count - 1];
                    // Copied before posting, because tick moves on with the next tick before the
                    // posted delegate runs.
                    int step = tick++;
                    // posted, so that a step that opens a modal box does not hold up the timer
                    form.BeginInvoke((Action)delegate
                    {
                        try
                        {
                            // After the last step the extra ticks only count. With n steps, steps
                            // n to n+15 do nothing and step n+16 throws, about 17 ticks or some 5
                            // seconds at 300 ms.
                            if (step < steps.Length)
                                steps[step](form);
                            else if (step > steps.Length + 15)
                                throw new InvalidOperationException("a dialog stayed open: " + form.Text);
                        }
                        catch (Exception e)
                        {
                            // Only the latest failure is kept. Closing the form ends its modal
                            // loop, so action can return and the failure can be rethrown.
                            failure = e;
                            form.Close();
                        }
                    });
                };
                timer.Start();
                // Blocks until every modal loop it opens has closed, while the timer drives the
                // steps.
                action();
            }
            // Rethrown after the using block has disposed the timer, so no step runs after the
            // test ends.
            if (failure != null)
                throw failure;
        }

        internal static T Field<T>(object owner, string name)
        {
            // Looks only on the runtime type's own non-public instance fields. An unknown name
            // makes GetField return null, and GetValue then throws a NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        [Fact]
        public void ReadsSettingsGroupedByAssemblyWithoutTheManager()
        {
            WriteSampleIni();
            DataManager data = new DataManager();
            // The test relies on constructing a SaveCommand to load the settings into data. No
            // window is expected, since WithForms is not used.
            new SaveCommand(data);
            // A single group is expected: the manager entry and the entry past ECCount are left
            // out, and First and Second share SamplePlugin.dll. They appear in file order.
            ExternalCommands commands = Assert.Single(data.ExternalCommandsList);
            Assert.Equal(new[] { "SamplePlugin.SampleCommand", "SamplePlugin.Other" }, NodeNames(commands));
            Assert.Equal("SamplePlugin.SampleApplication", Assert.Single(NodeNames(Assert.Single(data.ExternalApplicationsList))));
        }

        static List<string> NodeNames(ExternalTools tools)
        {
            List<string> names = new List<string>();
            // Names are returned in tree order, so comparisons with arrays also check the order.
            foreach (ClassNode node in tools.ClassNodeList)
                names.Add(node.ClassName);
            return names;
        }

        [Fact]
        public void MissingSettingsFileShowsItsMessage()
        {
            // Tests share the file and their order is not fixed, so this removes whatever an
            // earlier test wrote.
            File.Delete(Ini);
            string shown = null;
            DataManager data = new DataManager();
            // The message appears as a modal form. Its string fields are gathered and the form is
            // closed to let the constructor return.
            WithForms(() => new SaveCommand(data), form => { shown = string.Join(" ", FieldTexts(form)); form.Close(); });
            Assert.Contains(ResManager.GetString("ID_EXCEPTION_INI_NO_EXIT"), shown);
            Assert.Empty(data.ExternalCommandsList);
        }

        internal static IEnumerable<string> FieldTexts(Form form)
        {
            // Yields "name=value" for each private string field of the form, so a message can be
            // matched whichever field holds it. A null field appears as "name=".
            foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                if (field.FieldType == typeof(string))
                    yield return field.Name + "=" + field.GetValue(form);
        }

        [Fact]
        public void LoadsAndUnloadsAPlugin()
        {
            DataManager data = new DataManager();
            LoadCommand load = new LoadCommand(data);
            string loaded = null;
            // On success the path that was actually loaded comes back through the ref argument.
            Assert.True(load.LoadFile(Plugin, ref loaded));
            // The sample plug-in holds both a command and an application class, and the test
            // expects Mixed for that.
            Assert.Equal(LoadCommand.Flags.Mixed, load.Flag);
            // SameFile is used because the returned path need not match Plugin character for
            // character.
            Assert.True(DataManager.SameFile(Plugin, loaded));
            Assert.Equal(new[] { "SamplePlugin.SampleCommand" }, NodeNames(data.GetExternalCommands(loaded)));
            Assert.Equal(new[] { "SamplePlugin.SampleApplication" }, NodeNames(data.GetExternalApplications(loaded)));

            // Unloading only the command group leaves the application group in place.
            Assert.True(new UnloadCommand(data, data.GetExternalCommands(loaded)).Do());
            Assert.Empty(data.ExternalCommandsList);
            Assert.Single(data.ExternalApplicationsList);

            string notLoaded = null;
            // Both a managed assembly without plug-in classes and a file that does not exist must
            // give false.
            Assert.False(new LoadCommand(data).LoadFile(Path.Combine(Folder, "xunit.assert.dll"), ref notLoaded));
            Assert.False(new LoadCommand(data).LoadFile(Path.Combine(Folder, "missing.dll"), ref notLoaded));
        }

        [Fact]
        public void SaveWritesTheManagerFirstAndSkipsUncheckedCommands()
        {
            WriteSampleIni();
            WithForms(() => ShowManager(),
                form =>
                {
                    TreeView tree = Field<TreeView>(form, "commandsTreeView");
                    tree.Focus();
                    // Selects the first command, so the name and description boxes edited in later
                    // steps belong to it.
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                },
                form => Field<TextBox>(form, "nametextBox").Focus(),
                form =>
                {
                    Field<TextBox>(form, "nametextBox").Text = "Edited";
                    Field<TextBox>(form, "descriptionTextBox").Focus();
                },
                form =>
                {
                    Field<TextBox>(form, "descriptionTextBox").Text = "edited description";
                    // the user unchecks the second command; its sibling stays checked
                    TreeNode second = Field<TreeView>(form, "commandsTreeView").Nodes[0].Nodes[1];
                    second.Checked = false;
                    // Calls the check handler as a mouse click on the box would, with ByMouse as
                    // the action.
                    form.GetType().GetMethod("commandsTreeView_AfterCheck", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(form, new object[] { null, new TreeViewEventArgs(second, TreeViewAction.ByMouse) });
                    Click(form, "saveButton");
                    // Cancel is clicked after Save to close the manager, so the assertions below
                    // see what Save wrote.
                    Click(form, "cancelButton");
                });

            // The count is 2, the manager plus the edited command. The unchecked Second is not
            // written, so no entry 3 exists, while the manager keeps slot 1.
            Assert.Equal("2", IniValue("ExternalCommands", "ECCount"));
            Assert.Equal("Manager", IniValue("ExternalCommands", "ECName1"));
            Assert.Equal("Edited", IniValue("ExternalCommands", "ECName2"));
            Assert.Equal("edited description", IniValue("ExternalCommands", "ECDescription2"));
            Assert.Equal("", IniValue("ExternalCommands", "ECClassName3"));
            Assert.Equal("1", IniValue("ExternalApplications", "EACount"));
            Assert.Equal("SamplePlugin.SampleApplication", IniValue("ExternalApplications", "EAClassName1"));

            DataManager reread = new DataManager();
            // Reading the file again must find only the still-checked SampleCommand in the plug-in
            // group.
            new SaveCommand(reread);
            Assert.Equal(new[] { "SamplePlugin.SampleCommand" }, NodeNames(Assert.Single(reread.ExternalCommandsList)));
        }

        [Fact]
        public void RunsTheSelectedCommandWithTheHostsData()
        {
            WriteSampleIni();
            string message = "";
            IExternalCommand.Result result = IExternalCommand.Result.Failed;
            WithForms(() => result = new CAddInManager().Execute(new ExternalCommandData(new Autodesk.Revit.Application()), ref message, new ElementSet()),
                form =>
                {
                    TreeView tree = Field<TreeView>(form, "commandsTreeView");
                    Assert.Equal("SamplePlugin.Other", tree.Nodes[0].Nodes[1].Text);
                    tree.Focus();
                    // Selects SampleCommand, the first node under the plug-in, after checking that
                    // Other is the second.
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                },
                // a real click moves focus onto the button first
                form => Field<Button>(form, "runButton").Focus(),
                form => Click(form, "runButton"));
            Assert.Equal(IExternalCommand.Result.Succeeded, result);
            // The plug-in's message reaches this caller through the manager's ref parameter.
            Assert.Equal("sample command ran", message);
        }

        static IExternalCommand.Result ShowManager()
        {
            string message = "";
            // Used where only the dialog steps matter; the caller ignores the result.
            return new CAddInManager().Execute(new ExternalCommandData(new Autodesk.Revit.Application()), ref message, new ElementSet());
        }

        [Fact]
        public void UnloadingAnAssemblyWithBothKindsWarns()
        {
            WriteSampleIni();
            string warning = null;
            int left = -1;
            WithForms(() => ShowManager(),
                form => Field<TreeView>(form, "commandsTreeView").Focus(),
                form =>
                {
                    TreeView tree = Field<TreeView>(form, "commandsTreeView");
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                    // Selecting a command and then its assembly node makes the selection change,
                    // so the assembly node, with both kinds of class under it, is the one that
                    // gets unloaded.
                    tree.SelectedNode = tree.Nodes[0];
                },
                form => Field<Button>(form, "unloadButton").Focus(),
                form => Click(form, "unloadButton"),
                form => { warning = string.Join(" ", FieldTexts(form)); form.Close(); },
                form =>
                {
                    // Read after the warning has closed: no nodes left means the unload went on
                    // after the warning.
                    left = Field<TreeView>(form, "commandsTreeView").Nodes.Count;
                    Click(form, "cancelButton");
                });
            Assert.Contains(ResManager.GetString("ID_WARNING_UNLOAD_DUALINTERFACE"), warning);
            Assert.Equal(0, left);
        }

        [Fact]
        public void HelpNamesTheFolderThatLacksTheHelpFile()
        {
            WriteSampleIni();
            string notes = null;
            string message = "";
            IExternalCommand.Result result = IExternalCommand.Result.Failed;
            WithForms(() => result = new CAddInManager().Execute(new ExternalCommandData(new Autodesk.Revit.Application()), ref message, new ElementSet()),
                form => Click(form, "helpButton"),
                form =>
                {
                    notes = Field<TextBox>(form, "notesTextBox").Text;
                    Click(form, "cancelButton");
                });
            // Closing with Cancel makes Execute report Cancelled.
            Assert.Equal(IExternalCommand.Result.Cancelled, result);
            Assert.Equal(ResManager.GetString("ID_ERROR_NO_CHM") + Path.GetDirectoryName(typeof(CAddInManager).Assembly.Location), notes);
            // the closed manager no longer listens to the application's Idle event (held by Mono's window driver)
            object driver = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Both static and instance flags are given so the Idle field is found either way. A
            // null delegate means no handlers and is treated as an empty list.
            Delegate idle = (Delegate)driver.GetType().GetField("Idle", BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(driver);
            // Any handler whose target is a MainForm would mean the closed manager is still
            // subscribed to Idle.
            Assert.DoesNotContain(idle == null ? new Delegate[0] : idle.GetInvocationList(), handler => handler.Target is MainForm);
        }
    }
}
