using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System;
using System.Collections.Generic;

namespace RevitVSTA
{
    public partial class HostTypeMapProvider : ITypeMapProvider
    {
        private Dictionary<Type, String> typeToCanonicalName;

        private Dictionary<String, Type> canonicalToTypeName;

        #region ITypeMapProvider Members

        /// <summary>
        /// Returns null for a type with no mapping, so callers must treat null as an unknown type.
        /// </summary>
        public virtual string GetCanonicalNameForType(Type type)
        {
            if (typeToCanonicalName.ContainsKey(type))

                return typeToCanonicalName[type];

            return null;
        }

        /// <summary>
        /// Reverse lookup; an unregistered canonical name yields null rather than throwing.
        /// </summary>
        public virtual Type GetTypeForCanonicalName(string canonicalName)
        {
            if (canonicalToTypeName.ContainsKey(canonicalName))
                return canonicalToTypeName[canonicalName];

            return null;
        }

        #endregion ITypeMapProvider Members
    }
}
