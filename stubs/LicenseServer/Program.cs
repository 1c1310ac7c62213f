/*
 * Stand-in for the maker's licence server, which can't be had. It listens on the address given as
 * its argument (the client's "LicenseServerUrl" setting, by default http://127.0.0.1:8765/) and
 * refuses every method the licence client calls (GetLicense, VerifyLicense, RegistrarAcceso,
 * RegistrarGio): it issues no licence and confirms none.
 */
using System;
using System.Net;
using System.Text;

namespace LicenseServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:8765/");
            listener.Start();
            Console.WriteLine("Licence server stand-in refusing every call on " + string.Join(" ", listener.Prefixes));
            while (true)
            {
                var context = listener.GetContext();
                string method = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
                byte[] answer = Encoding.UTF8.GetBytes("REFUSED " + method + ": no licence is issued or confirmed");
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
