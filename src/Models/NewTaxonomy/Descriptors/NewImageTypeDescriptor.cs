/*
 * Converts an image type between NewImageType and its descriptor: DPI, image settings, kind,
 * pattern image and, optionally, the raw image bytes. Unlike most of the other converters, both
 * directions accept null and return null for it. The static flag SerializeBytesImageInDescriptor
 * decides at save time whether the bytes are embedded. On load, a non-empty byte array is written
 * into the object even when a cached object is reused, while the other fields are filled only on a
 * newly created one.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Windows;

    /// <summary>
    /// Se guarda en el informe el <see cref="NewImageType"/> actual como un
    /// <see cref="NewImageTypeDescriptor"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NewImageTypeDescriptor", Namespace = "")]
    public sealed class NewImageTypeDescriptor : GiocondaElementDescriptor
    {
        #region Fields

        /// <summary>
        /// The DPI, kept as a WPF Point value.
        /// </summary>
        [DataMember(Name = "DPI")]
        private readonly Point _dPI;

        /// <summary>
        /// Null when the descriptor was made while SerializeBytesImageInDescriptor was false.
        /// </summary>
        [DataMember(Name = "ImageBytes")]
        private readonly byte[] _imageBytes;

        /// <summary>
        /// Kept as a list of pairs and not as a dictionary. On load, each pair is added to the
        /// object's ImageSettings through Add(key, value).
        /// </summary>
        [DataMember(Name = "ImageSettings")]
        private readonly List<KeyValuePair<string, double>> _imageSettings;

        [DataMember(Name = "NewImageTypeKind")]
        private readonly NewImageTypeKind _newImageTypeKind;

        /// <summary>
        /// The pattern image Uri, passed through unchanged in both directions.
        /// </summary>
        [DataMember(Name = "PatternImage")]
        private readonly Uri _patternImage;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets ppp de la imagen que se utiliza
        /// </summary>
        public Point DPI
        {
            get { return _dPI; }
        }

        /// <summary>
        /// Gets una lista con las configuraciones de la imagen que se usa. B y C  contraste y brillo
        /// </summary>
        public List<KeyValuePair<string, double>> ImageSettings
        {
            get { return _imageSettings; }
        }

        /// <summary>
        /// Gets un enumerado que dice si la imagen es RGB, HE o GRIS
        /// </summary>
        public NewImageTypeKind NewImageTypeKind
        {
            get { return _newImageTypeKind; }
        }
        
        /// <summary>
        /// Gets the PatternImage
        /// </summary> 
        public Uri PatternImage
        {
            get { return _patternImage; }
        }

        /// <summary>
        /// Gets the ImageBytes
        /// </summary> 
        public byte[] ImageBytes
        {
            get { return _imageBytes; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NewImageTypeDescriptor class.
        /// </summary>
        /// <param name="name">
        /// Propiedad <see cref="GiocondaElement.Name"/>.
        /// </param>
        /// <param name="description">
        /// Propiedad <see cref="GiocondaElement.Description"/>.
        /// </param>
        /// <param name="readOnly">
        /// Propiedad <see cref="GiocondaElement.ReadOnly"/>.
        /// </param>
        /// <param name="guid">
        /// Propiedad <see cref="GiocondaElement.Guid"/>.
        /// </param>
        /// <param name="guidProjection">
        /// Propiedad <see cref="GiocondaElement.GuidProjection"/>.
        /// </param>
        /// <param name="isCloned">
        /// Propiedad <see cref="GiocondaElement.IsCloned"/>.
        /// </param>
        /// <param name="dPI">
        /// Propiedad <see cref="NewImageType.DPI"/>.
        /// </param>
        /// <param name="imageSettings">
        /// Propiedad <see cref="NewImageType.ImageSettings"/>.
        /// </param>
        /// <param name="newImageTypeKind">
        /// Propiedad <see cref="NewImageType.NewImageTypeKind"/>.
        /// </param>
        /// <param name="patternImage">
        /// Propiedad <see cref="NewImageType.PatternImage"/>.
        /// </param>
        /// <param name="imageBytes">
        /// Bytes de la imagen.
        /// </param>
        public NewImageTypeDescriptor(
            string name,
            string description,
            bool readOnly,
            Guid guid,
            Guid? guidProjection,
            bool isCloned,
            Point dPI,
            List<KeyValuePair<string, double>> imageSettings,
            NewImageTypeKind newImageTypeKind,
            Uri patternImage,
            byte[] imageBytes)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Stores every value as given. The settings list is the copy made in
            // DescriptorFromObject.
            _dPI = dPI;
            _imageSettings = imageSettings;
            _newImageTypeKind = newImageTypeKind;
            _patternImage = patternImage;
            _imageBytes = imageBytes;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the images wil be stored in the descriptor object.
        /// </summary>
        public static bool SerializeBytesImageInDescriptor { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convierte un objeto <see cref="NewImageType"/> en un descriptor
        /// <see cref="NewImageTypeDescriptor"/>.
        /// </summary>
        /// <param name="objeto">
        /// Objeto que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el descriptor correspondiente.
        /// </returns>
        public static NewImageTypeDescriptor DescriptorFromObject(NewImageType objeto)
        {
            // The lambda checks objeto for null, so a null argument matches nothing and ends up
            // returning null.
            NewImageTypeDescriptor descriptor =
                GiocondaElementDescriptor.FullElements.OfType<NewImageTypeDescriptor>()
                                         .FirstOrDefault(e => objeto != null && e.Guid == objeto.Guid);
            
            if (descriptor == null && objeto != null)
            {
                var ppp = objeto.DPI;
                // ToList builds a new list of the pairs, so this descriptor does not share the
                // list object with the NewImageType.
                var valoresImagen = objeto.ImageSettings.ToList();
                var tipoImagen = objeto.NewImageTypeKind;
                var patron = objeto.PatternImage;
                
                var nombre = objeto.Name;
                var descripcion = objeto.Description;
                var noEditable = objeto.ReadOnly;
                var guid = objeto.Guid;
                var guidProyeccion = objeto.GuidProjection;
                var esClon = objeto.IsCloned;
                byte[] bytes = null;
                // The flag is read at the moment of conversion. While it keeps its default of
                // false, no bytes are stored.
                if (SerializeBytesImageInDescriptor)
                {
                    // Asks the image type for the bytes to embed in the report.
                    bytes = objeto.GetOriginalBytesForSaveIntoReport();
                }

                descriptor = new NewImageTypeDescriptor(
                    nombre, descripcion, noEditable, guid, guidProyeccion, esClon, ppp, valoresImagen, tipoImagen, patron, bytes);
            }
            
            return descriptor;
        }

        /// <summary>
        /// Convierte un descriptor <see cref="NewImageTypeDescriptor"/>en un objeto
        /// <see cref="NewImageType"/>.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el objeto correspondiente.
        /// </returns>
        public static NewImageType ObjectFromDescriptor(NewImageTypeDescriptor descriptor)
        {
            // A null descriptor gives null without touching the cache.
            if (descriptor != null)
            {
                // Reuses the element registered under this Guid when it is a NewImageType.
                // Otherwise a new one is created and filled.
                NewImageType newImageType = GiocondaElement.FullElements.ContainsKey(descriptor.Guid)
                                ? GiocondaElement.FullElements[descriptor.Guid] as NewImageType
                                : null;
                if (newImageType == null)
                {
                    newImageType = new NewImageType();
                    FillObjectFromDescriptor(descriptor, newImageType);
                }

                // Runs for reused and new objects alike, after any fill. A null or empty array
                // leaves the object's stream as it was.
                if (descriptor.ImageBytes != null && descriptor.ImageBytes.Length > 0)
                {
                    newImageType.SetOriginalBytesIntoStream(descriptor.ImageBytes);
                }

                return newImageType;
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rellena las propiedades del objeto a partir del descriptor.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <param name="objeto">
        /// Objeto que recibirá los datos del descriptor.
        /// </param>
        protected static void FillObjectFromDescriptor(NewImageTypeDescriptor descriptor, NewImageType objeto)
        {
            objeto.DPI = descriptor.DPI;
            // The settings list must not be null here. Descriptors built by DescriptorFromObject
            // always have one, even if it is empty.
            foreach (var valorConfiguracion in descriptor.ImageSettings)
            {
                objeto.ImageSettings.Add(valorConfiguracion.Key, valorConfiguracion.Value);
            }

            objeto.NewImageTypeKind = descriptor.NewImageTypeKind;
            objeto.PatternImage = descriptor.PatternImage;

            // The common element fields and the Guid are applied last, after the image-specific
            // values.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }
        
        #endregion
    }
}
