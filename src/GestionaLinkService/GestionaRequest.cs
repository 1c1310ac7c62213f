/*
 * Sends calls to a Gestiona web handler by POSTing DataContract-serialized parameter arrays, or by
 * GET, and hands back a decoded result or an exception. StartRequest builds the HttpWebRequest and
 * queues the instance in a static pending list. It then starts a thread that takes the first
 * queued request of the same verb and waits on a process-wide semaphore, so only one request at a
 * time holds the slot. AsyncRespWrite streams the body, and RespCallback reads and decodes the
 * response, stores it in Result and reports it through EndRequest, either on the caller's
 * Dispatcher or directly. StartSyncRequest turns this into a blocking call with an AutoResetEvent.
 * Session cookies, the base URL and the logged-in professional id are shared statically across all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService
{
    /// <summary>
    /// Conjunto de funciones para hacer peticiones síncronas y asíncronas al motor de webservices de Gestiona
    /// </summary>
    public sealed class GestionaRequest
    {
        public static GestionaService.GestionaClinicServiceClient MethodsGestionaSample;        //Funciones

        /// <summary>
        /// One container shared by all instances, so session cookies set by one response, such as
        /// CIF, go out with every later request.
        /// </summary>
        private readonly static CookieContainer CookieContainer = new CookieContainer();
        /// <summary>
        /// Read once from the "Credenciales/URLBase" preference when LastBaseUrl is first read,
        /// unless the sign-in has set it before.
        /// </summary>
        private static string _lastBaseUrl;

        private const int BUFFER_SIZE = 1024;
        private HttpWebRequest _currentWebRequest;
        private Type _resultType;
        private Dispatcher _dispatcher;
        private ReadedBytesHandler _readedBytes;
        private WrittenBytesHandler _writtenBytes;
        private ResultHandler _result;
        private object[] _params;
        private MemoryStream _memoryStream;

        private object Result { get; set; }

        private AutoResetEvent _autoEvent = new AutoResetEvent(false);


        public string Verb = "POST";
        /// <summary>
        /// Each instance copies LastBaseUrl when it is created, so a later change only affects
        /// requests built afterwards.
        /// </summary>
        private string _baseURL = LastBaseUrl;
        public string BaseURL { get { return _baseURL; } }

        /// <summary>
        /// La URL completa para hacer la petición
        /// </summary>
        private string FullUrl { get { return BaseURL + GiocondaExtendURL; } }
        /// <summary>
        /// The method name is appended as the query value, e.g. BaseURL +
        /// "Gioconda/ashx/GiocondaCommons.ashx?method=GetPacienteById". BaseURL must therefore end
        /// with a slash.
        /// </summary>
        public string GiocondaExtendURL = "Gioconda/ashx/GiocondaCommons.ashx?method=";

        /// <summary>
        /// La última URL base tomada del fichero de configuración
        /// </summary>
        public static string LastBaseUrl { get { return _lastBaseUrl ?? (_lastBaseUrl = EasyPreferences.Settings.GetNode("Credenciales").GetAttribute("URLBase")); }
            set
            {
                _lastBaseUrl = value;
            }
        }

        /// <summary>
        /// Resolved lazily and cached for the process. It takes two synchronous calls with 60 s
        /// timeouts: one gets the manager's membership id, and the other takes the first
        /// professional id linked to it (Guid.Empty if the array is empty, or if either call fails
        /// and nothing is cached yet).
        /// </summary>
        public static Guid GetProfesionalLogadoId
        {
            get
            {
                // The cache is filled only when both calls return the expected types, so a failed
                // attempt is retried on the next read.
                if (!_getProfesionalLogadoId.HasValue)
                {
                    var gestionaGerenteGuidRequest = new GestionaRequest(60000);
                    var gestionaGerenteGuidRequestResult = gestionaGerenteGuidRequest.StartSyncRequest("GetIdMembershipGerente", new object[] { }, typeof(Guid));
                    if (gestionaGerenteGuidRequestResult is Guid)
                    {
                        var request = new GestionaRequest(60000);
                        var gestionaProfesionalGuidsRequestResult = request.StartSyncRequest("GetIdProfesionalByIdMembership", new object[]
                    {
                        (Guid)gestionaGerenteGuidRequestResult
                    }, typeof(Guid[]));
                        if (gestionaProfesionalGuidsRequestResult is Guid[])
                        {
                            var gestionaProfesionalGuids = (Guid[])gestionaProfesionalGuidsRequestResult;
                            _getProfesionalLogadoId = gestionaProfesionalGuids.FirstOrDefault();
                        }
                    }

                }
                return _getProfesionalLogadoId.GetValueOrDefault();
            }
        }
        private static Guid? _getProfesionalLogadoId = null;

        /// <summary>
        /// Informa sobre los bytes escritos durante una petición
        /// </summary>
        /// <param name="gestionaRequest">El objeto de petición</param>
        /// <param name="writtenBytes">Bytes escritos hasta el momento</param>
        /// <param name="totalBytes"></param>
        private void UpdateWrittenBytes(GestionaRequest gestionaRequest, long writtenBytes, long totalBytes)
        {
            // Copying the delegate to a local before testing it keeps the null check and the call
            // on the same handler even if the field is replaced meanwhile.
            var writtenBytesEvent = _writtenBytes;
            if (writtenBytesEvent != null)
            {
                writtenBytesEvent(gestionaRequest, writtenBytes, totalBytes);
            }
        }

        /// <summary>
        /// Informa sobre los bytes leídos una petición
        /// </summary>
        /// <param name="gestionaRequest">El objeto de petición</param>
        /// <param name="readedBytes">Bytes escritos hasta el momento</param>
        /// <param name="totalBytes"></param>
        private void UpdateReadedBytes(GestionaRequest gestionaRequest, long readedBytes, long totalBytes)
        {
            var readedBytesEvent = _readedBytes;
            if (readedBytesEvent != null)
            {
                readedBytesEvent(gestionaRequest, readedBytes, totalBytes);
            }
        }

        /// <summary>
        /// Método para indicar el fin de una petición
        /// </summary>
        /// <param name="gestionaRequest">El objeto de petición</param>
        /// <param name="result">El resultado de la petición (tipo Exception si hubo error)</param>
        private void EndRequest(GestionaRequest gestionaRequest, object result)
        {
            var resultEvent = _result;
            if (resultEvent != null)
            {
                resultEvent(gestionaRequest, result);
            }
        }

        /// <summary>
        /// The same timeout is used as HttpWebRequest.Timeout and, plus 5000 ms, as the
        /// StartSyncRequest wait.
        /// </summary>
        public GestionaRequest(int timeoutmiliseconds)
        {
            _timeoutmiliseconds = timeoutmiliseconds;
        }

        /// <summary>
        /// Función con la que se relleno la lista de peticiones, además arrancamos el hilo que permite procesar la propia lista de peticiones
        /// </summary>
        public void StartRequest(string method, object[] parameters, ResultHandler result, Type resultType, Dispatcher dispatcher, ReadedBytesHandler readedBytes = null, WrittenBytesHandler writtenBytes = null)
        {
            // All callbacks and parameters are stored on the instance because the worker thread
            // and the async callbacks read them later.
            _resultType = resultType;
            _dispatcher = dispatcher;
            _readedBytes = readedBytes;
            _writtenBytes = writtenBytes;
            _result = result;
            // Callers also hand typed arrays (new[] { album }, new string[] { cif }); the body is
            // always an object[] of the parameters.
            _params = parameters == null ? null : parameters.Cast<object>().ToArray();
            _method = method;
            string currentUrl = FullUrl + method;
            _currentWebRequest = (HttpWebRequest)WebRequest.Create(currentUrl);
            // Redirects are not followed, and the X-Requested-With header is sent with every call.
            _currentWebRequest.CookieContainer = CookieContainer;
            _currentWebRequest.ContentType = "application/x-www-form-urlencoded";
            _currentWebRequest.Headers.Add("X-Requested-With", "XMLHttpRequest");
            _currentWebRequest.AllowAutoRedirect = false;
            _currentWebRequest.Timeout = _timeoutmiliseconds;
            _currentWebRequest.Method = Verb;
            if (Verb == "POST")
            {

                // Serializing up front fixes ContentLength before the request stream is opened;
                // AsyncRespWrite later copies these same bytes.
                var types = GetTypes();
                _memoryStream = new MemoryStream();
                new DataContractSerializer(typeof(object[]), types).WriteObject(_memoryStream, _params);
                _currentWebRequest.ContentLength = _memoryStream.Length;
                _currentWebRequest.AllowWriteStreamBuffering = true;
                // Adding to the queue and starting the worker happen under the same lock that the
                // workers use to dequeue.
                lock (_listRequestLock)
                {
                    _listPendingRequests.Add(this);
                    ProccessList(StarRequestPost);
                }
            }
            else
            {
                lock (_listRequestLock)
                {
                    _listPendingRequests.Add(this);
                    ProccessList(StarRequestGet);
                }
            }

        }

        /// <summary>
        /// Each call starts its own thread; the last one is kept in _thread so Abort can stop it.
        /// </summary>
        private void ProccessList(ThreadStart threadStart)
        {


            _thread = new Thread(threadStart);
            _thread.Start();



        }

        /// <summary>
        /// Takes the first pending POST, which is not necessarily the instance that started this
        /// thread. Since every StartRequest enqueues one request and starts one thread, each queued
        /// request is still taken exactly once.
        /// </summary>
        public static void StarRequestPost()
        {
            GestionaRequest gestionaRequest = null;
            lock (_listRequestLock)
            {
                gestionaRequest = _listPendingRequests.FirstOrDefault(e => e.Verb == "POST");
                _listPendingRequests.Remove(gestionaRequest);
            }

            if (gestionaRequest != null)
            {
                // Blocks this worker, not the caller, until the single slot is free. The flag
                // records that this instance owns the slot so that it is released exactly once.
                _semaphoreActiveRequest.WaitOne();
                gestionaRequest._isSempahoreActive = true;
                gestionaRequest._currentWebRequest.BeginGetRequestStream(gestionaRequest.AsyncRespWrite, gestionaRequest._currentWebRequest);
            }
        }

        public static void StarRequestGet()
        {
            GestionaRequest gestionaRequest = null;
            lock (_listRequestLock)
            {
                gestionaRequest = _listPendingRequests.FirstOrDefault(e => e.Verb != "POST");
                _listPendingRequests.Remove(gestionaRequest);
            }

            if (gestionaRequest != null)
            {
                _semaphoreActiveRequest.WaitOne();
                gestionaRequest._isSempahoreActive = true;
                gestionaRequest._currentWebRequest.BeginGetResponse(gestionaRequest.RespCallback, gestionaRequest._currentWebRequest);
            }
        }

        /// <summary>
        /// Hacer una solicitud síncrona y esperar su resultado
        /// </summary>
        /// <param name="method">Función a llamar</param>
        /// <param name="parameters">Los parámetros de la función</param>
        /// <param name="resultType">El tipo del resultado esperado</param>
        /// <returns></returns>
        public object StartSyncRequest(string method, object[] parameters, Type resultType)
        {
            // No dispatcher is passed, so EndRequest runs on the worker thread and ResultSync
            // signals the waiting caller.
            StartRequest(method, parameters, ResultSync, resultType, null);
            // If the wait runs out, e.g. after 10 000 + 5000 = 15 000 ms, this returns whatever
            // Result holds, usually null. Callers must type-check the result, since it may also be
            // an Exception or raw error text.
            _autoEvent.WaitOne(_timeoutmiliseconds + 5000);
            return Result;
        }

        /// <summary>
        /// El resultado de una petición síncrona
        /// </summary>
        /// <param name="gestionaRequest"></param>
        /// <param name="result"></param>
        private void ResultSync(GestionaRequest gestionaRequest, object result)
        {
            _autoEvent.Set();
        }

        /// <summary>
        /// Función para abortar una petición, se utiliza para cerrar el programa a la fuerza, aunque haya una solicitud en marcha
        /// </summary>
        public void Abort()
        {
            //abortar la petición activa
            if (_currentWebRequest != null && Result != null)
            {
                _currentWebRequest.Abort();
                _currentWebRequest = null;
                //la memoria la liberan los hilos cuando realmente vuelven a alguna función en principal, en este caso, StarRequestPost, StarRequestGet, respWriter, respCallback


                _dispatcher = null;
            }
            //asegurar que el hilo queda cerrado
            if (_thread != null && _thread.ThreadState != ThreadState.Stopped)
            {
                _thread.Abort();
            }

            if (_isSempahoreActive)
            {
                _isSempahoreActive = false;
                _semaphoreActiveRequest.Release();
            }


        }

        /// <summary>
        /// Escribir en un objeto Stream (en este caso el ResquestStream)
        /// </summary>
        /// <param name="asynchronousResult"></param>
        private void RespWrite(IAsyncResult asynchronousResult)
        {
            Stream stream = _currentWebRequest.GetRequestStream();
            var types = GetTypes();
            new DataContractSerializer(typeof(object[]), types).WriteObject(stream, _params);
            stream.Close();
            _currentWebRequest.BeginGetResponse(RespCallback, asynchronousResult);
        }

        /// <summary>
        /// Collects the serializable contract types of the GestionaService namespace, skipping
        /// names containing "ServiceChannel". They are passed as known types so that descriptors
        /// inside the object[] can be serialized. The part's own assembly once held only these;
        /// built into one assembly with the whole program, the namespace picks them out, and the
        /// types that load are enough where the screens' types can't (Mono has no WPF).
        /// </summary>
        private static IEnumerable<Type> GetTypes()
        {
            var types = new List<Type>();
            Type[] assemblyTypes;
            try { assemblyTypes = typeof(GestionaRequest).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { assemblyTypes = ex.Types.Where(type => type != null).ToArray(); }
            types.AddRange(assemblyTypes.Where(type => type.Namespace == typeof(ExceptionDescriptor).Namespace && !type.Name.Contains("ServiceChannel") && type.IsSerializable));
            return types;
        }

        /// <summary>
        /// Escribir en un objeto Stream (en este caso el ResquestStream)
        /// </summary>
        /// <param name="asynchronousResult"></param>
        private void AsyncRespWrite(IAsyncResult asynchronousResult)
        {
            try
            {
                // Copies the pre-serialized body in 1024-byte chunks. For example, a 2500-byte
                // body goes out as 1024, 1024 and 452 bytes, with a progress report after each
                // chunk.
                Stream stream = _currentWebRequest.EndGetRequestStream(asynchronousResult);
                var total = _memoryStream.Length;
                _memoryStream.Position = 0;
                int readed = 0;
                byte[] buffer = new byte[BUFFER_SIZE];
                int bytesRead;
                while ((bytesRead = _memoryStream.Read(buffer, 0, BUFFER_SIZE)) != 0) // Read from buffer.
                {
                    stream.Write(buffer, 0, bytesRead);
                    stream.Flush();
                    readed += bytesRead;
                    if (_writtenBytes != null)
                    {
                        // Progress is posted at ApplicationIdle priority so it does not compete
                        // with input handling on the UI thread.
                        _dispatcher.BeginInvoke(new ReadedBytesHandler(UpdateWrittenBytes), DispatcherPriority.ApplicationIdle, this, readed, total);
                    }
                }
                stream.Close();
                stream.Dispose();
                _memoryStream.Dispose();
                // Asks for the response only after the body stream is closed; RespCallback
                // continues from here.
                _currentWebRequest.BeginGetResponse(RespCallback, asynchronousResult);
            }
            catch (Exception ex)
            {
                Result = ex;
                //en caso de error))
                // As in RespCallback, without a dispatcher EndRequest runs on this thread, which
                // is what wakes a StartSyncRequest caller.
                if (_dispatcher != null)
                {
                    _dispatcher.BeginInvoke(new ResultHandler(EndRequest), DispatcherPriority.Input, this, ex);
                }
                else
                {
                    EndRequest(this, ex);
                }
            }
            finally
            {
                // Whichever path runs first clears the flag and releases the slot, so a later
                // release attempt in RespCallback or Abort does nothing.
                if (_isSempahoreActive)
                {
                    _isSempahoreActive = false;
                    _semaphoreActiveRequest.Release();
                }
            }
        }

        /// <summary>
        /// Escritura de los bytes en el Stream de la petición (sin implementación)
        /// </summary>
        /// <param name="asynchronousResult"></param>
        private void WriteBytesInRequest(IAsyncResult asynchronousResult)
        {

        }

        /// <summary>
        /// Callback para la lectura de los bytes recibidos en la petición (en este caso de tipo Response)
        /// </summary>
        /// <param name="asynchronousResult"></param>
        private void RespCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest currentWebRequest = _currentWebRequest;
                // A null async result means the response is fetched synchronously. For HTTP error
                // statuses (4xx/5xx), the response call throws a WebException, which ends up in
                // the outer catch as the result.
                HttpWebResponse currentWebResponse = asynchronousResult != null ? (HttpWebResponse)currentWebRequest.EndGetResponse(asynchronousResult) : (HttpWebResponse)currentWebRequest.GetResponse();

                Stream responseStream = currentWebResponse.GetResponseStream();
                byte[] buffer = new byte[BUFFER_SIZE];
                object result = null;
                using (var memoryStreamResult = new MemoryStream())
                {
                    while (true)
                    {
                        if (responseStream != null)
                        {
                            // Reads until Read returns 0. Each chunk goes into the buffer and
                            // triggers a progress report with the current length; ContentLength is
                            // -1 when the server does not send it.
                            int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                            if (bytesRead <= 0)
                            {
                                //lecturas completadas
                                break;
                            }

                            memoryStreamResult.Write(buffer, 0, bytesRead);
                        }

                        if (_dispatcher != null)
                        {
                            _dispatcher.BeginInvoke(new ReadedBytesHandler(UpdateReadedBytes), DispatcherPriority.ApplicationIdle, this, memoryStreamResult.Position, currentWebResponse.ContentLength);
                        }
                    }

                    // Rewound so the deserializers below read from the start of the collected
                    // body.
                    memoryStreamResult.Position = 0;

                    if (Verb == "POST")
                    {
                        if (currentWebResponse.StatusCode == HttpStatusCode.OK)
                        {
                            // An OK response with an empty body means a call with no return value,
                            // and the result is null.
                            if (memoryStreamResult.Length > 0)
                            {
                                //Todo correcto, llamada a objeto
                                result = new DataContractSerializer(_resultType).ReadObject(memoryStreamResult);
                            }
                            else
                            {
                                //Todo correcto llamada sin retorno
                                result = null;
                            }
                        }
                        else
                        {
                            try
                            {
                                //error controlado
                                var exceptionDescriptor = (ExceptionDescriptor)new DataContractSerializer(typeof(ExceptionDescriptor)).ReadObject(memoryStreamResult);
                                result = ExceptionFromDescriptor(exceptionDescriptor);

                            }
                            catch
                            {
                                //error no controlado
                                /* error no capturado por la función WS */
                                result = Encoding.UTF8.GetString(memoryStreamResult.ToArray());
                            }
                        }
                    }
                    else
                    {
                        // GET results are never deserialized; they come back as a UTF-8 string
                        // when string is requested, otherwise as raw bytes.
                        if (_resultType == typeof(string))
                        {
                            result = Encoding.UTF8.GetString(memoryStreamResult.ToArray());
                        }
                        else
                        {
                            result = memoryStreamResult.ToArray();
                        }
                    }
                }
                // Closing the answer hands its connection back; unclosed ones run the host's
                // connections out and later requests time out.
                currentWebResponse.Close();
                Result = result;
            }
            catch (Exception ex)
            {
                /* error no capturado al hacer la petición */
                Result = ex;
            }
            finally
            {
                // Result is already set here. With a dispatcher, EndRequest is posted at Input
                // priority; without one, it runs on this thread, which is what wakes a
                // StartSyncRequest caller.
                if (_dispatcher != null)
                {
                    _dispatcher.BeginInvoke(new ResultHandler(EndRequest), DispatcherPriority.Input, this, Result);
                }
                else
                {
                    EndRequest(this, Result);
                }

                if (_isSempahoreActive)
                {
                    _isSempahoreActive = false;
                    _semaphoreActiveRequest.Release();
                }
            }
        }

        /// <summary>
        /// Función para procesar las cookies en el protocolo Https...
        /// </summary>
        /// <param name="response"></param>
        private void HackProcessCookies(HttpWebResponse response)
        {
            // Parses a Set-Cookie header by hand. For example, "A=1; path=/, B=2" loses its
            // spaces, yields "A=1" with the rest ";path=/,B=2", skips to "B=2" after the comma,
            // then yields "B=2" and stops. Only names not already in the container are added.
            if (response.Headers["Set-Cookie"] != null)
            {
                string cookies = response.Headers["Set-Cookie"].Replace(" ", "");
                while (!string.IsNullOrEmpty(cookies))
                {
                    int length = cookies.IndexOf(";");
                    if (length < 0)
                    {
                        length = cookies.Length;
                    }
                    var sCookie = cookies.Substring(0, length);
                    cookies = cookies.Substring(length);

                    //https bugfix
                    var posExp = cookies.IndexOf("expires");
                    // With spaces removed, an expires date holds a comma after its day name. The
                    // date is skipped past "expires=" plus the three-letter day and comma, so the
                    // next comma found is the one between cookies.
                    if (posExp > 0 && posExp < cookies.IndexOf(","))
                    {
                        cookies = cookies.Substring(posExp + "expires=Wdy,".Length);
                    }

                    var posNext = cookies.IndexOf(",");
                    if (posNext > 0)
                    {
                        cookies = cookies.Substring(posNext + 1);
                    }
                    else
                    {
                        cookies = string.Empty;
                    }

                    var posEqual = sCookie.IndexOf("=");
                    var cookieName = sCookie.Substring(0, posEqual);

                    if (CookieContainer.GetCookies(new Uri(LastBaseUrl))[cookieName] == null)
                    {
                        CookieContainer.SetCookies(new Uri(LastBaseUrl), sCookie);
                    }
                }
            }
        }

        /// <summary>
        /// Función para "traducir" un descriptor de excepción a una excepción real
        /// </summary>
        /// <param name="exceptionDescriptor"></param>
        /// <returns></returns>
        private static Exception ExceptionFromDescriptor(ExceptionDescriptor exceptionDescriptor)
        {
            // Rebuilds the server's exception and its inner exceptions recursively, stopping at
            // the first null descriptor.
            if (exceptionDescriptor == null)
                return null;
            return new GestionaException(exceptionDescriptor.Message, exceptionDescriptor.StackTrace, exceptionDescriptor.Data, exceptionDescriptor.HelpLink, exceptionDescriptor.Source, ExceptionFromDescriptor(exceptionDescriptor.InnerException));
        }

        /// <summary>
        /// Clase para propagar las excepciones en las respuestas
        /// </summary>
        private class GestionaException : Exception
        {
            private string _stackTrace;
            private string _helpLink;
            private string _source;
            private System.Collections.IDictionary _data = new Dictionary<object, object>();
            public GestionaException(string message, string stackTrace, KeyValuePair<object, object>[] data, string helpLink, string source, Exception innerException)
                : base(message, innerException)
            {
                _stackTrace = stackTrace;
                // Only the first key/value pair of the descriptor's data is kept; when there is
                // none, Data stays an empty dictionary.
                if (data != null && data.Length > 0)
                    _data = new Dictionary<object, object>() { { data[0].Key, data[0].Value } };
                _helpLink = helpLink;
                _source = source;
            }
            /// <summary>
            /// The overrides return the server-side stack trace, data, help link and source instead
            /// of local values.
            /// </summary>
            public override string StackTrace
            {
                get
                {
                    return _stackTrace;
                }
            }
            public override System.Collections.IDictionary Data
            {
                get
                {
                    return _data;
                }
            }
            public override string HelpLink
            {
                get
                {
                    return _helpLink;
                }
            }
            public override string Source
            {
                get
                {
                    return _source;
                }
            }
        }

        /// <summary>
        /// Función para crear una CIF a partir del código de la sesión
        /// </summary>
        /// <param name="cif"></param>
        public static void SetCookieCif(string cif)
        {
            _cif = cif;

            // Stored in the shared container, so every later request to the base URL sends the CIF
            // cookie.
            CookieContainer.SetCookies(new Uri(LastBaseUrl), "CIF=" + cif);
        }

        /// <summary>
        /// Guards the static pending list shared by StartRequest and the worker threads.
        /// </summary>
        private static object _listRequestLock = new object();
        /// <summary>
        /// Initial and maximum count of 1, so at most one request holds the slot across all
        /// instances.
        /// </summary>
        private static Semaphore _semaphoreActiveRequest = new Semaphore(1, 1);
        private static List<GestionaRequest> _listPendingRequests = new List<GestionaRequest>();
        private string _verb;
        private string _method;
        private static string _cif;

        public object Tag = null;
        private int _timeoutmiliseconds;
        private Thread _thread;
        private bool _isSempahoreActive = false;
    }
}
