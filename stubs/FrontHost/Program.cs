// Example that does iikoFront's part: starts the in-memory host and asks it to load the plug-in.
// The licence stand-in grants no module, so the host refuses and FrontHost prints why.
using System;
using System.IO;
using Resto.Front.Api;

namespace FrontHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var host = new InMemoryHost();
            var pluginPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin.SailPlayPlugin.dll");

            try
            {
                using (host.LoadPlugin(pluginPath))
                    Console.WriteLine("Plugin loaded.");
                return 0;
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine($"Refused: {ex.Message}");
                return 1;
            }
        }
    }
}
