/*
 * Holds one version of the model: Id, Version, SubVersion, creation date, MD5 hash and
 * description, plus the serialized model bytes. The bytes must be set through SetModelFile or
 * GetModelXML before GetGiocondaModel deserializes them. Files live in the "Models" folder under
 * the path in Application.Current.Properties["RutaGioconda"] and are named
 * giocondamodel{Version}_{SubVersion}.xml. SavelLastLocalXML finds the newest such file, raises
 * its subversion by one and writes the given model under that new name. GetLasLocalXML loads the
 * newest matching file and reads its version from the name without changing it.
 */
using System.Windows;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Security.Cryptography;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class ModelVersion
    {
        /// <summary>
        /// Caches the deserialized model on the first GetGiocondaModel call and returns it
        /// afterwards. SetModelFile replaces the bytes and clears this field.
        /// </summary>
        private GiocondaModel _giocondaModel;
        /// <summary>
        /// Serialized model bytes. This stays null until SetModelFile or GetModelXML succeeds, and
        /// CommitModelXML and GetGiocondaModel both need it.
        /// </summary>
        private byte[] _modelFile;

        /// <summary>
        /// Version 0_0 with a fresh Guid and empty hash and description. CreationDate is
        /// DateTime.MinValue until it is set.
        /// </summary>
        public ModelVersion()
        {
            Id = Guid.NewGuid();
            Version = 0;
            SubVersion = 0;
            HashMd5 = "";
            Description = "";
            CreationDate = new DateTime();
        }

        /// <summary>
        /// Sets metadata only; the model bytes must still be supplied with SetModelFile.
        /// </summary>
        public ModelVersion(Guid id, int version,int subVersion, DateTime creationDate, string hashMd5, string description)
        {
            Id = id;
            Version = version;
            SubVersion = subVersion;
            CreationDate = creationDate;
            HashMd5 = hashMd5;
            Description = description;
        }

        /// <summary>
        /// Identificador único basado en Guid
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Numero de version. (Adicion)
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Numero de subversion. Si se descurbren errores en la version subir este numero de control. (Modificacion)
        /// </summary>
        public int SubVersion { get; set; }

        /// <summary>
        /// fecha de la version
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Verificador unico del contenido que contiene
        /// </summary>
        public string HashMd5 { get; set; }

        /// <summary>
        /// Descipcion de cambios en la actualizacion si los hubiere
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Obtiene un objeto model que contine todas las definiciones del modelo.
        /// </summary>
        /// <returns></returns>
        public GiocondaModel GetGiocondaModel()
        {
            // Without bytes there is nothing to deserialize, so this fails early.
            if (_modelFile == null)
                throw new Exception("Debe asignar el valor del archivo para obtener el modelo");

            // Deserializes only once, through GiocondaModel.GetModel; later calls return the
            // cached instance.
            return _giocondaModel ??(_giocondaModel= GiocondaModel.GetModel(_modelFile));
        }


        public Byte[] GetModelFile()
        {
            return _modelFile;
        }

        /// <summary>
        /// Keeps a reference to the caller's array; a null array is rejected here.
        /// </summary>
        public void SetModelFile(Byte[] modelSerialized)
        {
            if (modelSerialized == null)
                throw new ArgumentNullException();

            _modelFile = modelSerialized;
            _giocondaModel = null;
        }

        /// <summary>
        /// Hashes the text with GlobalCommonFunctions.HashString, not with this class's HashString.
        /// It then compares the result to HashMd5 as an exact, case-sensitive string.
        /// </summary>
        public bool VerifyHash(string plainText)
        {
            var hash = GlobalCommonFunctions.HashString(plainText);

            return HashMd5 == hash;
        }


        /// <summary>
        /// Guarda un modelo en un archivo
        /// nombre de archivo ej=>   giocondamodel3_0.xml
        /// </summary>
        /// <param name="xmlName"></param>
        public void CommitModelXML(string xmlName)
        {
            // FileMode.Create overwrites an existing file of the same name. The bytes must already
            // be set, or the Write call throws.
            var FileStream = new FileStream(xmlName, FileMode.Create);
            var BinaryWriter = new BinaryWriter(FileStream);

            // Only a SerializationException is logged and rethrown; any other exception passes up
            // without a log entry. The finally block closes the writer and stream in both cases.
            try
            {
                BinaryWriter.Write(_modelFile);
                Log.AddEntry("Serialización de GiocondaModel en " + xmlName + " realizada con éxito", LogType.Report, VerboseMode.MostMinimal, false);
            }
            catch (SerializationException ex)
            {
                Log.AddError("Error en la serialización", ex);
                throw ex;
            }
            finally
            {
                BinaryWriter.Close();
                FileStream.Close();
            }
        }

        /// <summary>
        /// Guarda un modelo en un archivo 
        /// con el nombre basado en la extencion xml + numero de version + subversion
        /// </summary>
        public void CommitModelXML()
        {
            // The RutaGioconda value is joined by plain concatenation, so it must end with a path
            // separator. For example, Version 3 and SubVersion 0 give Models\giocondamodel3_0.xml.
            if (!Directory.Exists((string)Application.Current.Properties["RutaGioconda"] + "Models"))
            {
                Directory.CreateDirectory((string)Application.Current.Properties["RutaGioconda"] + "Models");
            }
            CommitModelXML((string)Application.Current.Properties["RutaGioconda"] + "Models\\giocondamodel" + Version + "_" + SubVersion + ".xml");
        }


        /// <summary>
        /// Obtiene un modelo a partir de un fichero de modelo existente. 
        /// </summary>
        /// <param name="xmlName"></param>
        /// <returns></returns>
        public bool GetModelXML(string xmlName)
        {
            if (File.Exists(xmlName))
            {
                var modelSerialized = GiocondaModel.GetBytesFromFile(xmlName);
                SetModelFile(modelSerialized);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calcula un Hash a partir de un String.
        /// </summary>
        /// <param name="Value"></param>
        public static string HashString(string Value)
        {
            // Any character outside ASCII becomes '?' before hashing, so two texts that differ
            // only in such characters hash the same.
            var x = System.Text.Encoding.ASCII.GetBytes(Value);
            return HashString(x);
        }

        /// <summary>
        /// Calcula un Hash a partir de un Array.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string HashString(byte[] bytes)
        {
            // MD5 gives 16 bytes, written as 32 lowercase hex characters, two per byte.
            var x = new MD5CryptoServiceProvider();

            var byteArr = x.ComputeHash(bytes);
            string str = "";
            for (int i = 0; i < byteArr.Length; ++i)
                str += byteArr[i].ToString("x2").ToLower();
            return str;

        }

        /// <summary>
        /// Verifica si existe model serializado para la version actual
        /// </summary>
        public bool GetModelXML()
        {
            // Tries the file for this version first, then falls back to the unversioned
            // giocondamodel.xml. Returns false if neither exists.
            var xmlName = (string)Application.Current.Properties["RutaGioconda"] + "Models\\giocondamodel" + Version + "_" + SubVersion + ".xml";
            if (File.Exists(xmlName))
            {
                return GetModelXML(xmlName);
            }

            xmlName = (string)Application.Current.Properties["RutaGioconda"] + "Models\\giocondamodel.xml";
            return GetModelXML(xmlName);
        }

        /// <summary>
        /// Busca el ultimo fichero de modelo creado y genera uno nuevo con la version siguiente
        /// </summary>
        /// <returns></returns>
        public static ModelVersion SavelLastLocalXML(GiocondaModel giocondaModel)
        {
            var modelVersion = new ModelVersion();

            var directory = Directory.GetFiles((string)Application.Current.Properties["RutaGioconda"], "Models\\giocondamodel*_*.xml");
            // The newest file is chosen by last write time, not by the version numbers in its
            // name.
            var directoryOrdered = directory.OrderByDescending(e => File.GetLastWriteTime(e));
            // With no match this is null and the version stays at the default 0_0.
            var ultimoFichero = directoryOrdered.FirstOrDefault();
            //Genera un SubVersion
            modelVersion.SetModelFile(giocondaModel.SerializedBytes());
            modelVersion.HashMd5 = GlobalCommonFunctions.HashString(giocondaModel.SerializedBytes());
            modelVersion.CreationDate = DateTime.Now;
            // Parses the name. For example, ...Models\giocondamodel3_4.xml becomes "3_4.xml",
            // which gives Version 3, then "4.xml", which gives SubVersion 4+1 = 5. The search
            // pattern requires "_", so the unversioned giocondamodel.xml is not matched.
            if (ultimoFichero != null)
            {
                ultimoFichero = ultimoFichero.Replace((string)Application.Current.Properties["RutaGioconda"] + "Models\\giocondamodel", "");
                int finVersion = ultimoFichero.IndexOf("_");
                // Convert.ToInt16 throws OverflowException for numbers above 32767.
                modelVersion.Version = Convert.ToInt16(ultimoFichero.Substring(0, finVersion));
                ultimoFichero = ultimoFichero.Remove(0, (finVersion + 1));

                finVersion = ultimoFichero.IndexOf(".");
                modelVersion.SubVersion = Convert.ToInt16(ultimoFichero.Substring(0, finVersion)) + 1;
            }
            modelVersion.Id = Guid.NewGuid();
            modelVersion.Description = "";

            // Writes giocondamodel{Version}_{SubVersion}.xml, so this new file becomes the newest
            // one for the next call.
            modelVersion.CommitModelXML();
            return modelVersion;
        }

        /// <summary>
        /// Devuelve el ultimo modelo procesado por el servidor
        /// </summary>
        /// <param name="archivo"></param>
        /// <returns></returns>
        public static ModelVersion GetLasLocalXML(string archivo)
        {
            var modelVersion = new ModelVersion();
            try
            {

                //aegura que exite la carpeta
                var directorio = System.IO.Path.GetDirectoryName((string)Application.Current.Properties["RutaGioconda"] + archivo);
                // Creates the folder from the pattern, so the search below does not fail on a
                // missing directory.
                if (!Directory.Exists(directorio))
                {
                    Directory.CreateDirectory(directorio);
                }

                //recuper el fichero mas actual
                var directory = Directory.GetFiles((string)Application.Current.Properties["RutaGioconda"], archivo);
                var directoryOrdered = directory.OrderByDescending(e => File.GetLastWriteTime(e));
                var ultimoFichero = directoryOrdered.FirstOrDefault();
                // With no matching file the path is null and a later call throws. The catch below
                // then logs the error and returns the instance with the fields set so far, for
                // example version 0_0.
                modelVersion.SetModelFile(GiocondaModel.GetBytesFromFile(ultimoFichero));
                modelVersion.HashMd5 = GlobalCommonFunctions.HashString(modelVersion.GetModelFile());
                modelVersion.CreationDate = File.GetCreationTime(ultimoFichero);
                //Genera un SubVersion
                ultimoFichero = ultimoFichero.Replace((string)Application.Current.Properties["RutaGioconda"] + "Models\\giocondamodel", "");
                // Strips whichever of the two known prefixes the path has, so both folders parse
                // as {Version}_{SubVersion}.xml. Unlike SavelLastLocalXML, the subversion is kept
                // as it is.
                ultimoFichero = ultimoFichero.Replace((string)Application.Current.Properties["RutaGioconda"] + "TreatmentSerialized\\LastModelVersion", "");
                int finVersion = ultimoFichero.IndexOf("_");
                modelVersion.Version = Convert.ToInt16(ultimoFichero.Substring(0, finVersion));
                ultimoFichero = ultimoFichero.Remove(0, (finVersion + 1));

                finVersion = ultimoFichero.IndexOf(".");
                modelVersion.SubVersion = Convert.ToInt16(ultimoFichero.Substring(0, finVersion));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers must check the returned fields
                // rather than expect an exception.
                GenericLog<Panacea.Gioconda.Commons.Log>.AddException(ex, "No existe fichero de modelo en local.");

            }



            return modelVersion;
        }

        /// <summary>
        /// devuelve el ultimo fichero de modelo enviado en la basedatos
        /// </summary>
        /// <returns></returns>
        public static ModelVersion GetLasLocalXML()
        {
            // This pattern requires "_", so the unversioned giocondamodel.xml is never matched
            // here.
            return GetLasLocalXML(@"Models\giocondamodel*_*.xml");
        }
    }
}
