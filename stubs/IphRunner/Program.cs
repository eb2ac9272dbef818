// Runner standing in for the macro IDE's in-process host: creates IPH, hands it an adapter and
// stays alive as the IDE process would, until IPH ends the process.
using System;
using System.Threading;
using Microsoft.VisualStudio.Tools.Applications.DesignTime.Interop;

namespace IphRunner
{
    class Program : IVstaHostAdapter
    {
        static void Main()
        {
            IInProcessHost host = new RevitVSTAIPHTerminateOrphaned.IPH();
            host.SetAdapter(new Program());
            Console.WriteLine("in-process host running, pid " + System.Diagnostics.Process.GetCurrentProcess().Id);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
