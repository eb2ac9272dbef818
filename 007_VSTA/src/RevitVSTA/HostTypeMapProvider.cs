/*
 * Translates both ways between Revit's Application and Document types and string names for the
 * VSTA runtime. The constructor fills two dictionaries with the same pairs, keyed by full type
 * name, and the lookup methods only read them.
 */
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System;
using System.Collections.Generic;
using Autodesk.Revit;

namespace RevitVSTA
{
    public partial class HostTypeMapProvider : ITypeMapProvider
    {
        /// <summary>
        /// Both maps hold the same pairs and must change together, or one lookup direction will
        /// miss.
        /// </summary>
        Dictionary<Type, string> typeToCanonicalName;
        Dictionary<string, Type> canonicalToTypeName;

        /// <summary>
        /// Maps the host object types that the hookups hand out (the application and the
        /// document) to their canonical names, which are their full names.
        /// </summary>
        public HostTypeMapProvider()
        {
            typeToCanonicalName = new Dictionary<Type, string>();
            canonicalToTypeName = new Dictionary<string, Type>();
            foreach (Type type in new Type[] { typeof(Application), typeof(Document) })
            {
                typeToCanonicalName.Add(type, type.FullName);
                canonicalToTypeName.Add(type.FullName, type);
            }
        }

        #region ITypeMapProvider Members

        public virtual string GetCanonicalNameForType(Type type)
        {
            if (typeToCanonicalName.ContainsKey(type))

                return typeToCanonicalName[type];

            // Matching is on the exact type, so a derived type gets null.
            return null;
        }

        public virtual Type GetTypeForCanonicalName(string canonicalName)
        {
            // Name matching is exact and case-sensitive, and a null name makes ContainsKey throw.
            if (canonicalToTypeName.ContainsKey(canonicalName))
                return canonicalToTypeName[canonicalName];

            return null;
        }

        #endregion ITypeMapProvider Members
    }
}
