/*
 * Configures a GenericLog<Log> subclass for Gioconda by overriding the properties the base class
 * reads to decide its verbosity, default entry type, log file location and error-mail settings.
 * The verbosity file and the log file are both resolved from the "RutaGioconda" application
 * property when a WPF Application is running, and otherwise relative to the working directory. The
 * static helpers map the application's own verbosity and error calls onto the base AddEntry and
 * AddException.
 */
using System;

using System.Net.Mail;
using System.IO;
using System.ComponentModel;

using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Commons
{
    public class Log : GenericLog<Log>
    {
        protected override Constants.VerboseModes VerboseMode
        {
            get
            {
                // Stays None when the file is missing or its text matches no case, so logging is
                // off by default.
                Constants.VerboseModes verboseMode = Constants.VerboseModes.None;

                string PathLog = "log\\";

                // Application.Current is null outside a running WPF application, so the relative
                // folder is kept; the stored path is concatenated directly, so it must end with a
                // backslash.
                if (Application.Current != null)                
                    PathLog = (string)Application.Current.Properties["RutaGioconda"] + @"log\";
                

                if (File.Exists(PathLog + "VerboseMode.txt"))
                {
                    // The whole file text is compared exactly, so a trailing newline such as
                    // "1\r\n" matches no case and leaves None; there is no "3" value.
                    switch (File.ReadAllText(PathLog + "VerboseMode.txt"))
                    {
                        case "None":
                        case "0":
                            verboseMode = Constants.VerboseModes.None;
                            break;

                        case "Default":
                        case "1":
                            verboseMode = Constants.VerboseModes.Default;
                            break;

                        case "2":
                        case "Extended":
                            verboseMode = Constants.VerboseModes.Extended;
                            break;

                        case "Complete":
                        case "4":
                            verboseMode = Constants.VerboseModes.Complete;
                            break;
                    }
                }

                return verboseMode;
            }
        }
        protected override Constants.EntryType DefaultEntryType
        {
            get { return Constants.EntryType.WarningException; }
        }

        protected override bool ErrorMail_IsSended
        {
            get { return true; }
        }
        protected override string ErrorMail_emailTo
        {
            get { return "soporte@mail.example"; }
        }
        protected override string ErrorMail_subjectMail
        {
            get
            {
                // cif starts empty so that a failure while reading Version still leaves a usable
                // subject.
                string version, cif = String.Empty;

                try
                {
                    version = (string)Application.Current.Properties["Version"];
                    cif = (Application.Current.Properties["CIF"] as string) ?? String.Empty;
                }
                catch
                {
                    version = String.Empty;
                }

                return "Error en Gioconda Orthoceph " + version + ": "
                    + Environment.MachineName + " | " + Environment.UserName
                    + " | " + cif;
            }
        }
        protected override string ErrorMail_emailFrom
        {
            get { return "errores@mail.example"; }
        }
        protected override string ErrorMail_userEmail
        {
            get { return "errores@mail.example"; }
        }
        protected override string ErrorMail_userPwd
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["ErrorMailPassword"]; }
        }
        protected override int ErrorMail_port
        {
            get { return 587; }
        }
        protected override bool ErrorMail_enableSsl
        {
            get { return true; }
        }
        protected override string ErrorMail_host
        {
            get { return "ssl0.ovh.net"; }
        }

        protected override string PathLog
        {
            get
            {
                // Uses the same folder rule as VerboseMode, so log.txt and VerboseMode.txt share
                // one log directory.
                if (Application.Current != null)                
                    return (string)Application.Current.Properties["RutaGioconda"] + @"log\log.txt";
                

                return "log\\log.txt";
            }
        }        

        /// <summary>
        /// Errors are always logged as WarningException whatever the verbosity; otherwise Default
        /// maps to Warning, Extended to Information and Complete to InformationExtended, and any
        /// other mode writes nothing.
        /// </summary>
        public static void AddEntry(String entrym, LogType logtype, VerboseMode verboseMode, bool isError = false)
        {
            if (isError)
            {
                AddEntry(entrym, Constants.EntryType.WarningException);
            }
            else
            {
                if (verboseMode == Zenvidor.Panacea.Gioconda.Commons.VerboseMode.Default)
                    AddEntry(entrym, Constants.EntryType.Warning);

                if (verboseMode == Zenvidor.Panacea.Gioconda.Commons.VerboseMode.Extended)
                    AddEntry(entrym, Constants.EntryType.Information);

                if (verboseMode == Zenvidor.Panacea.Gioconda.Commons.VerboseMode.Complete)
                    AddEntry(entrym, Constants.EntryType.InformationExtended);
            }
        }

        /// <summary>
        /// Records a message-only error with the same entry type that DefaultEntryType returns.
        /// </summary>
        public static void AddError(string p)
        {
            AddEntry(p, Constants.EntryType.WarningException);
        }

        /// <summary>
        /// Swaps the argument order to match the base AddException, which takes the exception
        /// first.
        /// </summary>
        public static void AddError(string p, Exception e)
        {
            AddException(e, p);
        }

        /// <summary>
        /// Qualifies the call with the base type because an unqualified AddException(ex) would
        /// resolve to this method and recurse.
        /// </summary>
        public static void AddException(Exception ex)
        {
            GenericLog<Log>.AddException(ex);
        }
    }
}
