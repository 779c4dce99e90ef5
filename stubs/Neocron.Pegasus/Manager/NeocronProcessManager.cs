// Stand-in for the game data library Neocron.Pegasus (not to be had): the finder of running game clients.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Neocron.Pegasus.Manager
{
    /// <summary>
    /// Lists the game client processes (named like "neocron") running when it is created.
    /// </summary>
    public class NeocronProcessManager
    {
        public NeocronProcessManager()
        {
            Processes = Process.GetProcesses()
                               .Where(p => p.ProcessName.ToLowerInvariant().Contains("neocron") && !p.ProcessName.ToLowerInvariant().Contains("suite"))
                               .Select(p => new NeocronProcess(p))
                               .Where(p => p.BasePath != null)
                               .ToList();
        }

        public IList<NeocronProcess> Processes { get; }
    }

    /// <summary>
    /// A running game client.
    /// </summary>
    public class NeocronProcess
    {
        public NeocronProcess(Process process)
        {
            try
            {
                BasePath = Path.GetDirectoryName(process.MainModule.FileName);
            }
            catch (System.Exception)
            {
                // The executable of a process that ended or belongs to another user cannot be read.
            }
        }

        /// <summary>
        /// The folder of the client's executable.
        /// </summary>
        public string BasePath { get; }
    }
}
