// Runner standing in for the macro IDE's upgrade step: asks the helper, through its interface,
// for the references and host settings, and for the base type of each old base type given.
using System;
using Microsoft.VisualStudio.Tools.Applications.DesignTime;

namespace UpgradeRunner
{
    class Program
    {
        static void Main(string[] args)
        {
            IVstaUpgradeHelper helper = new RevitVSTAUpgradeHelper.RevitVSTAUpgradeHelper();
            foreach (AddedReference reference in helper.AddedReferences)
                Console.WriteLine("add reference: " + ((AddedManagedReference)reference).AssemblyName);
            foreach (RemovedReference reference in helper.RemovedReferences)
                Console.WriteLine("remove reference: " + reference.AssemblyName);
            Console.WriteLine("in-process host: " + helper.InProcessHostGuid);
            Console.WriteLine("debug: '" + helper.DebugInfoExeName + "' '" + helper.DebugInfoCommandLine + "', icons: '" + helper.IconImageList + "', templates: '" + helper.TemplatesPath + "'");
            foreach (string oldBaseType in args)
            {
                UpdatedBaseType updated = helper.UpdateBaseType(oldBaseType);
                Console.WriteLine(oldBaseType + " -> " + (updated.BaseType ?? "(none)") + ", " + (updated.Interface ?? "(none)"));
            }
        }
    }
}
