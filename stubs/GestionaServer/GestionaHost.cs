/*
 * Stand-in for the Gestiona web handler, which can't be had: an HttpListener on 127.0.0.1 that
 * answers the calls GestionaRequest (GestionaLinkService) makes, in the wire format it writes and reads.
 * - POST <base>Gioconda/ashx/GiocondaCommons.ashx?method=<Name> (and GiocondaHelper.ashx): the
 *   body is the call's parameters as an object[] written by DataContractSerializer with the
 *   contract types as known types. The method of GestionaStore with that name runs, and its
 *   result goes back with status 200, written by DataContractSerializer for the method's return
 *   type; a null result goes back as an empty body. A failed call goes back as an
 *   ExceptionDescriptor with status 203: GestionaRequest reads the descriptor from any answer
 *   other than 200 that it gets, and HttpWebRequest throws on 4xx/5xx before it could.
 * - GET Comunes/SyncProxyAccess.ashx?type=..., Gestiona/AutoComplete.ashx?query=... and
 *   Comunes/GetFileHandler/GetImageBytes.ashx?Id=...: plain text or the file's bytes.
 * Calls are answered one at a time, as the client sends them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;

namespace Gioconda.GestionaServer
{
    public sealed class GestionaHost : IDisposable
    {
        public const int DefaultPort = 8085;
        /// <summary>Status of an answer that carries an ExceptionDescriptor.</summary>
        public const HttpStatusCode ErrorStatus = HttpStatusCode.NonAuthoritativeInformation;

        private readonly HttpListener _listener = new HttpListener();
        private Thread _thread;

        public GestionaHost(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            Store = new GestionaStore(BaseUrl);
            _listener.Prefixes.Add(BaseUrl);
        }

        /// <summary>The URL base the client's Credenciales/URLBase preference names (ends with a slash).</summary>
        public string BaseUrl { get; private set; }

        public GestionaStore Store { get; private set; }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "GestionaHost" };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening)
                _listener.Stop();
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // the client went away; the next call is answered as usual
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var query = context.Request.QueryString;
            if (path.EndsWith("GiocondaCommons.ashx", StringComparison.OrdinalIgnoreCase) ||
                path.EndsWith("GiocondaHelper.ashx", StringComparison.OrdinalIgnoreCase))
            {
                AnswerCall(context, query["method"]);
            }
            else if (path.EndsWith("SyncProxyAccess.ashx", StringComparison.OrdinalIgnoreCase))
            {
                WriteText(context, Store.SyncProxyAccess(query["type"], query));
            }
            else if (path.EndsWith("AutoComplete.ashx", StringComparison.OrdinalIgnoreCase))
            {
                WriteText(context, Store.AutoComplete(query["query"]));
            }
            else if (path.EndsWith("GetImageBytes.ashx", StringComparison.OrdinalIgnoreCase))
            {
                Write(context, Store.GetFicheroById(Convert.ToInt32(query["Id"])).BinaryFile ?? new byte[0]);
            }
            else
            {
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            }
        }

        /// <summary>
        /// Runs one POSTed call. The client may send more parameters than the method takes (an old
        /// flag) or fewer; extra ones are dropped and missing ones are null.
        /// </summary>
        private void AnswerCall(HttpListenerContext context, string methodName)
        {
            try
            {
                var method = typeof(GestionaStore).GetMethod(methodName ?? "", BindingFlags.Public | BindingFlags.Instance);
                if (method == null)
                    throw new NotSupportedException("El método " + methodName + " no existe");
                var request = new MemoryStream();
                context.Request.InputStream.CopyTo(request);
                request.Position = 0;
                var sent = (object[])new DataContractSerializer(typeof(object[]), GestionaStore.ContractTypes).ReadObject(request) ?? new object[0];
                var parameters = method.GetParameters();
                var arguments = parameters.Select((parameter, i) => i < sent.Length ? sent[i] : null).ToArray();
                var result = method.Invoke(Store, arguments);
                var body = new MemoryStream();
                if (result != null)
                    new DataContractSerializer(method.ReturnType).WriteObject(body, result);
                Write(context, body.ToArray());
            }
            catch (Exception ex)
            {
                var error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                var body = new MemoryStream();
                new DataContractSerializer(typeof(ExceptionDescriptor)).WriteObject(body, Describe(error));
                context.Response.StatusCode = (int)ErrorStatus;
                Write(context, body.ToArray());
            }
        }

        private static ExceptionDescriptor Describe(Exception exception)
        {
            if (exception == null)
                return null;
            return new ExceptionDescriptor
            {
                Message = exception.Message,
                StackTrace = exception.StackTrace,
                Source = exception.Source,
                HelpLink = exception.HelpLink,
                InnerException = Describe(exception.InnerException)
            };
        }

        private static void WriteText(HttpListenerContext context, string text)
        {
            Write(context, Encoding.UTF8.GetBytes(text ?? ""));
        }

        /// <summary>Every answer states its length, an empty one too.</summary>
        private static void Write(HttpListenerContext context, byte[] bytes)
        {
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
