using System;
using System.Collections.Generic;
using Autodesk.Revit;

namespace RevitVSTA
{
    public partial class HostTypeMapProvider : Microsoft.VisualStudio.Tools.Applications.Runtime.ITypeMapProvider
    {
        /// <summary>
        /// Forward lookup from host type to canonical name; paired with the reverse map below.
        /// </summary>
        Dictionary<Type, string> typeToCanonicalName;
        /// <summary>
        /// Reverse lookup from canonical name back to host type.
        /// </summary>
        Dictionary<string, Type> canonicalToTypeName;
    }
}
