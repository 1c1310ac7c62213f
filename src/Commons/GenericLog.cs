/*
 * Base of the application log. Its static entry points write one timestamped line per entry to the
 * file that the subclass T names (PathLog), when the subclass's verbosity admits the entry's kind,
 * and mail each exception to support when the subclass enables it. An entry has either a
 * Constants.EntryType or a numeric code: -1000 and below are exceptions, other negative codes
 * warnings, 1 to 999 information, 1000 and above extended information, and 0 the subclass's
 * DefaultEntryType. Logging never throws: a log or mail that fails is dropped.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Zenvidor.Panacea.Gioconda.Commons
{
    public abstract class GenericLog<T> where T : GenericLog<T>, new()
    {
        private static readonly object Sync = new object();
        private static T _instance;

        protected abstract Constants.VerboseModes VerboseMode { get; }
        protected abstract Constants.EntryType DefaultEntryType { get; }
        protected abstract bool ErrorMail_IsSended { get; }
        protected abstract string ErrorMail_emailTo { get; }
        protected abstract string ErrorMail_subjectMail { get; }
        protected abstract string ErrorMail_emailFrom { get; }
        protected abstract string ErrorMail_userEmail { get; }
        protected abstract string ErrorMail_userPwd { get; }
        protected abstract int ErrorMail_port { get; }
        protected abstract bool ErrorMail_enableSsl { get; }
        protected abstract string ErrorMail_host { get; }
        protected abstract string PathLog { get; }

        private static T Instance
        {
            get { return _instance ?? (_instance = new T()); }
        }

        public static void AddEntry(string entry)
        {
            Write(entry, null, 0);
        }

        public static void AddEntry(string entry, int code)
        {
            Write(entry, null, code);
        }

        public static void AddEntry(string entry, Constants.EntryType entryType)
        {
            Write(entry, entryType, 0);
        }

        public static void AddException(Exception exception)
        {
            AddException(exception, 0, null);
        }

        public static void AddException(Exception exception, string message)
        {
            AddException(exception, 0, message);
        }

        public static void AddException(Exception exception, int code, string message)
        {
            string text = (message == null ? "" : message + Environment.NewLine) + exception;
            Write(text, null, code);
            SendErrorMail(text);
        }

        /// <summary>
        /// Kind of an entry given by its numeric code; null for 0, which takes DefaultEntryType.
        /// </summary>
        private static Constants.EntryType? EntryTypeOf(int code)
        {
            if (code <= -1000) return Constants.EntryType.WarningException;
            if (code < 0) return Constants.EntryType.Warning;
            if (code == 0) return null;
            if (code < 1000) return Constants.EntryType.Information;
            return Constants.EntryType.InformationExtended;
        }

        /// <summary>
        /// The least verbosity that writes an entry of the given kind.
        /// </summary>
        private static Constants.VerboseModes RequiredMode(Constants.EntryType entryType)
        {
            switch (entryType)
            {
                case Constants.EntryType.Information:
                    return Constants.VerboseModes.Extended;
                case Constants.EntryType.InformationExtended:
                    return Constants.VerboseModes.Complete;
                default:
                    return Constants.VerboseModes.Default;
            }
        }

        private static void Write(string entry, Constants.EntryType? entryType, int code)
        {
            try
            {
                T log = Instance;
                Constants.EntryType kind = entryType ?? EntryTypeOf(code) ?? log.DefaultEntryType;
                Constants.VerboseModes mode = log.VerboseMode;
                if (mode == Constants.VerboseModes.None || mode < RequiredMode(kind)) return;

                string path = log.PathLog;
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + kind + "] "
                    + (code != 0 ? code + " " : "") + entry + Environment.NewLine;
                lock (Sync)
                {
                    string folder = Path.GetDirectoryName(path);
                    if (!String.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                    File.AppendAllText(path, line);
                }
            }
            catch
            {
            }
        }

        private static void SendErrorMail(string text)
        {
            try
            {
                T log = Instance;
                if (!log.ErrorMail_IsSended) return;

                var mail = new MailMessage(log.ErrorMail_emailFrom, log.ErrorMail_emailTo, log.ErrorMail_subjectMail, text);
                var client = new SmtpClient(log.ErrorMail_host, log.ErrorMail_port)
                {
                    EnableSsl = log.ErrorMail_enableSsl,
                    Credentials = new NetworkCredential(log.ErrorMail_userEmail, log.ErrorMail_userPwd)
                };
                Task.Run(() =>
                {
                    try { client.Send(mail); }
                    catch { }
                    finally { mail.Dispose(); client.Dispose(); }
                });
            }
            catch
            {
            }
        }
    }
}
