/*
 * Converts an ImageElement to and from a serializable descriptor carrying its image type, fixed
 * bitmap, linked sketch and display flags on top of Position and Size. The bitmap travels as PNG
 * bytes through Constants, and nested elements go through their own descriptor classes. Both
 * directions reuse an existing instance with the same Guid. Filling a new ImageElement runs down
 * through ElementDescriptor to the common base fields.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy\Descriptors\ImageElementDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "ImageElementDescriptor",
        Namespace = Constants.Namespace)]
    public sealed class ImageElementDescriptor : ElementDescriptor {
        #region Serialized Fields

        [DataMember(Name = "AssociateImageType")]
        private readonly NewImageTypeDescriptor _associateImageType;

        [DataMember(Name = "LinkedSketch")]
        private readonly SketchElementDescriptor _linkedSketch;

        /// <summary>
        /// PNG bytes from Constants.ConvertImageToArray. Null when there is no fixed image, or when
        /// it is a BitmapImage with neither stream nor URI source.
        /// </summary>
        [DataMember(Name = "FixedSource")]
        private readonly byte[] _fixedSource;

        [DataMember(Name = "IsGrayScale")]
        private readonly bool _isGrayScale;

        [DataMember(Name = "IsBordered")]
        private readonly bool _isBordered;

        [DataMember(Name = "IsFreeRatio")]
        private readonly bool _isFreeRatio;

        #endregion

        #region Serialized properties

        public NewImageTypeDescriptor AssociateImageType {
            get { return (this._associateImageType); }
        }

        public SketchElementDescriptor LinkedSketch {
            get { return (this._linkedSketch); }
        }

        public byte[] FixedSource {
            get { return (this._fixedSource); }
        }

        public bool IsGrayScale {
            get { return (this._isGrayScale); }
        }

        public bool IsBordered {
            get { return (this._isBordered); }
        }

        public bool IsFreeRatio {
            get { return (this._isFreeRatio); }
        }

        #endregion

        #region Constructors

        public ImageElementDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, Point position,
            Rect? size, NewImageTypeDescriptor associateImageType, byte[] fixedSource, SketchElementDescriptor linkedSketch, bool isGrayScale, bool isBordered, bool isFreeRatio)
            : base(name, description, readOnly, guid, guidProjection, isCloned, position, size) {
            this._associateImageType = associateImageType;
            this._fixedSource = fixedSource;
            this._linkedSketch = linkedSketch;
            this._isGrayScale = isGrayScale;
            this._isBordered = isBordered;
            this._isFreeRatio = isFreeRatio;
        }

        #endregion

        #region Methods

        public static ImageElementDescriptor DescriptorFromObject(ImageElement objeto) {
            // Reuses a registered ImageElementDescriptor with the same Guid; only when none exists
            // are the nested image type and bitmap converted.
            var result = FullElements.OfType<ImageElementDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (result == null) {
                var associateImageType = (objeto.AssociateImageType == null) ? null : NewImageTypeDescriptor.DescriptorFromObject(objeto.AssociateImageType);
                // Null is checked here as well as inside ConvertImageToArray, so a missing bitmap
                // never reaches the encoder.
                var fixedSource = (objeto.FixedSource == null) ? null : Constants.ConvertImageToArray(objeto.FixedSource);
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                Point position = objeto.Position;
                Rect? size = objeto.Size;
                bool isGrayScale = objeto.IsGrayScale;
                bool isBordered = objeto.IsBordered;
                bool isFreeRatio = objeto.IsFreeRatio;
                SketchElementDescriptor linkedSketch = null;

                // The base constructor registers the new descriptor in FullElements, so any later
                // call for this Guid returns it without re-encoding the bitmap.
                result = new ImageElementDescriptor(name, description, readOnly, guid, guidProjection, isCloned, position, size, associateImageType, fixedSource, linkedSketch, isGrayScale, isBordered, isFreeRatio);
            }

            return result;
        }

        public static ImageElement ObjectFromDescriptor(ImageElementDescriptor descriptor) {
            // A cached element with this Guid is returned as is, without being refilled from the
            // descriptor. An entry of another type gives null, and a fresh ImageElement is built.
            var result = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as ImageElement : null;

            if (result == null) {
                result = new ImageElement();
                FillObjectFromDescriptor(descriptor, result);
            }

            return result;
        }

        protected static void FillObjectFromDescriptor(ImageElementDescriptor descriptor, ImageElement objeto) {
            objeto.AssociateImageType = (descriptor.AssociateImageType == null) ? null : NewImageTypeDescriptor.ObjectFromDescriptor(descriptor.AssociateImageType);
            // Rebuilds a BitmapImage from the PNG bytes. Its StreamSource is set, so converting it
            // to a descriptor again encodes it rather than yielding null.
            objeto.FixedSource = (descriptor.FixedSource == null) ? null : Constants.ConvertArrayToImage(descriptor.FixedSource);
            objeto.LinkedSketch = (descriptor.LinkedSketch == null) ? null : SketchElementDescriptor.ObjectFromDescriptor(descriptor.LinkedSketch);
            objeto.IsBordered = descriptor.IsBordered;
            objeto.IsGrayScale = descriptor.IsGrayScale;
            objeto.IsFreeRatio = descriptor.IsFreeRatio;

            // Runs last, so Position, Size and the identity fields are applied after the
            // image-specific ones.
            ElementDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }

        #endregion
    }

    #endregion
}
