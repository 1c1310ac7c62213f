/*
 * Starts the Gestiona stand-in on its own: GestionaServer.exe [port] (8085 when none is given)
 * listens on http://127.0.0.1:<port>/ until Enter is pressed. Point the client at it with the
 * preference Credenciales/URLBase = http://127.0.0.1:<port>/.
 */
using System;

namespace Gioconda.GestionaServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : GestionaHost.DefaultPort;
            using (var host = new GestionaHost(port))
            {
                host.Start();
                Console.WriteLine("Gestiona stand-in listening on " + host.BaseUrl + " (Enter stops it)");
                Console.ReadLine();
            }
        }
    }
}
