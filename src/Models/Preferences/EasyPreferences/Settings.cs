/*
 * Holds the setting nodes of one user at a time and mirrors them to a single XML file, where each
 * user has a UserPreferences element under the Preferences root. LoadSettings rebuilds the list
 * from the current user's element, and WriteXML replaces that element with the list. SetUser,
 * AddUser and DeleteUser move between users by pairing these two calls. Callers get nodes through
 * GetNode, which returns a loaded node, turns a plain loaded node into its typed class, or falls
 * back to Restore to create one with defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
    public static class Settings
    {
        #region Defaults
        /// <summary>
        /// Default written to the General node's TiempoMaximo attribute by SettingNode.SetDefaults.
        /// </summary>
        public const int TiempoMaximo = 3600;
		#endregion
        private static string _filePath;

        /// <summary>
        /// Holds only the current user's nodes; LoadSettings clears and refills it on every switch
        /// or reload.
        /// </summary>
        internal static KeyedCollectionSettingNode _settingNodeList = new KeyedCollectionSettingNode();
        /// <summary>
        /// An empty name denotes the default user, which DeleteUser refuses to remove.
        /// </summary>
        private static String CurrentUser = "";
        private static string _rutaGioconda = "";


        #region Construnctor

        static Settings()
        {
            // Runs on first use of Settings and needs Application.Current with a RutaGioconda
            // property ending in a path separator, since the file name is appended directly. Load
            // errors are swallowed, leaving an empty list that GetNode later fills with defaults.
            SetFilePath((String)Application.Current.Properties["RutaGioconda"] + @"Preferencias\preferences.xml");
            try
            {
                LoadSettings();
            }
            catch { }
        }
        #endregion

        #region Métodos públicos estáticos

        /// <summary>
        /// These obsolete properties only forward to GetNode&lt;T&gt; for their type.
        /// </summary>
        [Obsolete("Utilizar GetNode<T>()", false)]
        public static PrintersSettings PrintersSettings
        {
            get { return GetNode<PrintersSettings>(); }
        }
        
        [Obsolete("Utilizar GetNode<T>()", false)]
        public static GuidelinesSettings GuidelinesSettings
        {
            get { return GetNode<GuidelinesSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static DistinctivePointsSettings DistinctivePointsSettings
        {
            get { return GetNode<DistinctivePointsSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static StructurePointsSettings StructurePointsSettings
        {
            get { return GetNode<StructurePointsSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static ContourAnchorPointsSettings ContourAnchorPointsSettings
        {
            get { return GetNode<ContourAnchorPointsSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static ContourShiftPointsSettings ContourShiftPointsSettings
        {
            get { return GetNode<ContourShiftPointsSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static ContourSettings ContourSettings
        {
            get { return GetNode<ContourSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static StructureSettings StructureSettings
        {
            get { return GetNode<StructureSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static BotoneraSettings BotoneraSettings
        {
            get { return GetNode<BotoneraSettings>(); }
        }

        [Obsolete("Utilizar GetNode<T>()", false)]
        public static EmailSettings EmailSettings
        {
            get { return GetNode<EmailSettings>(); }
        }


        public static String RutaGioconda
        {
            set
            {
                _rutaGioconda = value;
                // An empty value is stored without touching the file path; any other value
                // re-points the file and reloads, discarding unsaved in-memory changes.
                if(!_rutaGioconda.Equals(""))
                {
                    SetFilePath(_rutaGioconda + @"Preferencias\preferences.xml");
                    try
                    {
                        LoadSettings(); 
                    }catch { }
                }
            }
            get { return _rutaGioconda; }
        }

        /// <summary>
        /// Obtiene un nodo de configuración de un determinado usuario
        /// </summary>
        /// <typeparam name="T">Tipo de valor que se quiere obtener</typeparam>
        /// <returns>El nodo de configuración</returns>
        public static T GetNode<T>() where T : SettingNode, new()
        {
            // A node of type T already in the list wins whatever its name; otherwise the lookup
            // uses the type's full name, which the typed subclasses give themselves.
            T node = _settingNodeList.OfType<T>().FirstOrDefault();
            if (node == null)
                return GetNode<T>(typeof(T).FullName);

            return node;
        }

        /// <summary>
        /// Obtiene un nodo de configuración de un determinado usuario
        /// </summary>
        /// <typeparam name="T">Tipo de valor que se quiere obtener</typeparam>
        /// <param name="Name">El nombre del nodo de configuración que se quiere encontrar</param>
        /// <returns>El nodo de configuración encontrado</returns>
        private static T GetNode<T>(string Name) where T : SettingNode
        {
            T returnValue;
            // A node with this name may be a plain SettingNode, which LoadSettings creates when
            // Type.GetType cannot resolve the element name.
            if (_settingNodeList.Contains(Name))
            {
                if (_settingNodeList[Name] is T)
                {
                    returnValue = (T)_settingNodeList[Name];
                }
                else
                {
                    // Swaps the plain node for a new T and copies all its attributes, so values
                    // read from the file survive the change of class. The new node's name comes
                    // from T's parameterless constructor; the empty name is used only when T has
                    // none.
                    SettingNode oldNode = _settingNodeList[Name];
                    _settingNodeList.Remove(_settingNodeList[Name]);
                    returnValue = CreateSettingsNode<T>("");
                    foreach (var pair in oldNode._settingDictionary)
                    {
                        returnValue.SetAttribute(pair.Key, pair.Value);
                    }
                }
            }
            else
            {
                returnValue = Restore<T>(Name);
            }

            return returnValue;
        }

        /// <summary>
        /// Busca el nodo de preferencias de un usuario
        /// </summary>
        /// <param name="root">Nodo raíz del documento</param>
        /// <param name="userName">Nombre del usuario</param>
        /// <returns>El nodo encontrado o null</returns>
        private static XmlElement FindUserNode(XmlElement root, string userName)
        {
            // Searches all UserPreferences elements in the document, not only direct children, and
            // returns the first whose username matches exactly, letter case included.
            foreach (XmlElement element in root.GetElementsByTagName("UserPreferences"))
            {
                if (element.HasAttribute("username") && element.GetAttribute("username") == userName)
                    return element;
            }
            return null;
        }

        /// <summary>
        /// Guarda la configuración
        /// </summary>
        public static void WriteXML()
        {
            if (_filePath == null)
            {
                throw new Exception("Debe establecer el path del archivo de preferencias");
            }

            GenericLog<Log>.AddEntry("Settings->WriteXML", 101);
            GenericLog<Log>.AddEntry("Path :" + _filePath,1002);

			XmlDocument xdoc = new XmlDocument();
            XmlElement userNode = null;
			string path;

			// Starts from the existing file so other users' elements are kept; only the current
			// user's element is rebuilt.
			if (File.Exists(_filePath))
			{
				xdoc.Load(_filePath);

                XmlElement root = xdoc.DocumentElement;
                userNode = FindUserNode(root, CurrentUser);
			}
			else
			{
				xdoc.RemoveAll();
				XmlElement root = xdoc.CreateElement("Preferences");
				xdoc.AppendChild(root);
			}

			// On the first save for this user, or in a new file, a UserPreferences element is
			// appended to the first Preferences element.
			if (userNode == null)
			{
				XmlNode root = xdoc.GetElementsByTagName("Preferences")[0];
				userNode = xdoc.CreateElement("UserPreferences");
				root.AppendChild(userNode);
			}

			// RemoveAll drops the element's attributes and children, so nodes no longer in the
			// list vanish from the file and username must be set again.
			userNode.RemoveAll();

			userNode.SetAttribute("username", CurrentUser);

			foreach (SettingNode setting in _settingNodeList)
			{
				setting.WriteToDoc(xdoc, userNode);
			}

			path = Path.GetDirectoryName(_filePath);
			if (!Directory.Exists(path)) Directory.CreateDirectory(path);

			xdoc.Save(_filePath);

            GenericLog<Log>.AddEntry("Archivo guardado :" + _filePath, 1002);
            GenericLog<Log>.AddEntry("Settings->WriteXML", 102);
        }

        public static void AddSettingNode(SettingNode settingNode)
        {
            _settingNodeList.Add(settingNode);
        }

        /// <summary>
        /// Listado de los usuarios de Gioconda
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUsers()
        {
            var usernameList = new List<string>();
            XmlDocument xDocument = new XmlDocument();
            // Reads the file on every call, and Load throws if it does not exist. The default user
            // appears as an empty string.
            xDocument.Load(_filePath);

            var nodeList = xDocument.GetElementsByTagName("UserPreferences");

            foreach (var node in nodeList)
            {
                var username = ((XmlElement)node).GetAttribute("username");
                usernameList.Add(username);
            }
            return usernameList;
        }

        /// <summary>
        /// Establece como usuario por defecto de lectura y escritura, si el usuario no existe, se crea uno nuevo
        /// </summary>
        /// <param name="userName">Nombre del usuario</param>
        public static void SetUser(string userName)
        {
            // Saves the outgoing user first, because LoadSettings clears the list. A user without
            // an element starts empty, and the next WriteXML creates that user's element.
            WriteXML();
            CurrentUser = userName;
            LoadSettings();
        }

        /// <summary>
        /// Agregar un nuevo usuario
        /// </summary>
        /// <param name="userName">Nombre del usuario</param>
        /// <param name="isCopiedFromDefaultUser">si es true los datos de configuración se copiaran
        /// desde el usuario por defecto, si es false los datos se cargarán desde el usuario actual.</param>
        public static void AddUser(string userName, bool isCopiedFromDefaultUser)
        {
            // Snapshots the nodes and the user so both can be put back after the new user's
            // element is written.
            var settingNodeArray = _settingNodeList.ToArray();
            var oldUser = CurrentUser;

            // When true, the default user's saved settings are written for the new user. Otherwise
            // the current in-memory settings are written, unsaved changes included.
            if (isCopiedFromDefaultUser)
            {
                CurrentUser = "";
                LoadSettings();
            }
            // The name is lowercased while FindUserNode compares exactly, so the user is found
            // later only under the lowercased form; an existing element with that name is
            // overwritten.
            CurrentUser = userName.ToLower();
            WriteXML();
            CurrentUser = oldUser;
            // Restores the original node objects, so references callers already hold stay current.
            _settingNodeList.Clear();

            foreach (SettingNode setting in settingNodeArray)
            {
                _settingNodeList.Add(setting);
            }
        }

        /// <summary>
        /// Borra el usuario salvo que sea el por defecto y establece como usuario por defecto el usuario por defecto
        /// </summary>
        /// <param name="userName">Nombre del usuario</param>
        public static void DeleteUser(string userName)
        {
            if (!string.IsNullOrEmpty(userName))
            {
                XmlDocument xdoc = new XmlDocument();
                XmlElement userNode = null;

                if (File.Exists(_filePath))
                {
                    GenericLog<Log>.AddEntry("DeleteUser", 101);
                    GenericLog<Log>.AddEntry("UserName :" + userName, 1002);
                    xdoc.Load(_filePath);

                    XmlElement root = xdoc.DocumentElement;
                    userNode = FindUserNode(root, userName);
                    if (userNode != null)
                    {
                        root.RemoveChild(userNode);
                    }

					xdoc.Save(_filePath);
                }
                // Deleting the active user switches to the default user and reloads without
                // saving, dropping that user's in-memory changes.
                if (userName == CurrentUser)
                {
                    CurrentUser = "";
                    LoadSettings();
                    GenericLog<Log>.AddEntry("DeleteUser", 102);
                }
            }
            else
            {
                throw new ArgumentNullException("userName", "No se puede borrar el usuario por defecto o el valor de userName es null");
            }
        }

        /// <summary>
        /// Resetea las configuraciones a las establecidas en el fichero de preferencias determinado por FilePath
        /// </summary>
        public static void Reset()
        {
            LoadSettings();
        }

        /// <summary>
        /// Carga de nuevo los datos de la configuración
        /// </summary>
        private static void LoadSettings()
        {
            XmlDocument xdoc = new XmlDocument();
            // The list is cleared before the file check, so a missing file or user leaves no nodes
            // and GetNode rebuilds them from defaults.
            _settingNodeList.Clear();

            if (File.Exists(_filePath))
            {
                xdoc.Load(_filePath);
                XmlElement root = xdoc.DocumentElement;

                XmlElement userNode = FindUserNode(root, CurrentUser);

                if (userNode != null)
                {
                    foreach (XmlElement settingNodeX in userNode.ChildNodes.OfType<XmlElement>())
                    {
                        // The name of each child element selects the node's class, and ReadFromDoc
                        // then merges in the element's attributes.
                        SettingNode node = CreateSettingsNode(settingNodeX.Name);
                        node.ReadFromDoc(xdoc, settingNodeX);
                    }
                }
            }
        }

        /// <summary>
        /// Crea un SettingNode
        /// </summary>
        /// <typeparam name="T">Tipo de SettingNode</typeparam>
        /// <param name="Name">Nombre de SettingNode</param>
        private static T CreateSettingsNode<T>(string Name) where T : SettingNode
        {
            T returnValue = default(T);
            object node;
            // A parameterless constructor is preferred, in which case Name is ignored and the
            // subclass names itself; otherwise the (string) constructor receives Name. The node
            // joins the list before it is returned.
            if (typeof(T).GetConstructor(new Type[] { }) != null)
            {
                node = typeof(T).GetConstructor(new Type[] { }).Invoke(null);
            }
            else
            {
                node = typeof(T).GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { Name });
            }

            returnValue = (T)Convert.ChangeType(node, typeof(T));

            _settingNodeList.Add(returnValue);
            return returnValue;
        }

        private static SettingNode CreateSettingsNode(string name)
        {
            SettingNode node;

            // For a name without an assembly qualifier, Type.GetType searches only the calling
            // assembly and mscorlib. When the type is not found, passing false makes it return
            // null, and a plain SettingNode with that name is created; GetNode<T> converts it
            // later.
            Type t = Type.GetType(name, false);

            if (t == null)
            {
                node = new SettingNode(name);
            }
            else
            {
                node = (SettingNode)t.GetConstructor(new Type[] { }).Invoke(null);
            }
            _settingNodeList.Add(node);

            return node;
        }

        public static void SetFilePath(string FilePath)
        {
            _filePath = FilePath;
            // A missing file is created at once from the current list and user. Failures are
            // logged, not thrown, so the path is kept even when nothing could be written.
            if (!File.Exists(_filePath))
            {
                try
                {
                    if (!Directory.Exists(Path.GetDirectoryName(FilePath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    }
                    WriteXML();
                    GenericLog<Log>.AddEntry("Creado archivo de preferencias");
                }
                catch (Exception ex)
                {
                    GenericLog<Log>.AddException(ex, -1001, "No se ha podido crear un archivo de preferencias inicial");
                }
            }
        }

        /// <summary>
        /// Restaura la configuración con los valores por defecto.
        /// </summary>
        /// <typeparam name="T">Tipo de valor que se quiere restaurar</typeparam>
        public static T Restore<T>(string Name, params SettingNode[] extraNodes) where T : SettingNode
        {
            // Extra nodes are added only when no node with the same name is present, so existing
            // values are not replaced.
            foreach (SettingNode setting in extraNodes)
            {
                if (!_settingNodeList.Contains(setting.Name))
                {
                    AddSettingNode(setting);
                }
            }



            T returnValue;
            // A T is created with defaults only when no T carries this name. For example,
            // GetNode("DefaultResolution") reaches here with T = SettingNode. SettingNode has only
            // the (string) constructor, so a node named DefaultResolution is created, and
            // SetDefaults fills in Lateral and Frontal.
            if (!_settingNodeList.OfType<T>().Any() ||
                !_settingNodeList.OfType<T>().Any(e => e.Name == Name))
            {
                returnValue = CreateSettingsNode<T>(Name);
                returnValue.SetDefaults();
            }


            // If no T carries Name, for example because T's parameterless constructor picked
            // another name, the first T in the list is returned; otherwise the node registered
            // under Name is returned.
            if (!_settingNodeList.OfType<T>().Any() || !_settingNodeList.OfType<T>().Any(e => e.Name == Name))
            {
                returnValue = _settingNodeList.OfType<T>().FirstOrDefault();
            }
            else
            {
                returnValue = null;
                if (_settingNodeList.Contains(Name))
                {
                    returnValue = (T)Convert.ChangeType(_settingNodeList[Name], typeof(T));
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Obtiene un nodo de configuración de un determinado usuario
        /// </summary>
        /// <param name="p">Nombre del nodo de configuración</param>
        /// <returns></returns>
        public static SettingNode GetNode(string p)
        {
            // Returns the node named p whatever its class, or a new plain node with any defaults
            // SettingNode.SetDefaults has for that name.
            return GetNode<SettingNode>(p);
        }


        /// <summary>
        /// Devolver el usuario actual
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentUser()
        {
            return CurrentUser;
        }
        #endregion

    }
}
