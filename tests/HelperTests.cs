/*
 * Checks two helpers. OrphanWatchTests starts a runner under a shell that stays alive as the
 * runner's parent, confirms the runner is alive, kills that parent, and then polls /proc until the
 * runner is gone or fifteen seconds have passed. UpgradeHelperTests checks how the upgrade helper
 * maps base types, which references it adds and removes, and its host settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.VisualStudio.Tools.Applications.DesignTime;
using Xunit;

namespace Tests
{
    public class OrphanWatchTests
    {
        /// <summary>
        /// Reads /proc/&lt;pid&gt;/stat and takes the first character after the first ')', which is
        /// the process state; a missing file or the zombie state 'Z' both count as not running, so
        /// a process that has ended but is still unreaped reads as gone.
        /// </summary>
        static bool Running(int pid)
        {
            string stat = "/proc/" + pid + "/stat";
            return File.Exists(stat) && File.ReadAllText(stat).Split(')')[1].Trim()[0] != 'Z';
        }

        [Fact]
        public void RunnerEndsOnceItsParentIsGone()
        {
            string runner = Path.Combine(Path.GetDirectoryName(typeof(OrphanWatchTests).Assembly.Location), "IphRunner.exe");
            // The shell starts mono in the background, prints the background pid through $!, and
            // then exec replaces itself with sleep 60, so the process in parent stays the runner's
            // parent until it is killed.
            ProcessStartInfo info = new ProcessStartInfo("/bin/sh", "-c \"mono '" + runner + "' >/dev/null & echo $!; exec sleep 60\"") { UseShellExecute = false, RedirectStandardOutput = true };
            Process parent = Process.Start(info);
            int pid = int.Parse(parent.StandardOutput.ReadLine());
            // The runner must still be alive after six seconds while its parent lives, which shows
            // that it does not end on its own.
            Thread.Sleep(6000);
            Assert.True(Running(pid));
            parent.Kill();
            parent.WaitForExit();
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 200 ms, for at most 15 seconds, until the runner has ended.
            while (Running(pid) && watch.Elapsed.TotalSeconds < 15)
                Thread.Sleep(200);
            Assert.False(Running(pid));
        }
    }

    public class UpgradeHelperTests
    {
        readonly IVstaUpgradeHelper helper = new RevitVSTAUpgradeHelper.RevitVSTAUpgradeHelper();

        [Theory]
        [InlineData("Autodesk.Revit.Application", "Autodesk.Revit.ApplicationEntryPoint")]
        [InlineData("Autodesk.Revit.Document", "Autodesk.Revit.DocumentEntryPoint")]
        [InlineData("Autodesk.Revit.Element", null)]
        [InlineData(null, null)]
        public void BaseTypeMapping(string oldBaseType, string newBaseType)
        {
            UpdatedBaseType updated = helper.UpdateBaseType(oldBaseType);
            Assert.Equal(newBaseType, updated.BaseType);
            // The entry-point interface is expected only when the base type maps, so unmapped and
            // null inputs must leave both properties null.
            Assert.Equal(newBaseType == null ? null : "Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint", updated.Interface);
        }

        [Fact]
        public void ReferencesAndHostSettings()
        {
            AddedManagedReference added = Assert.IsType<AddedManagedReference>(Assert.Single(helper.AddedReferences));
            Assert.StartsWith("Revit.Proxy, Version=2.0.0.0,", added.AssemblyName);
            Assert.Equal("Revit.Proxy", Assert.Single(helper.RemovedReferences).AssemblyName);
            Assert.Equal(new Guid("f2d1070d-feff-4610-9403-9476ff28253d"), helper.InProcessHostGuid);
            // Concatenation treats null as empty, so this passes only when each of the four values
            // is null or empty.
            Assert.Equal("", helper.DebugInfoExeName + helper.DebugInfoCommandLine + helper.IconImageList + helper.TemplatesPath);
        }
    }
}
