using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit;
using System.Reflection;
using System.Windows;

namespace AddInManager
{
    /// <summary>
    /// External command
    /// </summary>
    public partial class CAddInManager : IExternalCommand
    {
        /// <summary>
        /// Shows the manager; when it closes with OK, the chosen command runs with the same data.
        /// </summary>
        public IExternalCommand.Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            using (MainForm form = new MainForm(revit))
            {
                if (System.Windows.Forms.DialogResult.OK != form.ShowDialog())
                    return IExternalCommand.Result.Cancelled;
                return form.RunInstance.Execute(revit, ref message, elements);
            }
        }
    }

    /// <summary>
    /// ClassNode
    /// </summary>
    public class ClassNode
    {
        /// <summary>
        /// The fully qualified type name, for example "Ns.Sub.MyCommand".
        /// </summary>
        private string m_className;
        /// <summary>
        /// Marks whether this class is written to the addin file; the class's own check sets it.
        /// </summary>
        private bool m_save;

        /// <summary>
        /// ClassNode constructor
        /// </summary>
        /// <param name="inputClassName">Class name to be contained in ClassNode object</param>
        /// <param name="save">Set whether save this class information to the addin file</param>
        public ClassNode(string inputClassName, bool save)
        {
            ClassName = inputClassName;
            IsSave = save;
        }

        /// <summary>
        /// Get or set the stored class name
        /// </summary>
        public string ClassName
        {
            get
            {
                return m_className;
            }
            set
            {
                m_className = value;
            }
        }


        /// <summary>
        /// Whether save this class node to addin file
        /// </summary>
        public bool IsSave
        {
            get
            {
                return m_save;
            }
            set
            {
                m_save = value;
            }
        }
    }


    /// <summary>
    /// ExternalTools include ExternalCommands and ExternalApplications
    /// </summary>
    public abstract class ExternalTools
    {
        /// <summary>
        /// Set to the path given by the caller, then replaced by the loaded assembly's Location
        /// after a successful Load.
        /// </summary>
        protected string m_filePath;
        /// <summary>
        /// Holds ClassNode items; Load clears it first, so it only lists classes from the latest
        /// Load call.
        /// </summary>
        protected ArrayList m_classNodeList;
        protected bool m_bSave;
        protected System.ValueType m_guid;
        /// <summary>
        /// Static and cached once per process, so every ExternalTools instance compares against the
        /// same host assembly name.
        /// </summary>
        protected static string m_revitAPIAssemblyFullName;

        /// <summary>
        /// ExternalTools constructor
        /// </summary>
        /// <param name="filePath">Set this file path</param>
        public ExternalTools(string filePath)
        {
            m_filePath = filePath;
            m_classNodeList = new ArrayList();
            m_bSave = true;
        }

        /// <summary>
        /// Load external tools: get all assembly and load into memory
        /// </summary>
        /// <returns>Return true if load successfully, other false</returns>
        public bool Load()
        {
            const bool debugging = true;
            // Clearing first means a failed Load leaves the node list empty or partly filled,
            // never holding the previous contents.
            m_classNodeList.Clear();

            Assembly assm = null;
            // Because debugging is the constant true, this rejects every path that begins with a
            // backslash, such as a UNC path like \\server\share\a.dll.
            if (debugging == m_filePath.StartsWith(@"\"))
            {
                return false;
            }
            else
                if (!System.IO.File.Exists(m_filePath))
            {
                return false;
            }

            try
            {
                // LoadFrom loads the assembly into the current AppDomain, and the framework offers
                // no way to unload a single assembly from it.
                assm = Assembly.LoadFrom(m_filePath);


                //if not reference Revit API, indicate it, break
                if (!IsAPIReferenced(assm))
                {
                    return false;
                }

                //get class node and save to m_classNodeList
                if (!LoadClassNodes(assm))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            Debug.Assert(null != assm);

            // Replacing the path with the resolved Location makes later SameFile lookups compare
            // against the path the loader actually used.
            m_filePath = assm.Location;
            return true;
        }

        /// <summary>
        /// Whether save which external tools will be saved in the addin file
        /// </summary>
        public bool bSave
        {
            get
            {
                return m_bSave;
            }
            set
            {
                m_bSave = value;
            }
        }

        /// <summary>
        /// Get file path 
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_filePath;
            }
        }

        /// <summary>
        /// Get file name only
        /// </summary>
        public string FileName
        {
            get
            {
                return GetFileName(m_filePath);
            }
        }

        /// <summary>
        /// ClassNodeList
        /// </summary>
        public ArrayList ClassNodeList
        {
            get
            {
                return m_classNodeList;
            }
        }

        /// <summary>
        /// Get file name from file path
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>file name</returns>
        private string GetFileName(string path)
        {
            if (null != path)
            {
                // Only the backslash counts as a separator; a path that uses only forward slashes
                // is returned whole.
                int lastSlashIndex = path.LastIndexOf(@"\");
                if (0 > lastSlashIndex)
                {
                    return path;
                }
                // Keeps the leading backslash, so for C:\a\b.dll this gives "\b.dll" and the next
                // step strips it to "b.dll".
                string fullFileName = path.Substring(lastSlashIndex);
                // A length of 1 means the path ended in a backslash and has no file name after it.
                if (null != fullFileName && 1 < fullFileName.Length)
                {
                    return fullFileName.Substring(1);
                }
            }
            return null;
        }

        /// <summary>
        /// Whether the assembly reference Revit API 
        /// </summary>
        /// <param name="assembly">Assembly specified</param>
        /// <returns>Reference Revit API return true, other false</returns>
        protected bool IsAPIReferenced(Assembly assembly)
        {
            if (null == m_revitAPIAssemblyFullName)
            {
                Assembly[] assemblyArray = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < assemblyArray.Length; i++)
                {
                    Assembly assm = assemblyArray[i];
                    // The comparison ignores case, so "RevitAPI" and "RevitApi" both match.
                    int result = string.Compare(assm.GetName().Name, 
                        "RevitApi", true);
                    if (0 == result)
                    {
                        // Stores the simple name, not the full display name with version, so
                        // referenced assemblies match by name whatever their version.
                        m_revitAPIAssemblyFullName = assm.GetName().Name;
                        break;
                    }
                }
            }

            // If the host assembly is not loaded, the cached name stays null, the loop below finds
            // no match, and the method returns false.
            Debug.Assert(null != m_revitAPIAssemblyFullName);

            AssemblyName[] assemblyNameArray = assembly.GetReferencedAssemblies();
            AssemblyName assemblyName;
            for (int i = 0; i < assemblyNameArray.Length; i++)
            {
                assemblyName = assemblyNameArray[i];
                // This is an ordinal, case-sensitive equality, unlike the case-insensitive search
                // above.
                if (m_revitAPIAssemblyFullName == assemblyName.Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unload external tools
        /// </summary>
        /// <returns>true if they unload successfully, other false</returns>
        public abstract bool UnLoad();

        /// <summary>
        /// Load ClassNode from assembly
        /// </summary>
        /// <param name="assembly">Input assembly</param>
        /// <returns>true if load successfully, other false</returns>
        protected abstract bool LoadClassNodes(Assembly assembly);
    }

    /// <summary>
    /// CommandClassNode
    /// This ClassNode stored command class information
    /// </summary>
    public class CommandClassNode : ClassNode
    {
        private string m_menuItemName;
        private string m_description;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="save">Save this class information to the addin file</param>
        public CommandClassNode(bool save)
            : base(null, save)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inputClassName">Input class name</param>
        /// <param name="save">Save this class information to the addin file</param>
        public CommandClassNode(string inputClassName, bool save)
            : base(inputClassName, save)
        {
            // The menu item defaults to the class name without its namespace.
            m_menuItemName = GetPureClassName(inputClassName);
        }

        /// <summary>
        /// Get or set the Arrtibutes Menu
        /// </summary>
        public string MenuItemName
        {
            get
            {
                return m_menuItemName;
            }
            set
            {
                m_menuItemName = value;
            }
        }

        /// <summary>
        /// Get or set the Arrtibutes Description
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
            }
        }

        /// <summary>
        /// Get string not including namespace from inputClassName
        /// </summary>
        /// <param name="inputClassName">Input class name</param>
        /// <returns>String not including namespace</returns>
        private string GetPureClassName(string inputClassName)
        {
            int index = inputClassName.LastIndexOf(".");
            // The index from inputClassName also works on ClassName because the base constructor
            // has already stored the same string.
            string pureClassName = this.ClassName.Substring(index + 1);
            return pureClassName;
        }
    }



    /// <summary>
    /// ExternalCommands
    /// </summary>
    public class ExternalCommands : ExternalTools
    {
        /// <summary>
        /// ExternalCommands constructor
        /// </summary>
        /// <param name="filePath">Input file paht</param>
        public ExternalCommands(string filePath)
            : base(filePath)
        {
        }

        /// <summary>
        /// Unload the ExternalCommands
        /// </summary>
        /// <returns></returns>
        public override bool UnLoad()
        {
            return false;
        }

        /// <summary>
        /// Load ClassNode from assembly
        /// </summary>
        /// <param name="assembly">Input assembly</param>
        /// <returns>true if load successfully, other false</returns>
        protected override bool LoadClassNodes(Assembly assembly)
        {
            const bool debugging = true;
            int classcount = 0;
            Type[] types = null;

            try
            {
                //here we need to catch ReflectionTypeLoadException
                types = assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException rtle)
            {
                // When some types fail to load, the exception still carries the array of types,
                // with null entries for the ones that failed; those are skipped below.
                types = rtle.Types; 
                if (null == types)
                {
                    return false;
                }
            }

            foreach (Type type in types)
            {
                try
                {
                    if (null == type)
                        continue;

                    // Matched by full interface name through GetInterface, so only types
                    // implementing this exact interface are picked up.
                    const string iface = "Autodesk.Revit.IExternalCommand";
                    Type implemented = type.GetInterface(iface);
                    if (null != implemented)
                    {
                        ClassNode classNode = new CommandClassNode(type.FullName, debugging);
                        m_classNodeList.Add(classNode);
                        classcount += 1;
                    }
                }
                catch (Exception)
                {
                    // A single failing type aborts the whole scan, and any nodes added before it
                    // stay in the list.
                    return false;
                }
            }
            // An assembly with no command class counts as a failed load.
            if (0 == classcount) return false;
            else return true;
        }
    }

    #region Command pattern
    /// <summary>
    /// LoadCommand class
    /// </summary>
    public class LoadCommand : Command
    {
        private string m_filePath;
        private DataManager m_dataManager;
        private Flags m_flag;

        /// <summary>
        /// Flags
        /// </summary>
        public enum Flags
        {
            /// <summary>
            /// Commands and Applications mean only that kind was found, and Mixed means both were.
            /// </summary>
            Commands,
            Applications,
            Mixed,
            /// <summary>
            /// Stays None until LoadFile succeeds for at least one kind.
            /// </summary>
            None
        }

        /// <summary>
        /// LoadCommand's constructor
        /// </summary>
        /// <param name="dataManager">DataManger</param>
        public LoadCommand(DataManager dataManager)
        {
            m_dataManager = dataManager;
            m_flag = Flags.None;
            m_filePath = null;
        }

        /// <summary>
        /// Interface function
        /// </summary>
        public override bool Do()
        {
            return true;
        }

        /// <summary>
        /// Get the file path of the assembly
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_filePath;
            }
        }

        /// <summary>
        /// Get file name only
        /// </summary>
        public string FileName
        {
            get
            {
                return GetFileName(m_filePath);
            }
            set
            {
                // The setter stores a full path, while the getter returns only the part after the
                // last backslash.
                m_filePath = value;
            }
        }

        /// <summary>
        /// Get the action flag for this command
        /// </summary>
        public Flags Flag
        {
            get
            {
                return m_flag;
            }
        }

        /// <summary>
        /// Load external tools' selected file,
        /// and add them to the m_dataManager if they are not in the m_dataManger
        /// Modify the m_flag to Applications/Commands/Mixed if they are loaded successfully
        /// </summary>
        /// <param name="filePath">The loaded path</param>
        /// <param name="loadedFilePath">The loaded file path</param>
        /// <returns>True if they are loaded, false otherwise</returns>
        public bool LoadFile(string filePath, ref string loadedFilePath)
        {
            m_filePath = filePath;
            ExternalCommands externalCommands = new ExternalCommands(m_filePath);
            ExternalApplications externalApplications = new ExternalApplications(m_filePath);
            bool isCommandLoaded = false;
            bool isApplicationLoaded = false;
            isCommandLoaded = externalCommands.Load();
            if (isCommandLoaded)
            {
                m_dataManager.AddExternalCommands(externalCommands);
                m_flag = Flags.Commands;
                loadedFilePath = externalCommands.FilePath;
            }

            // Runs even when the command load succeeded, so a file holding both kinds is recorded
            // in both lists.
            isApplicationLoaded = externalApplications.Load();
            if (isApplicationLoaded)
            {
                m_dataManager.AddExternalApplications(externalApplications);
                // Overwrites Commands, so if both succeed the flag is corrected to Mixed below;
                // the application path also wins for loadedFilePath.
                m_flag = Flags.Applications;
                loadedFilePath = externalApplications.FilePath;
            }

            if (isCommandLoaded && isApplicationLoaded) m_flag = Flags.Mixed;
            else if (!isCommandLoaded && !isApplicationLoaded)
            {
                // When neither kind loads, loadedFilePath is left as the caller passed it and the
                // flag keeps its previous value.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get file name from file path
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>File name</returns>
        private string GetFileName(string path)
        {
            try
            {
                if (null != path)
                {
                    int lastSlashIndex = path.LastIndexOf(@"\");
                    if (0 > lastSlashIndex)
                    {
                        return path;
                    }
                    // For C:\a\b.dll this gives "\b.dll", and the next step drops the leading
                    // backslash.
                    string fullFileName = path.Substring(lastSlashIndex);
                    if (null != fullFileName)
                    {
                        return fullFileName.Substring(1);
                    }
                }
            }
            catch (Exception)
            {

            }
            return "";
        }
    }
    #endregion

    #region Command pattern
    /// <summary>
    /// Command base class
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// Do something
        /// </summary>
        /// <returns>true if success, otherwise false</returns>
        public abstract bool Do();
    }
    #endregion

    

    /// <summary>
    /// External applications
    /// </summary>
    public class ExternalApplications : ExternalTools
    {
        public ExternalApplications(string filePath)
            : base(filePath)
        {
        }

        public override bool UnLoad()
        {
            return false;
        }

        /// <summary>
        /// Same scan as for commands, except that a failure on one type ends the whole method
        /// through the outer catch.
        /// </summary>
        protected override bool LoadClassNodes(Assembly assembly)
        {
            try
            {
                int classCount = 0;
                Type[] types = null;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException rtle)
                {
                    types = rtle.Types;
                    if (null == types)
                    {
                        return false;
                    }
                }
                foreach (Type type in types)
                {
                    if (null == type)
                        continue;

                    const string iface = "Autodesk.Revit.IExternalApplication";
                    Type implemented = type.GetInterface(iface);
                    if (null != implemented)
                    {
                        // Application nodes are always created with save set to true, whatever the
                        // owner's bSave is.
                        ClassNode classNode = new ClassNode(type.FullName, true);
                        m_classNodeList.Add(classNode);
                        classCount += 1;
                    }
                }

                // An assembly with no application class counts as a failed load.
                if (0 == classCount) return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    }


    /// <summary>
    /// DataManager class
    /// </summary>
    public class DataManager
    {
        private List<ExternalCommands> m_externalCommandsList;
        private List<ExternalApplications> m_externalApplicationsList;

        /// <summary>
        /// Constructor
        /// </summary>
        public DataManager()
        {
            m_externalCommandsList = new List<ExternalCommands>();
            m_externalApplicationsList = new List<ExternalApplications>();
        }

        /// <summary>
        /// Add an external commands to the m_externalCommandsList
        /// If the commands' file path is in the m_externalCommandsList, 
        /// the commands will be modified
        /// </summary>
        /// <param name="commands"></param>
        public void AddExternalCommands(ExternalCommands commands)
        {
            Debug.Assert(null != m_externalCommandsList);

            if (null != m_externalCommandsList)
            {
                foreach (ExternalCommands temp in m_externalCommandsList)
                {
                    if (SameFile(commands.FilePath, temp.FilePath))
                    {
                        // Changing the list inside foreach is only allowed here because the method
                        // returns right after, before the enumerator moves on.
                        m_externalCommandsList.Remove(temp);
                        m_externalCommandsList.Add(commands);
                        return;
                    }
                }
                m_externalCommandsList.Add(commands);
            }
        }

        /// <summary>
        /// Add an external applications to the m_externalApplicationsList
        /// If the applications' file path is in the m_externalApplicationsList, 
        /// the applications will be modified
        /// </summary>
        /// <param name="applications"></param>
        public void AddExternalApplications(ExternalApplications applications)
        {
            Debug.Assert(null != m_externalApplicationsList);

            if (null != m_externalApplicationsList)
            {
                foreach (ExternalApplications temp in m_externalApplicationsList)
                {
                    if (SameFile(applications.FilePath, temp.FilePath))
                    {
                        m_externalApplicationsList.Remove(temp);
                        m_externalApplicationsList.Add(applications);
                        return;
                    }
                }
                m_externalApplicationsList.Add(applications);
            }
        }

        /// <summary>
        /// Remove an external commands from the m_externalCommandsList
        /// </summary>
        /// <param name="commands"></param>
        public void RemoveExternalCommands(ExternalCommands commands)
        {
            Debug.Assert(null != m_externalCommandsList);
            if (null != m_externalCommandsList)
            {
                // Removal uses the list's default equality, which is reference equality here, so
                // the object passed must be the same one that was added.
                m_externalCommandsList.Remove(commands);
            }
        }

        /// <summary>
        /// Remove an external applications from the m_externalApplicationsList
        /// </summary>
        /// <param name="applications"></param>
        public void RemoveExternalApplications(ExternalApplications applications)
        {
            Debug.Assert(null != m_externalApplicationsList);
            if (null != m_externalApplicationsList)
            {
                m_externalApplicationsList.Remove(applications);
            }
        }

        /// <summary>
        /// Remove external tools
        /// Determine the tools is Commands or Applications
        /// </summary>
        /// <param name="tools">Input external tools</param>
        public void RemoveExternalTools(ExternalTools tools)
        {
            // A tool that is neither kind is ignored without error.
            ExternalCommands externalCommands = tools as ExternalCommands;
            if (null != externalCommands)
            {
                RemoveExternalCommands(externalCommands);
            }
            else
            {
                ExternalApplications externalApplications = tools as ExternalApplications;
                if (null != externalApplications)
                {
                    RemoveExternalApplications(externalApplications);
                }
            }
        }

        /// <summary>
        /// Get the ExternalCommands from input filePath
        /// If have, return this ExternalCommands, else return null;
        /// </summary>
        /// <param name="filePath">Input file path</param>
        /// <returns>ExternalCommands object if have, otherwise null</returns>
        public ExternalCommands GetExternalCommands(string filePath)
        {
            // Returns the first match; AddExternalCommands keeps at most one entry per file, so
            // there is never a second.
            foreach (ExternalCommands temp in m_externalCommandsList)
            {
                if (SameFile(filePath, temp.FilePath))
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the ExternalApplications from input filePath
        /// if have, return this ExternalApplications, else return null;
        /// </summary>
        /// <param name="filePath">Input filePath</param>
        /// <returns>ExternalApplications if have, othewise null</returns>
        public ExternalApplications GetExternalApplications(string filePath)
        {
            foreach (ExternalApplications temp in m_externalApplicationsList)
            {
                if (SameFile(filePath, temp.FilePath))
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the ExternalCommands list
        /// DataManager Processes it, forbid outside to modifier it
        /// </summary>
        public ReadOnlyCollection<ExternalCommands> ExternalCommandsList
        {
            get
            {
                // The wrapper is a view over the live list, so later adds and removes show through
                // it.
                ReadOnlyCollection<ExternalCommands> readOnlyExternalCommandsList = new ReadOnlyCollection<ExternalCommands>(m_externalCommandsList);
                return readOnlyExternalCommandsList;
            }
        }

        /// <summary>
        /// Get the external applications list
        /// DataManager Processes it, forbid outside to modifier it
        /// </summary>
        public ReadOnlyCollection<ExternalApplications> ExternalApplicationsList
        {
            get
            {
                ReadOnlyCollection<ExternalApplications> readOnlyExternalApplicationsList = new ReadOnlyCollection<ExternalApplications>(m_externalApplicationsList);
                return readOnlyExternalApplicationsList;
            }
        }

        /// <summary>
        /// Get the numbert of class node in the ExternalCommands
        /// </summary>
        public int CommandClassCount
        {
            get
            {
                // Adds up the class nodes of every loaded command file, for example 2 files with 3
                // and 1 commands give 4.
                int classNodeCount = 0;
                foreach (ExternalCommands externalCommands in m_externalCommandsList)
                {
                    classNodeCount += externalCommands.ClassNodeList.Count;
                }
                return classNodeCount;
            }
        }

        /// <summary>
        /// Get the numbert of class node in the ExternalApplications
        /// </summary>
        public int ApplicationClassCount
        {
            get
            {
                int classNodeCount = 0;
                foreach (ExternalApplications externalApplications in m_externalApplicationsList)
                {
                    classNodeCount += externalApplications.ClassNodeList.Count;
                }
                return classNodeCount;
            }
        }

        /// <summary>
        /// Whether the two file paths are the same file
        /// </summary>
        /// <param name="file1">One file path</param>
        /// <param name="file2">The other file path</param>
        /// <returns>file names and file paths are the same then return true, otherwise false</returns>
        public static bool SameFile(string file1, string file2)
        {
            // Compares ignoring case and surrounding spaces, so " C:\A.dll" and "c:\a.dll" match;
            // it does not resolve relative paths and throws if either argument is null.
            return (0 == String.Compare(file1.Trim(), file2.Trim(), true)) ? true : false;
        }

    }

    /// <summary>
    /// UnloadCommand class 
    /// </summary>
    public class UnloadCommand : Command
    {
        private DataManager m_dataManager;
        private ExternalTools m_tools;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataManager">DataManager</param>
        /// <param name="tools">External tools</param>
        public UnloadCommand(DataManager dataManager, ExternalTools tools)
        {
            m_dataManager = dataManager;
            m_tools = tools;
        }

        /// <summary>
        /// Interface function
        /// Unload the m_tools, and remove the m_tools from m_dataManger
        /// </summary>
        /// <returns>true if unload successfully, otherwise false</returns>
        public override bool Do()
        {
            try
            {
                //interface reserved
                m_tools.UnLoad();
                m_dataManager.RemoveExternalTools(m_tools);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
    }



    /// <summary>
    /// Data file operation
    /// </summary>
    public abstract class FileOperator
    {
        protected DataManager m_dataManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataManager">Data manager</param>
        public FileOperator(DataManager dataManager)
        {
            m_dataManager = dataManager;
        }

        /// <summary>
        /// Save file
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// Read file
        /// </summary>
        public abstract void Read();
    }

}
