/*
 * Shows the loaded external command and application assemblies in two checkbox trees, with one
 * root node per file and one child node per class. From there the user can load or unload files,
 * edit a command's menu name and description, save, or run a selected command. Both trees are
 * rebuilt from the DataManager lists, and each node's Tag holds the model object, so selection and
 * check events write straight back into the shared data. The AfterSelect handlers set the current
 * file and class fields that unload, edit and run rely on, and unload clears them. A successful
 * run stores the created command in RunInstance and closes with DialogResult.OK, and the caller
 * reads RunInstance after the dialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

using Autodesk.Revit;

namespace AddInManager
{
    /// <summary>
    /// Modal dialog hosted with the command data it was opened with. Its lifetime is tied to the
    /// Application.Idle subscription made in the constructor and removed in Dispose.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TabControl externalToolsTabControl;
        private System.Windows.Forms.TabPage commandsTabPage;
        private System.Windows.Forms.TabPage applicationsTabPage;
        private System.Windows.Forms.TreeView applicationsTreeView;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.TextBox descriptionTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox notesTextBox;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.Button loadButton;
        private System.Windows.Forms.Button unloadButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.TreeView commandsTreeView;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox nametextBox;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Owns the lists of loaded command and application files. The same instance is shared with
        /// the SaveCommand and with every LoadCommand and UnloadCommand this form creates, so they
        /// all see one set of data.
        /// </summary>
        private DataManager m_dataManager;
        /// <summary>
        /// File-level selection on the commands tab. Set by commandsTreeView_AfterSelect for both
        /// root and class nodes, and reset to null after a successful unload.
        /// </summary>
        private ExternalCommands m_currentCommands;
        private ExternalApplications m_currentApplications;
        /// <summary>
        /// Class-level selection that the name and description boxes edit and that DoRun
        /// instantiates. Selecting a root node does not clear it.
        /// </summary>
        private CommandClassNode m_currentCommand;
        private ClassNode m_currentApplication;
        private SaveCommand m_saveCommand;
        private ExternalCommandData m_revit;
        /// <summary>
        /// Filled only by a successful DoRun; stays null after any failed run.
        /// </summary>
        private IExternalCommand m_runInstance;

        /// <summary>
        /// Builds the controls, creates the shared data manager and save command, then subscribes
        /// to Application.Idle as the last step.
        /// </summary>
        public MainForm(ExternalCommandData revit)
        {
            try
            {
                InitializeComponent();
                m_revit = revit;
                m_dataManager = new DataManager();
                m_currentCommands = null;
                m_currentApplications = null;
                m_currentCommand = null;
                m_currentApplication = null;

                // Takes the same DataManager, so a save writes whatever the tree handlers have
                // pushed into the model objects.
                m_saveCommand = new SaveCommand(m_dataManager);

                // yeah, this is a harsh, global event handler... avoid if you can help it
                System.Windows.Forms.Application.Idle += new EventHandler(Application_Idle);
            }
            catch
            {
                // Disposing before rethrowing releases any controls already created. Removing an
                // Idle handler that was never added has no effect, so Dispose is harmless here.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Designer-style setup. Layout and text come from the form's resources, and each event is
        /// wired to a handler below. The Leave events of both trees are deferred with BeginInvoke,
        /// so their handlers see which control actually received focus.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.externalToolsTabControl = new System.Windows.Forms.TabControl();
            this.commandsTabPage = new System.Windows.Forms.TabPage();
            this.commandsTreeView = new System.Windows.Forms.TreeView();
            this.applicationsTabPage = new System.Windows.Forms.TabPage();
            this.applicationsTreeView = new System.Windows.Forms.TreeView();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.notesTextBox = new System.Windows.Forms.TextBox();
            this.runButton = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            this.unloadButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.nametextBox = new System.Windows.Forms.TextBox();
            this.externalToolsTabControl.SuspendLayout();
            this.commandsTabPage.SuspendLayout();
            this.applicationsTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // externalToolsTabControl
            // 
            this.externalToolsTabControl.Controls.Add(this.commandsTabPage);
            this.externalToolsTabControl.Controls.Add(this.applicationsTabPage);
            resources.ApplyResources(this.externalToolsTabControl, "externalToolsTabControl");
            this.externalToolsTabControl.Name = "externalToolsTabControl";
            this.externalToolsTabControl.SelectedIndex = 0;
            this.externalToolsTabControl.SelectedIndexChanged += new System.EventHandler(this.externalToolsTabControl_SelectedIndexChanged);
            // 
            // commandsTabPage
            // 
            this.commandsTabPage.Controls.Add(this.commandsTreeView);
            resources.ApplyResources(this.commandsTabPage, "commandsTabPage");
            this.commandsTabPage.Name = "commandsTabPage";
            this.commandsTabPage.UseVisualStyleBackColor = true;
            // 
            // commandsTreeView
            // 
            this.commandsTreeView.CheckBoxes = true;
            this.commandsTreeView.HideSelection = false;
            resources.ApplyResources(this.commandsTreeView, "commandsTreeView");
            this.commandsTreeView.Name = "commandsTreeView";
            this.commandsTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.commandsTreeView_NodeMouseDoubleClick);
            this.commandsTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.commandsTreeView_AfterCheck);
            this.commandsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.commandsTreeView_AfterSelect);
            this.commandsTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.commandsTreeView_NodeMouseClick);
            // Mono raises Leave before the clicked control has focus, so the handler runs once focus has moved.
            this.commandsTreeView.Leave += (s, e) => this.BeginInvoke(new System.EventHandler(this.commandsTreeView_Leave), s, e);
            // 
            // applicationsTabPage
            // 
            this.applicationsTabPage.Controls.Add(this.applicationsTreeView);
            resources.ApplyResources(this.applicationsTabPage, "applicationsTabPage");
            this.applicationsTabPage.Name = "applicationsTabPage";
            this.applicationsTabPage.UseVisualStyleBackColor = true;
            // 
            // applicationsTreeView
            // 
            this.applicationsTreeView.CheckBoxes = true;
            resources.ApplyResources(this.applicationsTreeView, "applicationsTreeView");
            this.applicationsTreeView.Name = "applicationsTreeView";
            this.applicationsTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.applicationsTreeView_AfterCheck);
            this.applicationsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.applicationsTreeView_AfterSelect);
            this.applicationsTreeView.Leave += (s, e) => this.BeginInvoke(new System.EventHandler(this.applicationsTreeView_Leave), s, e);
            this.applicationsTreeView.Click += new System.EventHandler(this.applicationsTreeView_Click);
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // descriptionTextBox
            // 
            resources.ApplyResources(this.descriptionTextBox, "descriptionTextBox");
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.TextChanged += new System.EventHandler(this.descriptionTextBox_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // notesTextBox
            // 
            resources.ApplyResources(this.notesTextBox, "notesTextBox");
            this.notesTextBox.Name = "notesTextBox";
            this.notesTextBox.ReadOnly = true;
            this.notesTextBox.TabStop = false;
            // 
            // runButton
            // 
            resources.ApplyResources(this.runButton, "runButton");
            this.runButton.Name = "runButton";
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // loadButton
            // 
            resources.ApplyResources(this.loadButton, "loadButton");
            this.loadButton.Name = "loadButton";
            this.loadButton.UseVisualStyleBackColor = true;
            this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // unloadButton
            // 
            resources.ApplyResources(this.unloadButton, "unloadButton");
            this.unloadButton.Name = "unloadButton";
            this.unloadButton.UseVisualStyleBackColor = true;
            this.unloadButton.Click += new System.EventHandler(this.unloadButton_Click);
            this.unloadButton.Leave += new System.EventHandler(this.unloadButton_Leave);
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // helpButton
            // 
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.Name = "helpButton";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // nametextBox
            // 
            resources.ApplyResources(this.nametextBox, "nametextBox");
            this.nametextBox.Name = "nametextBox";
            this.nametextBox.TextChanged += new System.EventHandler(this.nametextBox_TextChanged);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.nametextBox);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.unloadButton);
            this.Controls.Add(this.loadButton);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.notesTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.descriptionTextBox);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.externalToolsTabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.externalToolsTabControl.ResumeLayout(false);
            this.commandsTabPage.ResumeLayout(false);
            this.applicationsTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Null until the user runs a command successfully. Read it only after the dialog has
        /// returned OK.
        /// </summary>
        public Autodesk.Revit.IExternalCommand RunInstance
        {
            get
            {
                return m_runInstance;
            }
        }


        /// <summary>
        /// The file entry last selected on the commands tab, or null.
        /// </summary>
        public ExternalCommands CurrentCommands
        {
            get
            {
                return m_currentCommands;
            }
        }

        /// <summary>
        /// The command class last selected on the commands tab, or null.
        /// </summary>
        public ClassNode CurrentCommand
        {
            get
            {
                return m_currentCommand;
            }
        }

        /// <summary>
        /// Same path as double-clicking a class node.
        /// </summary>
        private void runButton_Click(object sender, System.EventArgs e)
        {
            Run();
        }

        /// <summary>
        /// User clicked on the dialog's Load button...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loadButton_Click(object sender, System.EventArgs e)
        {
            // select an assembly by path
            using OpenFileDialog dlg = new OpenFileDialog();
            // The file-type filter comes from resources rather than being hard-coded.
            dlg.Filter = ResManager.GetString("ID_LOADFILE_FILTER");

            // Any result other than OK, such as closing the dialog, counts as a cancel and changes
            // nothing in the data.
            if (DialogResult.OK != dlg.ShowDialog())
            {
                // quit if the user browsed for a file, but did not select one
                notesTextBox.Text = ResManager.GetString("ID_PROMPT_LOADED_CANCELED");
                return;
            }

            // LoadCommand adds entries to the shared DataManager. LoadFile reports through the ref
            // argument the path that was actually loaded, which may differ from the file the user
            // picked.
            LoadCommand cmd = new LoadCommand(m_dataManager);
            string loadedAssemblyPath = null;
            string onScreenMessage = null;
            if (true == cmd.LoadFile(dlg.FileName, ref loadedAssemblyPath))
            {
                System.Diagnostics.Debug.Assert(null != loadedAssemblyPath);

                // happy path: user browsed for file and the named assembly was successfully loaded.
                if (true == DataManager.SameFile(dlg.FileName, loadedAssemblyPath))
                {
                    // SameFile decides whether the picked file and the loaded one are the same. If
                    // they are, the message names the file; otherwise it names the assembly that
                    // was loaded instead.
                    onScreenMessage = cmd.FileName + ResManager.GetString("ID_PROMPT_LOADED_SUCCESSFULLY");
                }
                else
                {
                    onScreenMessage = ResManager.GetString("ID_PROMPT_ANOTHER_ASSEMBLY_LOADED_INSTEAD") + loadedAssemblyPath;
                }

                // Both trees are rebuilt because one file can expose commands and applications at
                // the same time.
                commandsTreeView_RefreshData();
                applicationsTreeView_RefreshData();
            }
            else
            {
                onScreenMessage = ResManager.GetString("ID_PROMPT_LOADED_FAILDED") + cmd.FileName;
            }

            // do not switch tabs when zero things were loaded--e.g. incorrect/err'd file
            switch (cmd.Flag)
            {
                // cmd.Flag picks the tab to show. Any other value, for example after a failed
                // load, leaves the current tab as it is.
                case LoadCommand.Flags.Commands:
                    externalToolsTabControl.SelectTab(commandsTabPage);
                    break;

                case LoadCommand.Flags.Applications:
                    externalToolsTabControl.SelectTab(applicationsTabPage);
                    break;
            }

            // show the completion status of your LOAD command
            System.Diagnostics.Debug.Assert(null != onScreenMessage);
            // The notes box is the form's status line, and every outcome above writes exactly one
            // message to it.
            notesTextBox.Text = onScreenMessage;
        }

        /// <summary>
        /// user has choosen to unload the currently highlited assembly; remove the assembly
        /// AND any descendent commands...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unloadButton_Click(object sender, System.EventArgs e)
        {
            // "sanity check" warning box that shows up if you unload an assembly that exposes both commands and applications...
            bool bWarning = false;
            // Tab index 0 is commands and 1 is applications. The warning is shown when the
            // selected file's path also has entries in the other list.
            if (0 == externalToolsTabControl.SelectedIndex)
            {
                // unloading a command-somethinger
                bWarning = ((null != m_dataManager.GetExternalApplications(this.m_currentCommands.FilePath)) ? true : false);
            }
            else if (1 == externalToolsTabControl.SelectedIndex)
            {
                // unloading an application-somethinger
                bWarning = ((null != m_dataManager.GetExternalCommands(this.m_currentApplications.FilePath)) ? true : false);
            }
            if (true == bWarning)
            {
                // Informational only: the unload goes ahead whatever the user does with the
                // message box.
                ShowWarning("ID_WARNING_UNLOAD_DUALINTERFACE");
            }

            // save the treegorical UI state--visually replicates the result of the unload command
            bool bUnloadSucceeded = false;
            // iSelectedIndex becomes the root index to reselect after the rebuild, and iEndIndex
            // becomes the index of the last root before the unload.
            int iSelectedIndex = 0;
            int iEndIndex = 0;

            // Unload acts only when the selected node has children, which means a file root. With
            // a class node selected, nothing is unloaded.
            if (0 == externalToolsTabControl.SelectedIndex && null != commandsTreeView.SelectedNode
                && 0 != commandsTreeView.SelectedNode.GetNodeCount(true))
            {
                // the user wants to unload the selected COMMAND-type assembly...

                TreeNode cmdNode = commandsTreeView.SelectedNode;
                // Example with three roots: selecting index 2, the last one, gives an end index of
                // 2, so the selection moves to 1. Selecting index 0 keeps 0, which after the
                // rebuild is the former second file.
                iSelectedIndex = cmdNode.Index;
                iEndIndex = commandsTreeView.GetNodeCount(false);
                iEndIndex--;

                if (iSelectedIndex == iEndIndex)
                {
                    iSelectedIndex--;
                }

                // Unloads the file entry tracked by m_currentCommands, not necessarily the node
                // under the mouse. AfterSelect keeps the two in step.
                UnloadCommand cmd = new UnloadCommand(m_dataManager, m_currentCommands);
                bUnloadSucceeded = cmd.Do();

                if (true == bUnloadSucceeded)
                {
                    // Both selection fields are cleared because their objects no longer exist in
                    // the DataManager.
                    m_currentCommands = null;
                    m_currentCommand = null;
                }
            }

            // Mirrors the commands branch for the applications tab, using the application
            // selection fields.
            if (1 == externalToolsTabControl.SelectedIndex && null != applicationsTreeView.SelectedNode
                && 0 != applicationsTreeView.SelectedNode.GetNodeCount(true))
            {
                TreeNode appsNode = applicationsTreeView.SelectedNode;
                iSelectedIndex = appsNode.Index;
                iEndIndex = applicationsTreeView.GetNodeCount(false);
                iEndIndex--;

                if (iSelectedIndex == iEndIndex)
                {
                    iSelectedIndex--;
                }

                // Unloads the tracked application file entry.
                UnloadCommand cmd = new UnloadCommand(m_dataManager, m_currentApplications);
                bUnloadSucceeded = cmd.Do();

                if (true == bUnloadSucceeded)
                {
                    m_currentApplications = null;
                    m_currentApplication = null;
                }
            }

            // visually update the treegories
            commandsTreeView_RefreshData();
            // Rebuilding the applications tree also selects its last root, which raises
            // AfterSelect and resets m_currentApplications.
            applicationsTreeView_RefreshData();
            // Unload enabling depends on the focused tree, and by this point the button itself has
            // focus, so the unload button ends up disabled.
            unloadButton_RefreshData();

            if (true == bUnloadSucceeded)
            {
                if (0 == externalToolsTabControl.SelectedIndex)
                {
                    // An iEndIndex above 0 means there were at least two roots, so one remains to
                    // select. With a single root, iEndIndex is 0, no node is selected and the
                    // notes are blanked.
                    if (iEndIndex > 0)
                    {
                        commandsTreeView.Focus();
                        commandsTreeView.SelectedNode = commandsTreeView.Nodes[iSelectedIndex];
                    }
                    else
                    {
                        // A single space is used to blank the status line.
                        notesTextBox.Text = " ";
                    }
                }
                if (1 == externalToolsTabControl.SelectedIndex)
                {
                    if (iEndIndex > 0)
                    {
                        applicationsTreeView.Focus();
                        applicationsTreeView.SelectedNode = applicationsTreeView.Nodes[iSelectedIndex];
                    }
                    else
                    {
                        notesTextBox.Text = " ";
                    }
                }
            }
        }

        /// <summary>
        /// Saves through the shared SaveCommand and shows the OK prompt.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            m_saveCommand.Do();
            notesTextBox.Text = ResManager.GetString("ID_PROMPT_OK_CLICK");
        }

        /// <summary>
        /// Clears the commands tree and rebuilds it from the DataManager, one root per
        /// ExternalCommands entry with its ClassNode children. Node Tags point at the model
        /// objects, and check states are copied from them.
        /// </summary>
        private void commandsTreeView_RefreshData()
        {
            commandsTreeView.BeginUpdate();
            commandsTreeView.Nodes.Clear();

            // fileCount advances once for every list entry and is used to find the root just
            // added, so roots are addressed by list position.
            int fileCount = 0;
            foreach (object obj in m_dataManager.ExternalCommandsList)
            {
                ExternalCommands commands = obj as ExternalCommands;
                if (null != commands)
                {
                    TreeNode node = new TreeNode(commands.FileName);
                    node.Tag = commands;
                    commandsTreeView.Nodes.Add(node);
                    // Checked is set after Add. A check set from code raises AfterCheck with
                    // TreeViewAction.Unknown, which the check handlers ignore, so loading state
                    // does not cascade.
                    node.Checked = commands.bSave;
                    foreach (object obj2 in commands.ClassNodeList)
                    {
                        ClassNode menu = obj2 as ClassNode;
                        if (null != menu)
                        {
                            TreeNode node2 = new TreeNode(menu.ClassName);
                            node2.Tag = menu;
                            commandsTreeView.Nodes[fileCount].Nodes.Add(node2);
                            node2.Checked = menu.IsSave;
                        }
                    }
                }
                fileCount++;
            }

            commandsTreeView.EndUpdate();

            // Every node is expanded, so each class is visible under its file.
            commandsTreeView.ExpandAll();
            if (null != commandsTreeView.SelectedNode)
            {
                commandsTreeView.SelectedNode.EnsureVisible();
            }
        }

        /// <summary>
        /// Rebuilds the applications tree in the same way as the commands tree. It then selects the
        /// last root, which makes that file the current application selection through AfterSelect.
        /// </summary>
        private void applicationsTreeView_RefreshData()
        {
            applicationsTreeView.BeginUpdate();
            applicationsTreeView.Nodes.Clear();

            int fileCount = 0;
            foreach (object obj in m_dataManager.ExternalApplicationsList)
            {
                ExternalApplications applications = obj as ExternalApplications;
                if (null != applications)
                {
                    TreeNode node = new TreeNode(applications.FileName);
                    node.Tag = applications;
                    applicationsTreeView.Nodes.Add(node);
                    node.Checked = applications.bSave;
                    foreach (object obj2 in applications.ClassNodeList)
                    {
                        ClassNode menu = obj2 as ClassNode;
                        if (null != menu)
                        {
                            TreeNode node2 = new TreeNode(menu.ClassName);
                            node2.Tag = menu;
                            applicationsTreeView.Nodes[fileCount].Nodes.Add(node2);
                            node2.Checked = menu.IsSave;
                        }
                    }
                }
                fileCount++;
            }

            applicationsTreeView.EndUpdate();

            applicationsTreeView.ExpandAll();
            if (0 != applicationsTreeView.Nodes.Count)
            {
                // Example: with three roots, index 2 is selected.
                int index = applicationsTreeView.Nodes.Count - 1;
                applicationsTreeView.SelectedNode = applicationsTreeView.Nodes[index];
            }
        }

        /// <summary>
        /// Enables editing and Run only when the commands tree has focus and its selected node is a
        /// class node, meaning it has no children. It relies on m_currentCommand having been set by
        /// AfterSelect for that node. Every other case clears and disables the edit controls, and
        /// the unload button is re-evaluated each time.
        /// </summary>
        private void refreshData()
        {
            if (null != commandsTreeView.SelectedNode
                && 0 == commandsTreeView.SelectedNode.GetNodeCount(true)
                && true == commandsTreeView.Focused)
            {
                nametextBox.Text = m_currentCommand.MenuItemName;
                descriptionTextBox.Text = m_currentCommand.Description;
                nametextBox.Enabled = true;
                descriptionTextBox.Enabled = true;
                runButton.Enabled = true;
            }
            else
            {
                DisableControl();
            }
            unloadButton_RefreshData();
        }

        /// <summary>
        /// This function checks / unchecks all child nodes recursively in the collection.
        /// Child nodes are the nodes under the given node and this function is called when
        /// the given node is checked / unchecked.
        /// </summary>
        /// <param name="treeNode">The node whose child nodes should be checked / unchecked</param>
        /// <param name="nodeChecked">Signifies whether to check / uncheck child nodes.</param>
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            // The code only executes if the given node has child nodes.

            foreach (TreeNode node in treeNode.Nodes)
            {
                // The node is checked / unchecked depending on the parameter - nodeChecked.

                node.Checked = nodeChecked;

                // The model's save flag is set directly because this programmatic Checked change
                // reaches AfterCheck as an Unknown action and is ignored there.
                ClassNode menu = node.Tag as ClassNode;
                if (null != menu)
                {
                    menu.IsSave = node.Checked;
                }

                // If the current node has child nodes, call the CheckAllChildsNodes function recursively.

                if (node.Nodes.Count > 0)
                {
                    // The recursion covers deeper levels, although the rebuilt trees have only two
                    // levels.
                    this.CheckAllChildNodes(node, nodeChecked);
                }
            }     
        }

        /// <summary>
        /// This function checks / unchecks the parent node of the current node.
        /// Parent node is the node above the current node.
        /// </summary>
        /// <param name="treeNode"></param>
        private void CheckParentNode(TreeNode treeNode)
        {
            // Roots have no parent, so for a root node nothing below runs.
            TreeNode ParentNode = treeNode.Parent;

            // If a node under the parent is checked then check the parent node otherwise
            // uncheck the parent node.

            if (null != ParentNode)
            {
                // The bChecked flag will determine whether the parent node needs to be checked
                // or not.

                bool bChecked = true;

                // Despite its name, bChecked starts true and stays true only when no sibling is
                // checked. In that case the parent is cleared; otherwise it is checked.
                foreach (TreeNode node in ParentNode.Nodes)
                {
                    // If there is even a single checked node then the parent node must be
                    // checked. So set the flag as false and break out of the foreach loop.

                    if (true == node.Checked)
                    {
                        // The first checked child settles the result, so the rest are skipped.
                        bChecked = false;
                        break;
                    }
                }

                // Example: children unchecked, checked and unchecked give a checked parent, while
                // all unchecked give an unchecked parent.
                if (true == bChecked)
                {
                    ParentNode.Checked = false;
                }
                else
                {
                    ParentNode.Checked = true;
                }

                {
                    // The root's Tag is either a commands or an applications file entry, so its
                    // save flag is written to whichever type matches.
                    ExternalCommands commands = ParentNode.Tag as ExternalCommands;
                    if (null != commands)
                    {
                        commands.bSave = ParentNode.Checked;
                    }
                    else
                    {
                        ExternalApplications applications = ParentNode.Tag as ExternalApplications;
                        System.Diagnostics.Debug.Assert(null != applications);
                        if (null != applications)
                        {
                            applications.bSave = ParentNode.Checked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the text happens while the boxes are unfocused, so the TextChanged handlers do
        /// not write the empty strings back to the model.
        /// </summary>
        private void DisableControl()
        {
            nametextBox.Text = "";
            descriptionTextBox.Text = "";
            nametextBox.Enabled = false;
            descriptionTextBox.Enabled = false;
            runButton.Enabled = false;
        }

        /// <summary>
        /// Enables Unload only when the focused tree has a root node selected and the matching list
        /// is non-empty. In both branches the notes show the current file path, or nothing if there
        /// is none. When neither tree has focus, the button is disabled and the notes are left
        /// untouched.
        /// </summary>
        private void unloadButton_RefreshData()
        {
            if (true == this.commandsTreeView.Focused)
            {
                if (null != commandsTreeView.SelectedNode
                    && 0 != commandsTreeView.SelectedNode.GetNodeCount(true)
                    && 0 != m_dataManager.ExternalCommandsList.Count)
                {
                    unloadButton.Enabled = true;
                    if (null != m_currentCommands)
                    {
                        notesTextBox.Text = m_currentCommands.FilePath;
                    }
                    else
                    {
                        notesTextBox.Text = "";
                    }

                }
                else
                {
                    unloadButton.Enabled = false;
                    if (null != m_currentCommands)
                    {
                        notesTextBox.Text = m_currentCommands.FilePath;
                    }
                    else
                    {
                        notesTextBox.Text = "";
                    }

                }
            }
            else if (true == this.applicationsTreeView.Focused)
            {
                if (null != applicationsTreeView.SelectedNode
                    && 0 != applicationsTreeView.SelectedNode.GetNodeCount(true)
                    && 0 != m_dataManager.ExternalApplicationsList.Count)
                {
                    unloadButton.Enabled = true;
                    if (null != m_currentApplications)
                    {
                        notesTextBox.Text = m_currentApplications.FilePath;
                    }
                    else
                    {
                        notesTextBox.Text = "";
                    }

                }
                else
                {
                    unloadButton.Enabled = false;
                    if (null != m_currentApplications)
                    {
                        notesTextBox.Text = m_currentApplications.FilePath;
                    }
                    else
                    {
                        notesTextBox.Text = "";
                    }

                }
            }
            else
            {
                unloadButton.Enabled = false;
            }
        }

        // report failure with notes; otherwise, close dlg
        private void Run()
        {
            // On failure the dialog stays open and shows a prompt; on success it closes with OK so
            // the caller can use RunInstance.
            if (!DoRun())
            {
                this.notesTextBox.Text = ResManager.GetString("ID_PROMPT_RUN_FAILDED");
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        // this is the worker routine for the Run() entry point...
        private bool DoRun()
        {
            // Any exception in the steps below, including one from a missing selection, makes the
            // method return false.
            try
            {
                // Checks that the file exists before trying to load the assembly from its path.
                if (!File.Exists(m_currentCommands.FilePath))
                {
                    return false;
                }

                // LoadFrom loads the assembly from the stored file path of the selected entry.
                Assembly assem = Assembly.LoadFrom(this.m_currentCommands.FilePath);
                if (null == assem)
                {
                    return false;
                }

                // CreateInstance looks the type up by its class name and returns null when the
                // type is not found, which the cast check below then treats as a failure.
                object instance = assem.CreateInstance(m_currentCommand.ClassName);

                // The class must implement IExternalCommand. Any other object is rejected and
                // RunInstance stays unchanged.
                IExternalCommand runInstance = instance as IExternalCommand;
                if (runInstance == null)
                {
                    return false;
                }

                // Set only after every check has passed.
                m_runInstance = runInstance;
            }

            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the message by resource id and shows it as a modal warning, captioned with the
        /// form's title.
        /// </summary>
        public void ShowWarning(string resourceId)
        {
            string message = ResManager.GetString(resourceId);
            MessageBox.Show(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Tracks the selection. A root node sets the current file. A class node sets both the
        /// file, taken from its parent's Tag, and the command. refreshData then decides whether
        /// editing is allowed.
        /// </summary>
        private void commandsTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            object obj = e.Node.Tag;
            if(null != obj)
            {
                ExternalCommands commands = obj as ExternalCommands;
                if (null != commands)
                {
                    m_currentCommands = commands;
                    notesTextBox.Text = m_currentCommands.FilePath;
                }

                ClassNode menu = obj as ClassNode;
                if (null != menu)
                {
                    // Class nodes are only ever added under file roots in RefreshData, so their
                    // Parent is set.
                    ExternalCommands ptr = e.Node.Parent.Tag as ExternalCommands;
                    if (null != ptr)
                    {
                        m_currentCommands = ptr;
                        m_currentCommand = menu as CommandClassNode;
                        notesTextBox.Text = m_currentCommands.FilePath;
                    }
                }
            }

            refreshData();
        }

        /// <summary>
        /// Reacts only to user checks. Programmatic changes made in CheckAllChildNodes,
        /// CheckParentNode, RefreshData and Application_Idle arrive as Unknown actions and are
        /// skipped, which stops them from recursing.
        /// </summary>
        private void commandsTreeView_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (TreeViewAction.Unknown != e.Action)
            {
                // A root check cascades to every class under it and sets the file's own save flag.
                if (e.Node.Nodes.Count > 0)
                {
                    this.CheckAllChildNodes(e.Node, e.Node.Checked);

                    ExternalCommands commands = e.Node.Tag as ExternalCommands;
                    if (null != commands)
                    {
                        commands.bSave = e.Node.Checked;
                    }
                    CheckParentNode(e.Node);
                }
                else if (null != e.Node.Parent
                         && typeof(TreeNode) == e.Node.Parent.GetType())
                {
                    // "Set the save bit and also make sure our parent is set"
                    ClassNode menu = e.Node.Tag as ClassNode;
                    // A class check sets its save flag, then recomputes the parent from all
                    // siblings.
                    if (null != menu)
                    {
                        menu.IsSave = e.Node.Checked;
                    }
                    CheckParentNode(e.Node);
                }
            }
        }

        /// <summary>
        /// Applications version of the selection tracking. It updates the current file and class
        /// but never enables the command edit controls.
        /// </summary>
        private void applicationsTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            object obj = e.Node.Tag;
            if (null != obj)
            {
                ExternalApplications applications = obj as ExternalApplications;
                if (null != applications)
                {
                    m_currentApplications = applications;
                    notesTextBox.Text = m_currentApplications.FilePath;
                }

                ClassNode application = obj as ClassNode;
                if (null != application)
                {
                    ExternalApplications ptr = e.Node.Parent.Tag as ExternalApplications;
                    if (null != ptr)
                    {
                        m_currentApplications = ptr;
                        m_currentApplication = application;
                        notesTextBox.Text = m_currentApplications.FilePath;
                    }
                }
            }

            refreshData();
        }

        /// <summary>
        /// Same check propagation as the commands tree, writing save flags to application entries.
        /// </summary>
        private void applicationsTreeView_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (TreeViewAction.Unknown != e.Action)
            {
                if (e.Node.Nodes.Count > 0)
                {
                    CheckAllChildNodes(e.Node, e.Node.Checked);

                    ExternalApplications applications = e.Node.Tag as ExternalApplications;
                    if (null != applications)
                    {
                        applications.bSave = e.Node.Checked;
                    }
                    CheckParentNode(e.Node);
                }
                else if (null != e.Node.Parent
                         && typeof(TreeNode) == e.Node.Parent.GetType())
                {
                    ClassNode application = e.Node.Tag as ClassNode;
                    if (null != application)
                    {
                        application.IsSave = e.Node.Checked;
                    }
                    CheckParentNode(e.Node);
                }
            }
        }

        /// <summary>
        /// The Focused test limits writes to user typing, because refreshData and DisableControl
        /// also set Text. Writes go to the command selected when the box took focus.
        /// </summary>
        private void nametextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (true == nametextBox.Focused)
            {
                m_currentCommand.MenuItemName = nametextBox.Text;
            }
        }

        /// <summary>
        /// Same focus guard as the name box, applied to the description.
        /// </summary>
        private void descriptionTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (true == descriptionTextBox.Focused)
            {
                m_currentCommand.Description = descriptionTextBox.Text;
            }
        }

        /// <summary>
        /// Runs after focus has moved. It keeps the edit controls enabled only when focus went to
        /// one of them or to Run, and keeps Unload enabled only when focus went to it.
        /// </summary>
        private void commandsTreeView_Leave(object sender, System.EventArgs e)
        {
            if (false == nametextBox.Focused
                && false == descriptionTextBox.Focused
                && false == runButton.Focused)
            {
                DisableControl();
            }
            if (false == unloadButton.Focused)
            {
                unloadButton.Enabled = false;
            }

        }

        /// <summary>
        /// Rebuilds both trees and starts with editing and Unload disabled. It then selects the
        /// first command file, which sets m_currentCommands through AfterSelect.
        /// </summary>
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            commandsTreeView_RefreshData();
            applicationsTreeView_RefreshData();
            DisableControl();
            unloadButton.Enabled = false;
            if (0 != commandsTreeView.Nodes.Count)
            {
                commandsTreeView.SelectedNode = commandsTreeView.Nodes[0];
                commandsTreeView.Nodes[0].EnsureVisible();
            }
        }

        /// <summary>
        /// Leaving the button re-evaluates it against whichever tree now has focus.
        /// </summary>
        private void unloadButton_Leave(object sender, System.EventArgs e)
        {
            unloadButton_RefreshData();
        }

        /// <summary>
        /// The edit controls never serve applications, so they are always disabled here.
        /// </summary>
        private void applicationsTreeView_Leave(object sender, System.EventArgs e)
        {
            DisableControl();
            if (false == unloadButton.Focused)
            {
                unloadButton.Enabled = false;
            }
        }

        /// <summary>
        /// A click may not change the selection, so the unload state is recomputed on every click.
        /// </summary>
        private void applicationsTreeView_Click(object sender, System.EventArgs e)
        {
            unloadButton_RefreshData();
        }

        /// <summary>
        /// Moves focus into the newly shown tree and recomputes the controls. The focus matters
        /// because both refresh methods test Focused.
        /// </summary>
        private void externalToolsTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (1 == externalToolsTabControl.SelectedIndex)
            {
                DisableControl();
                applicationsTreeView.Focus();
                unloadButton_RefreshData();
            }
            else
            {
                commandsTreeView.Focus();
                refreshData();
            }
        }

        /// <summary>
        /// Writes the current data through the shared SaveCommand and reports it in the notes.
        /// </summary>
        private void saveButton_Click(object sender, System.EventArgs e)
        {
            m_saveCommand.Do();
            notesTextBox.Text = ResManager.GetString("ID_PROMPT_SAVE_CLICK");
        }

        /// <summary>
        /// Looks for the help file next to the executing assembly, using a file name taken from
        /// resources.
        /// </summary>
        private void helpButton_Click(object sender, System.EventArgs e)
        {
            string chmPath = Assembly.GetExecutingAssembly().Location;

            // crop off the filename + extension...
            string path = Path.GetDirectoryName(chmPath);

            // tack on the CHM filename and see ifit actually exists...

            string fullPathChm = path + @"\" + ResManager.GetString("ID_HELP_FILE_NAME_WITH_EXTENSION");

            if (System.IO.File.Exists(fullPathChm))
            {
                // The help file's path is passed straight to Process.Start.
                System.Diagnostics.Process.Start(fullPathChm);
            }
            else
            {
                // The message names the folder that was searched.
                this.notesTextBox.Text = ResManager.GetString("ID_ERROR_NO_CHM") + path;
            }
        }

        /// <summary>
        /// User clicked somehwere in the this.commandsTreeView (mouse down)...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandsTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Right clicks are ignored completely.
            if (MouseButtons.Right == e.Button)
            {
                return;
            }

            // ignore a click on whitespace / non-node areas on the dialog...
            if (null != commandsTreeView.SelectedNode)
            {
                // The refresh runs only when the click point lies inside the bounds of the
                // currently selected node.
                Point pt = new System.Drawing.Point(e.X, e.Y);
                if (true != commandsTreeView.SelectedNode.Bounds.Contains(pt))
                {
                    return;
                }
            }

            refreshData();
        }

        /// <summary>
        /// A double click runs only a class node, never a file root. It uses the same right-button
        /// and bounds filters as a single click.
        /// </summary>
        private void commandsTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (MouseButtons.Right == e.Button)
            {
                return;
            }

            // ignore a click on whitespace / non-node areas on the dialog...
            if (null != commandsTreeView.SelectedNode)
            {
                Point pt = new System.Drawing.Point(e.X, e.Y);
                if (true != commandsTreeView.SelectedNode.Bounds.Contains(pt))
                {
                    return;
                }
            }

            if (null != commandsTreeView.SelectedNode
                && 0 == commandsTreeView.SelectedNode.GetNodeCount(true))
            {
                // Run either closes the dialog or leaves a failure prompt.
                Run();
            }
        }

        /// <summary>
        /// Runs on every idle pass of the message loop. It reassigns each node's check state in the
        /// visible tree and, in debug builds, asserts that each parent is checked exactly when at
        /// least one of its children is.
        /// </summary>
        public void Application_Idle(object sender, System.EventArgs e)
        {
            try
            {
                // If called off the UI thread, the handler re-runs itself there and stops.
                if (true == this.InvokeRequired)
                {
                    this.Invoke(new EventHandler(Application_Idle));
                    return;
                }

                TreeView tv = null;

                // With no tab selected, tv stays null and the exception that follows lands in the
                // catch.
                switch (externalToolsTabControl.SelectedIndex)
                {
                    case 0:
                        tv = commandsTreeView;
                        break;
                    case 1:
                        tv = applicationsTreeView;
                        break;
                }

                Debug.Assert(null != tv);

                // now re-apply the checkmark state of each node

                foreach (TreeNode parent in tv.Nodes)
                {
                    // Assigning the value to itself comes from code, so any AfterCheck it raises
                    // carries the Unknown action and the handlers ignore it.
                    parent.Checked = parent.Checked;

                    bool anyChildChecked = false;

                    foreach (TreeNode child in parent.Nodes)
                    {
                        child.Checked = child.Checked;
                        if (true == child.Checked)
                        {
                            anyChildChecked = true;
                        }
                    }

                    // now try and verify that the parent-child relationship is still set...
                    Debug.Assert(((true == anyChildChecked) && (true == parent.Checked))
                        || ((false == anyChildChecked) && (false == parent.Checked)), "checked status not correct");
                }
            }

            catch (Exception ex)
            {
                // Exceptions are reported as debug assertions and never escape the idle handler.
                System.Diagnostics.Debug.Assert(false, ex.ToString());
            }

        }
        /// <summary>
        /// Application.Idle is static, so the handler must be removed here. Otherwise the event
        /// would keep the form alive and keep calling it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (true == disposing)
                {
                    System.Windows.Forms.Application.Idle -= new EventHandler(Application_Idle);
                    if (null != components)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                // Placed in finally so the base form is disposed even if the cleanup above throws.
                base.Dispose(disposing);
            }
        }
    }
}
