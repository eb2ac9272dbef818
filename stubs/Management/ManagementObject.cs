// Stand-in for System.Management's ManagementObject (no WMI under Mono): answers
// "win32_process.handle='N'" with the process's ParentProcessId, read from /proc/N/stat.
using System;
using System.IO;

namespace System.Management
{
    public class ManagementObject : IDisposable
    {
        private readonly string path;
        private int parentProcessId;

        public ManagementObject(string path)
        {
            this.path = path;
        }

        public void Get()
        {
            string pid = path.Substring(path.IndexOf('\'') + 1).TrimEnd('\'');
            string stat = File.ReadAllText("/proc/" + pid + "/stat");
            // fields after the parenthesised command name: state, ppid, ...
            parentProcessId = int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
        }

        public object this[string propertyName]
        {
            get
            {
                if (propertyName != "ParentProcessId")
                    throw new ArgumentException(propertyName);
                return parentProcessId;
            }
        }

        public void Dispose()
        {
        }
    }
}
