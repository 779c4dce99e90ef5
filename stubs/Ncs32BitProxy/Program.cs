// Stand-in for the 32-bit proxy of the game client (not to be had): opens the proxy's services and runs until Enter is pressed.
using System;
using System.ServiceModel;

namespace Ncs32BitProxy
{
    /// <summary>
    /// Hosts <see cref="NconService"/> and <see cref="DynamicUpdaterService"/> at the endpoints of
    /// Ncs32BitProxy.exe.config, the ones the suite's config names.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (var ncon = new ServiceHost(typeof(NconService)))
            using (var updater = new ServiceHost(typeof(DynamicUpdaterService)))
            {
                ncon.Open();
                updater.Open();
                foreach (var endpoint in ncon.Description.Endpoints) Console.WriteLine($"Listening at {endpoint.Address}");
                foreach (var endpoint in updater.Description.Endpoints) Console.WriteLine($"Listening at {endpoint.Address}");
                Console.WriteLine("Press Enter to stop the proxy.");
                Console.ReadLine();
            }
        }
    }
}
