/*
 * Writes a script file into the base folder of each process NeocronProcessManager reports,
 * ignoring a failed write so the other processes still get theirs, then sends a yellow message
 * asking the user to run /exec with that script name.
 */
using System;
using System.Drawing;
using System.IO;
using Neocron.Pegasus.Manager;
using NeocronSuite.Core;

namespace NeocronSuite.Plugins.ContentEditor
{
    public static class StaticContentResources
    {       
        public static void CreateScript(string scriptName, string script)
        {
            foreach (var neocronProcess in new NeocronProcessManager().Processes)
            {
                try
                {
                    File.WriteAllText(Path.Combine(neocronProcess.BasePath, scriptName), script);
                }
                catch (Exception)
                {
                    //ignore
                }
            }
            // Sent even when no process was found or every write failed.
            Statics.HostCommunicationManager.SendMessageToNeocron($"[NCS] Please confirm your changes with /exec {scriptName}", Color.Yellow);
        }
    }
}
