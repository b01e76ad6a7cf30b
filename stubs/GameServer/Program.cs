// Stands in for the game's poker server: starts Server on the ports given on the command line, or else
// on the ports of the servers in the client's configuration (src/Resources), and runs until killed.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var ports = args.Select(a => int.TryParse(a, out var p) ? p : 0).Where(p => p > 0).ToArray();
            if (ports.Length == 0) ports = ConfiguredPorts();
            var server = new Server();
            server.Start("127.0.0.1", ports);
            Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + string.Join(", ", ports));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The "ports" lists of the client's configuration, found by walking up to src/Resources.</summary>
        static int[] ConfiguredPorts()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var res = Path.Combine(dir.FullName, "src", "Resources");
                    if (!Directory.Exists(res)) continue;
                    var ports = Directory.GetFiles(res, "*", SearchOption.AllDirectories)
                        .SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"ports\"\\s*:\\s*\\[([^\\]]*)\\]").Cast<Match>())
                        .SelectMany(m => m.Groups[1].Value.Split(',')).Select(s => int.TryParse(s.Trim(), out var p) ? p : 0)
                        .Where(p => p > 0).Distinct().ToArray();
                    if (ports.Length > 0) return ports;
                }
            return new[] { 7101, 7102, 7201 };
        }
    }
}
