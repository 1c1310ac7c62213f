/*
 * Writes every exception in the list to GenericLog<Commons.Log>, followed by a separator line of
 * 40 '=' characters. It can then throw one summarizing exception. A null or empty list logs
 * nothing and never throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Commons
{
    public class ExceptionManager
    {
        public static void Manage(List<Exception> exceptions, string action, bool throwException)
        {
            if (exceptions != null && exceptions.Count > 0)
            {
                foreach (var e in exceptions)
                {
                    GenericLog<Commons.Log>.AddException(e);
                }
                GenericLog<Commons.Log>.AddEntry(new String('=', 40));
                if (throwException)
                {
                    // The message states the exception count and the action, and only the first
                    // exception is attached as the inner exception; the others reach only the log.
                    throw
                        new Exception(
                            String.Format(
                                "Se produjeron {0} excepcion(es) al intentar \"{1}\". Para más detalles consulte el log de errores",
                                exceptions.Count, action), exceptions.First());
                }
            }
        }

    }
}
