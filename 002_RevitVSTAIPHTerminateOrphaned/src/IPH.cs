using System;

using Microsoft.VisualStudio.Tools.Applications.DesignTime;
using Microsoft.VisualStudio.Tools.Applications.DesignTime.Interop;
using System.Diagnostics;
using System.Threading;
using System.Management;


namespace RevitVSTAIPHTerminateOrphaned
{
    public class IPH : IInProcessHost
    {
        static int hostProcessID; //the processid of the parent, using 0 as an invalid processid as that is our loader executable which isn't meaningful

        /// <summary>
        /// A callback from VSTA
        /// </summary>
        /// <param name="newHostAdapter">A reference to the VSTA host.</param>
        public void SetAdapter(IVstaHostAdapter newHostAdapter)
        {
            // Runs on each SetAdapter call; a second call starts a second watcher thread, and all
            // of them read the one static id.
            hostProcessID = this.GetParentProcess(Process.GetCurrentProcess().Id); //get the host's ID to watch
            if (hostProcessID != 0)
            {
                Thread checkForOrphaned = new Thread(new ThreadStart(CheckForHostProcess)); //create a thread to watch for the parent going away
                checkForOrphaned.Name = string.Format("CheckForHostProcessObserverThread");
                checkForOrphaned.Start();
            }
        }

        /// <summary>
        /// Queries WMI to get the parent process of the specified Id.
        /// </summary>
        /// <param name="Id">The Id to get the parent process for.</param>
        /// <returns>The Id of the parent process, or 0 if the specified process doesn't have a parent.</returns>
        private int GetParentProcess(int Id)
        {
            int parentPid = 0;
            // WMI keys win32_process by Handle, which holds the process id as a string.
            using (ManagementObject mo = new ManagementObject("win32_process.handle='" + Id.ToString() + "'"))
            {
                mo.Get();
                // ParentProcessId stays stored even after the parent exits, so the id can be stale
                // or reused.
                parentPid = Convert.ToInt32(mo["ParentProcessId"]);
            }
            return parentPid;
        }

        /// <summary>
        /// Loops forever with a 5 second sleep in between, testing to see if the parent process is running.
        /// The process is terminated once the host process is no longer running.
        /// </summary>
        private static void CheckForHostProcess()
        {
            while (true)
            {
                try
                {
                    // Process.GetProcessById throws ArgumentException once no process has this id,
                    // so the catch is the only path that ends the helper; any other exception
                    // thrown here also ends it.
                    // The returned object is disposed so that its process handle is not kept (and
                    // looked up again) after the parent has gone.
                    Process.GetProcessById(hostProcessID).Dispose(); //if the process is still there, this won't throw.

                }
                catch
                {
                    //see if our own process should still be running
                    Process thisProcess = Process.GetCurrentProcess();
                    if (thisProcess.HasExited == false) //kill the process instead of aborting the thread, don't want to leave anything
                    {
                        // Kill ends this process outright, taking down the add-in process and
                        // every thread in it, so the loop never resumes.
                        thisProcess.Kill();
                    }
                    else
                    {
                        Thread.CurrentThread.Abort();
                    }
                }
                // Five seconds is the longest an orphan lingers before the next check.
                Thread.Sleep(5000);
            }
        }
    }
}
