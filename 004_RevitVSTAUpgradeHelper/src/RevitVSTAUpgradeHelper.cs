/*
 * Supplies Revit-specific settings to the VSTA design-time upgrade: references to drop and add, a
 * host GUID, and a mapping from old macro base types to entry-point types. Every member is an
 * explicit interface implementation, so callers reach it only through IVstaUpgradeHelper.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Tools.Applications.DesignTime;
namespace RevitVSTAUpgradeHelper
{
    public class RevitVSTAUpgradeHelper : IVstaUpgradeHelper
    {
        #region IVstaUpgradeHelper Members

        /// <summary>
        /// Builds a new list on each get holding one strong-named Revit.Proxy reference, the
        /// counterpart of RemovedReferences, which names it only by simple name.
        /// </summary>
        List<Microsoft.VisualStudio.Tools.Applications.DesignTime.AddedReference> IVstaUpgradeHelper.AddedReferences
        {
            get
            {
                List<Microsoft.VisualStudio.Tools.Applications.DesignTime.AddedReference> references = new List<AddedReference>();
                references.Add(new AddedManagedReference("Revit.Proxy, Version=2.0.0.0, Culture=neutral, PublicKeyToken=4de18433977df731, processorArchitecture=MSIL"));

                return references;
            }
        }

        /// <summary>
        /// This and the other string members return empty strings.
        /// </summary>
        string IVstaUpgradeHelper.DebugInfoCommandLine
        {
            get { return ""; }
        }

        string IVstaUpgradeHelper.DebugInfoExeName
        {
            get { return ""; }
        }

        string IVstaUpgradeHelper.IconImageList
        {
            get { return ""; }
        }

        /// <summary>
        /// Parses a fixed string into a new Guid on every get; the Guid(string) constructor accepts
        /// the surrounding braces.
        /// </summary>
        Guid IVstaUpgradeHelper.InProcessHostGuid
        {
            get { return new Guid("{f2d1070d-feff-4610-9403-9476ff28253d}"); }
        }

        List<Microsoft.VisualStudio.Tools.Applications.DesignTime.RemovedReference> IVstaUpgradeHelper.RemovedReferences
        {
            get 
            {
                List<Microsoft.VisualStudio.Tools.Applications.DesignTime.RemovedReference> references = new List<RemovedReference>();
                references.Add(new RemovedReference("Revit.Proxy"));

                return references;
            }
        }

        string IVstaUpgradeHelper.TemplatesPath
        {
            get { return ""; }
        }

        /// <summary>
        /// Only two exact, case-sensitive names are mapped. For example, "Autodesk.Revit.Document"
        /// gives DocumentEntryPoint with IEntryPoint. Any other input, null included, leaves both
        /// values null, and an UpdatedBaseType is still returned.
        /// </summary>
        UpdatedBaseType IVstaUpgradeHelper.UpdateBaseType(string oldBaseType)
        {
            string updatedBaseType = null;
            string updatedInterface = null;

            if ("Autodesk.Revit.Application" == oldBaseType)
            {
                updatedBaseType = "Autodesk.Revit.ApplicationEntryPoint";
                updatedInterface = "Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint";
            }
            else if ("Autodesk.Revit.Document" == oldBaseType)
            {
                updatedBaseType = "Autodesk.Revit.DocumentEntryPoint";
                updatedInterface = "Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint";
            }

            return new UpdatedBaseType(updatedBaseType, updatedInterface);
        }

        #endregion
    }
}
