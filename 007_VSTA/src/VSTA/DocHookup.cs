/*
 * Manages the macro modules of one native document, reached through the ADocument pointer. Each
 * public edit operation looks the module up by name and calls tryEditModule to honour worksharing
 * checkout. It then marks the native document modified and passes the work on to the Module.
 * Failures come back as false rather than exceptions, except in the string DeleteModule. Disposal
 * disposes every module and also removes the hookup folder from disk.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VSTA
{
    /// <summary>
    /// Base hookup class for documents
    /// </summary>
    public class DocHookup : Hookup
    {
        #region fields
        /// <summary>
        /// Modules removed through DeleteModule are added here after being taken out of
        /// m_dicModules, so they stay referenced.
        /// </summary>
        protected List<Module> m_deletedModules;
        /// <summary>
        /// Native document handle passed to every NativeMethods call here. Its lifetime is owned
        /// outside this class.
        /// </summary>
        protected unsafe ADocument* m_pADoc;
        #endregion fields

        public unsafe DocHookup(object document, string hookupFolder, ADocument* pADoc)
            : base(document, hookupFolder)
        {
            m_pADoc = pADoc;
            m_deletedModules = new List<Module>();
        }

        #region methods
        /// <summary>
        /// Each immediate subfolder of the document's hookup folder is one module.
        /// </summary>
        internal override void InitializeModules()
        {
            m_areModulesInitialized = true;
            if (System.IO.Directory.Exists(m_hookupFolder))
                foreach (System.IO.DirectoryInfo moduleFolder in new System.IO.DirectoryInfo(m_hookupFolder).GetDirectories())
                    m_dicModules.Add(moduleFolder.Name, new Module(this, moduleFolder.Name));
        }

        /// <summary>
        /// Removes the module from the hookup and keeps it among the deleted modules; with
        /// deleteFolder its folder is removed from disk too.
        /// </summary>
        protected bool DeleteModule(Module module, bool deleteFolder)
        {
            m_dicModules.Remove(module.ModuleName);
            m_deletedModules.Add(module);
            // The folder path is read before Dispose, so it is already in hand when the directory
            // is deleted afterwards.
            string moduleFolder = module.ModuleFolder;
            module.Dispose();
            if (deleteFolder)
                DeleteDirectory(moduleFolder, 10);
            return true;
        }

        /// <summary>
        /// Marks the native document modified.
        /// </summary>
        public override unsafe void SetModifiedFlag()
        {
            NativeMethods.ADocument_setModified(m_pADoc);
        }

        internal unsafe bool isWorksharingEnabled()
        {
            return NativeMethods.ADocument_isWorkshared(m_pADoc);
        }

        /// <summary>
        /// Unlike the other edit operations, this one has no try/catch. Exceptions from the lookup,
        /// the checkout test or the deletion reach the caller.
        /// </summary>
        public override bool DeleteModule(String moduleName)
        {
            Module module = GetModule(moduleName);
            if (null == module)
                return false;

            if (!tryEditModule(module))
                return false;

            // The document is marked modified before the module operation runs. A later false
            // result from the module does not undo the flag.
            SetModifiedFlag();

            return DeleteModule(module, true);
        }

        /// <summary>
        /// No checkout test is made for a new module. If the name already exists, Add throws and
        /// the method returns false.
        /// </summary>
        public override bool NewModule(String moduleName, bool isCSharp, String moduleDesc)
        {
            try
            {
                Module module = new Module(this, moduleName, isCSharp, moduleDesc);
                m_dicModules.Add(moduleName, module);
                SetModifiedFlag();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        public override bool EditModule(String moduleName)
        {
            try
            {
                Module module = GetModule(moduleName);
                if (null == module)
                    return false;

                if (!tryEditModule(module))
                    return false;

                SetModifiedFlag();

                return module.EditModule();
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override bool SetModuleProperties(String oldModuleName, String newModuleDesc)
        {
            try
            {
                Module module = GetModule(oldModuleName);
                if (null == module)
                    return false;

                if (!tryEditModule(module))
                    return false;

                SetModifiedFlag();

                return module.SetModuleProperties(newModuleDesc);
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override bool EditMacro(String moduleName, String macroName)
        {
            try
            {
                Module module = GetModule(moduleName);
                if (null == module)
                    return false;

                if (!tryEditModule(module))
                    return false;

                SetModifiedFlag();

                return module.EditMacro(macroName);
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override bool NewMacro(String moduleName, String macroName, String macroDesc)
        {
            try
            {
                Module module = GetModule(moduleName);
                if (null == module)
                    return false;

                if (!tryEditModule(module))
                    return false;

                SetModifiedFlag();

                return module.NewMacro(macroName, macroDesc);
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override bool DeleteMacro(String moduleName, String macroName)
        {
            try
            {
                Module module = GetModule(moduleName);
                if (null == module)
                    return false;
                if (!tryEditModule(module))
                    return false;

                SetModifiedFlag();

                return module.DeleteMacro(macroName);
            }
            catch (Exception)
            {
            }
            return false;
        }

        public override bool SetMacroProperties(String moduleName, String oldMacroName, String newMacroDesc)
        {
            try
            {
                Module module = GetModule(moduleName);
                if (null == module)
                    return false;

                if (!tryEditModule(module))
                    return false;

                SetModifiedFlag();

                return module.SetMacroProperties(oldMacroName, newMacroDesc);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Every module whose IDE is visible gets its history date refreshed and marks the document
        /// modified. With three such modules, SetModifiedFlag is called three times.
        /// </summary>
        public override void updateModulesWithIDEOpened()
        {

            foreach (Module module in m_dicModules.Values)
            {
                if (module.IsIDEVisible)
                {
                    module.UpdateModuleHistDate();
                    SetModifiedFlag();
                }
            }

        }

        #region destructors
        private void disposeUnmanaged()
        {
            foreach (Module module in m_dicModules.Values)
            {
                if (module != null)
                    module.Dispose();
            }
            // The document's whole hookup folder is deleted after its modules are disposed, which
            // AppHookup does not do.
            DeleteDirectory(m_hookupFolder, 10);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    disposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    disposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        private void disposeManaged()
        {
            disposeUnmanaged();
        }
        #endregion destructors

        #endregion methods

        #region properties
        public override bool IsApp
        {
            get { return false; }
        }
        #endregion properties

        /// <summary>
        /// The bool result is marshalled as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal unsafe bool tryEditModule(Module module)
        {
            // When worksharing is off, or the module has no native macro element, editing is
            // allowed. Otherwise the native checkout check decides.
            if (module == null)
                return false;

            if (isWorksharingEnabled())
            {
                APIVSTAMacroElem* pEMModule = module.getVSTAMacroElement();
                if (pEMModule != null && !NativeMethods.BasicFileInfo_IsCheckedOutOrNotNeeded(m_pADoc, pEMModule))
                    return false;
            }
            return true;
        }

        internal unsafe ADocument* getADocument()
        {
            return m_pADoc;
        }
    }
}
