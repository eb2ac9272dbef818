/*
 * Represents the application-level hookup: it builds one Module for each immediate subfolder of
 * the hookup folder and disposes them all when the hookup is disposed. IsApp is true here, which
 * tells it apart from document hookups.
 */
namespace VSTA
{
    public class AppHookup : Hookup
    {
        public AppHookup(object application, string hookupFolder)
            : base(application, hookupFolder)
        {
        }

        #region methods

        /// <summary>
        /// The flag is set before the folder check, so a missing folder still counts as initialized
        /// and yields an empty module set. Two modules reporting the same ModuleName make Add
        /// throw.
        /// </summary>
        internal override void InitializeModules()
        {
            m_areModulesInitialized = true;

            if (!System.IO.Directory.Exists(m_hookupFolder))
                return;

            // get the module folders
            System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(m_hookupFolder);
            System.IO.DirectoryInfo[] folders = folder.GetDirectories();
            for (int i = 0; i < folders.Length; ++i)
            {
                System.IO.DirectoryInfo moduleFolder = folders[i];
                // create the module for the current folder
                Module module = new Module(this, moduleFolder.Name);
                m_dicModules.Add(module.ModuleName, module);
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
        }

        /// <summary>
        /// Both branches dispose the modules, because disposeManaged delegates to disposeUnmanaged.
        /// The finally blocks make sure base.Dispose still runs if a module throws.
        /// </summary>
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
            get { return true; }
        }
        #endregion properties

    }
}
