// Stand-in for the macro IDE's design-time and runtime interfaces (the IDE is a host program and
// is not rebuilt): only the members the suite's parts implement or call, holding what they are given.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Tools.Applications.DesignTime.Interop
{
    public interface IVstaHostAdapter
    {
    }

    public interface IInProcessHost
    {
        void SetAdapter(IVstaHostAdapter newHostAdapter);
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.DesignTime
{
    public abstract class AddedReference
    {
    }

    public class AddedManagedReference : AddedReference
    {
        public AddedManagedReference(string assemblyName) { AssemblyName = assemblyName; }
        public string AssemblyName { get; private set; }
    }

    public class RemovedReference
    {
        public RemovedReference(string assemblyName) { AssemblyName = assemblyName; }
        public string AssemblyName { get; private set; }
    }

    public class UpdatedBaseType
    {
        public UpdatedBaseType(string baseType, string @interface) { BaseType = baseType; Interface = @interface; }
        public string BaseType { get; private set; }
        public string Interface { get; private set; }
    }

    public interface IVstaUpgradeHelper
    {
        List<AddedReference> AddedReferences { get; }
        string DebugInfoCommandLine { get; }
        string DebugInfoExeName { get; }
        string IconImageList { get; }
        Guid InProcessHostGuid { get; }
        List<RemovedReference> RemovedReferences { get; }
        string TemplatesPath { get; }
        UpdatedBaseType UpdateBaseType(string oldBaseType);
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    public interface ITypeMapProvider
    {
        string GetCanonicalNameForType(Type type);
        Type GetTypeForCanonicalName(string canonicalName);
    }

    public interface IHostItemProvider
    {
        object GetHostObject(Type primaryType, string primaryCookie);
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.DesignTime
{
    /// <summary>
    /// The macro IDE: records what it was asked to open and stop, and answers which module
    /// projects it has open.
    /// </summary>
    public static class MacroIde
    {
        private static readonly List<string> openProjects = new List<string>();

        public static readonly List<string> Requests = new List<string>();

        public static void OpenModule(string projectFolder)
        {
            Requests.Add("open " + projectFolder);
            if (!openProjects.Contains(projectFolder))
                openProjects.Add(projectFolder);
        }

        public static void OpenMacro(string projectFolder, string macroName)
        {
            OpenModule(projectFolder);
            Requests.Add("show " + macroName);
        }

        public static bool IsModuleOpen(string projectFolder)
        {
            return openProjects.Contains(projectFolder);
        }

        public static void CloseModule(string projectFolder)
        {
            openProjects.Remove(projectFolder);
        }

        public static void StopDebugging()
        {
            Requests.Add("stop debugging");
        }
    }
}
