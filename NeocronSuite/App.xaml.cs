/*
 * Sets up process-wide handlers in the constructor, before anything else in the application runs.
 * One is an assembly-resolve fallback that returns an already loaded assembly whose full name
 * matches the request. The other is a crash logger that writes the unhandled exception to
 * appcrash.log next to the assembly. The constructor also turns on the container's automatic
 * scanning.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Animation;
using uneX.Hurricane;
using uneX.Hurricane.Extensions;
using uneX.Hurricane.InterOp.Windows;

namespace NeocronSuite
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            IoC.AutoScanEnabled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Any failure while logging is swallowed, so the crash handler cannot itself throw
            // during a crash.
            try
            {
                var path = Path.Combine(this.GetType().Assembly.AssemblyPath(), "appcrash.log");
                var message = $"{e}{Environment.NewLine}INNER: {e.ExceptionObject}";
                // WriteAllText replaces any earlier log, so only the latest crash is kept.
                File.WriteAllText(path, message);
                if(System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            catch (Exception)
            {
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // This is an exact string match on the full display name, so a request whose text
                // differs in version, culture or key finds nothing. It then returns null, and
                // resolution fails as it would without the handler.
                if (args.Name == assembly.FullName)
                {
                    return assembly;
                }
            }
            return null;
        }
    }
}
