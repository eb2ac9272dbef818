using System;
using System.Collections.Generic;

namespace VSTA
{
    /// <summary>
    /// Creates and holds the application hookup and one hookup per document; a failure while
    /// creating one disables macros for the session.
    /// </summary>
    public class HookupMgr
    {
        private static HookupMgr s_instance;
        private static bool s_isDisabledByException;
        private AppHookup m_appHookup;
        private List<DocHookup> m_docHookups = new List<DocHookup>();
        private DocHookup m_activeDocHookup;

        public static HookupMgr GetInstance()
        {
            if (null == s_instance)
                s_instance = new HookupMgr();
            return s_instance;
        }

        public static bool IsDisabledByException()
        {
            return s_isDisabledByException;
        }

        public AppHookup GetAppHookup()
        {
            return m_appHookup;
        }

        /// <summary>
        /// The application hookup over its folder, with its modules loaded; null once disabled.
        /// </summary>
        public AppHookup CreateAppHookup(object application, string hookupFolder)
        {
            AppHookup hookup = Initialize(new AppHookup(application, hookupFolder));
            if (null != hookup)
                m_appHookup = hookup;
            return hookup;
        }

        /// <summary>
        /// A document's hookup over its folder, with its modules loaded; it becomes the active one.
        /// </summary>
        public unsafe DocHookup CreateDocHookup(object document, string hookupFolder, ADocument* pADoc)
        {
            DocHookup hookup = Initialize(new DocHookup(document, hookupFolder, pADoc));
            if (null != hookup)
            {
                m_docHookups.Add(hookup);
                m_activeDocHookup = hookup;
            }
            return hookup;
        }

        private T Initialize<T>(T hookup) where T : Hookup
        {
            if (s_isDisabledByException)
                return null;
            try
            {
                hookup.UpdateModules();
                return hookup;
            }
            catch (Exception)
            {
                s_isDisabledByException = true;
                return null;
            }
        }

        public void SetActiveDocument(DocHookup hookup)
        {
            m_activeDocHookup = hookup;
        }

        public DocHookup GetHookupOfActiveDocument()
        {
            return m_activeDocHookup;
        }

        public unsafe DocHookup GetHookupOfDocument(ADocument* pADoc)
        {
            return m_docHookups.Find(hookup => hookup.getADocument() == pADoc);
        }

        /// <summary>
        /// Hands each hookup's current module and macro names to the native container.
        /// </summary>
        public unsafe void GetHookupDatas(ValueBox* vstaHookupDatas)
        {
            if (null != m_appHookup)
                NativeMethods.ValueBox_add(vstaHookupDatas, m_appHookup.GetHookupData());
            foreach (DocHookup hookup in m_docHookups)
                NativeMethods.ValueBox_add(vstaHookupDatas, hookup.GetHookupData());
        }
    }

    /// <summary>
    /// The macro IDE's debugging, driven by the host.
    /// </summary>
    public static class DesignTime
    {
        public static void StopDebugging()
        {
            Microsoft.VisualStudio.Tools.Applications.DesignTime.MacroIde.StopDebugging();
        }
    }
}
