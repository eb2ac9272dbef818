/*
 * Hands the VSTA runtime a single host object: the one given to the constructor is returned for
 * any requested type or cookie.
 */
using System;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace VSTA
{
    public class HostItemProvider : IHostItemProvider
    {
        #region constructors
        private object m_hostObject;

        public HostItemProvider(Object obj)
        {
            m_hostObject = obj;
        }
        #endregion constructors

        #region IHostItemProvider Members
        public virtual object GetHostObject(Type primaryType, string primaryCookie)
        {
            return m_hostObject;
        }
        #endregion
    }
}
