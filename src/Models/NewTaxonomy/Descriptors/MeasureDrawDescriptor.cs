/*
 * Converts a MeasureDraw (the drawn form of a Measure, with anchor point, colour, visibility
 * flags, mark size, decimal places and shift vector) to and from a serializable descriptor. Colour
 * crosses as the four-character string from Constants. The anchor point is dispatched by its
 * runtime type, and the measure goes through MeasureDescriptor. Going back, the Measure is
 * resolved first because MeasureDraw takes it in its constructor; the remaining fields are then
 * filled down through DrawDescriptor to the base. A MeasureDraw already known by Guid comes back
 * as a clone, not as the cached instance.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;

    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy\Descriptors\MeasureDrawDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "MeasureDrawDescriptor",
        Namespace = Constants.Namespace)]
    public sealed class MeasureDrawDescriptor : DrawDescriptor {
        #region Serialized fields

        [DataMember(Name = "IsColorFijo")]
        private readonly bool _isColorFijo;

        [DataMember(Name = "IsFixAnchorPoint")]
        private readonly bool _isFixAnchorPoint;

        [DataMember(Name = "IsMarkVisible")]
        private readonly bool _isMarkVisible;

        [DataMember(Name = "IsMeasureReferenceVisible")]
        private readonly bool _isMeasureReferenceVisible;

        [DataMember(Name = "IsMeasureVisible")]
        private readonly bool _isMeasureVisible;

        [DataMember(Name = "IsVisible")]
        private readonly bool _isVisible;

        [DataMember(Name = "MarkSize")]
        private readonly int _markSize;

        [DataMember(Name = "Measure")]
        private readonly MeasureDescriptor _measure;

        /// <summary>
        /// Typed as the base point descriptor. The conversions below produce and recognise only
        /// NewDistinctivePointDescriptor and AuxCalculatedPointDescriptor here.
        /// </summary>
        [DataMember(Name = "MeasureAnchorPoint")]
        private readonly BasePointDescriptor _measureAnchorPoint;

        /// <summary>
        /// Four chars in R, G, B, A order from Constants.ConvertColorToString, or null when the
        /// draw has no colour.
        /// </summary>
        [DataMember(Name = "MeasureColor")]
        private readonly string _measureColor;

        [DataMember(Name = "MeasureDecimalPositions")]
        private readonly int _measureDecimalPositions;

        [DataMember(Name = "MeasureShiftPosition")]
        private readonly Vector? _measureShiftPosition;

        #endregion

        #region Serialized properties

        public bool IsColorFijo {
            get { return (this._isColorFijo); }
        }

        public bool IsFixAnchorPoint {
            get { return (this._isFixAnchorPoint); }
        }

        public bool IsMarkVisible {
            get { return (this._isMarkVisible); }
        }

        public bool IsMeasureReferenceVisible {
            get { return (this._isMeasureReferenceVisible); }
        }

        public bool IsMeasureVisible {
            get { return (this._isMeasureVisible); }
        }

        public bool IsVisible {
            get { return (this._isVisible); }
        }

        public int MarkSize {
            get { return (this._markSize); }
        }

        public string MeasureColor {
            get { return (this._measureColor); }
        }

        public int MeasureDecimalPositions {
            get { return (this._measureDecimalPositions); }
        }

        public Vector? MeasureShiftPosition {
            get { return (this._measureShiftPosition); }
        }

        public BasePointDescriptor MeasureAnchorPoint {
            get { return (this._measureAnchorPoint); }
        }

        public MeasureDescriptor Measure {
            get { return (this._measure); }
        }

        #endregion

        #region Constructors

        public MeasureDrawDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, bool isPrinted, bool isColorFijo, bool isFixAnchorPoint, bool isMarkVisible,
            bool isMeasureReferenceVisible, bool isMeasureVisible, bool isVisible, int markSize, string measureColor, int measureDecimalPositions, Vector? measureShiftPosition, BasePointDescriptor measureAnchorPoint,
            MeasureDescriptor measure)
            : base(name, description, readOnly, guid, guidProjection, isCloned, isPrinted) {
            this._isColorFijo = isColorFijo;
            this._isFixAnchorPoint = isFixAnchorPoint;
            this._isMarkVisible = isMarkVisible;
            this._isMeasureReferenceVisible = isMeasureReferenceVisible;
            this._isMeasureVisible = isMeasureVisible;
            this._isVisible = isVisible;
            this._markSize = markSize;
            this._measureColor = measureColor;
            this._measureDecimalPositions = measureDecimalPositions;
            this._measureShiftPosition = measureShiftPosition;
            this._measureAnchorPoint = measureAnchorPoint;
            this._measure = measure;
        }

        #endregion

        #region Methods

        public static MeasureDrawDescriptor DescriptorFromObject(MeasureDraw objeto) {
            // Only a MeasureDrawDescriptor with the same Guid counts as already converted.
            var result = FullElements.OfType<MeasureDrawDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (result == null) {
                bool isColorFijo = objeto.IsColorFijo;
                bool isFixAnchorPoint = objeto.IsFixAnchorPoint;
                bool isMarkVisible = objeto.IsMarkVisible;
                bool isMeasureReferenceVisible = objeto.IsMeasureReferenceVisible;
                bool isMeasureVisible = objeto.IsMeasureVisible;
                bool isVisible = objeto.IsVisible;
                int markSize = objeto.MarkSize;
                // A null MeasureColor stays null through this conversion and back.
                string measureColorString = Constants.ConvertColorToString(objeto.MeasureColor);
                int measureDecimalPositions = objeto.MeasureDecimalPositions;
                Vector? measureShiftPosition = objeto.MeasureShiftPosition;
                BasePointDescriptor measureAnchorPoint = null;

                // Converted by runtime type: a NewDistinctivePoint goes to
                // NewDistinctivePointDescriptor, and any other point goes to
                // AuxCalculatedPointDescriptor through an as cast.
                if (objeto.MeasureAnchorPoint != null) {
                    measureAnchorPoint = (objeto.MeasureAnchorPoint is NewDistinctivePoint)
                        ? NewDistinctivePointDescriptor.DescriptorFromObject(objeto.MeasureAnchorPoint as NewDistinctivePoint)
                        : (BasePointDescriptor)AuxCalculatedPointDescriptor.DescriptorFromObject(objeto.MeasureAnchorPoint as AuxCalculatedPoint);
                }

                // The measure is converted before this draw's descriptor is constructed, so its
                // MeasureDescriptor is registered first.
                MeasureDescriptor measure = (objeto.Measure == null) ? null : MeasureDescriptor.DescriptorFromObject(objeto.Measure);
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                bool isPrinted = objeto.IsPrinted;

                // The base constructor registers this descriptor under its Guid, so a later call
                // for the same draw returns it.
                result = new MeasureDrawDescriptor(name, description, readOnly, guid, guidProjection, isCloned, isPrinted, isColorFijo, isFixAnchorPoint, isMarkVisible, isMeasureReferenceVisible, isMeasureVisible, isVisible, markSize, measureColorString, measureDecimalPositions, measureShiftPosition, measureAnchorPoint, measure);
            }

            return result;
        }

        public static MeasureDraw ObjectFromDescriptor(MeasureDrawDescriptor descriptor) {
            // An entry that is not a MeasureDraw gives null and falls through to building a new
            // one.
            var result = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as MeasureDraw : null;

            if (result == null) {
                // descriptor.Measure must be set here, because
                // MeasureDescriptor.ObjectFromDescriptor reads its Guid; the resolved Measure is
                // passed to the MeasureDraw constructor.
                result = new MeasureDraw(MeasureDescriptor.ObjectFromDescriptor(descriptor.Measure));
                FillObjectFromDescriptor(descriptor, result);
            } else {
                // A known draw is not handed out directly: the result of Clone is returned, and it
                // is not refilled from the descriptor.
                result = (MeasureDraw) result.Clone();
            }

            return result;
        }

        protected static void FillObjectFromDescriptor(MeasureDrawDescriptor descriptor, MeasureDraw objeto) {
            objeto.IsColorFijo = descriptor.IsColorFijo;
            objeto.IsFixAnchorPoint = descriptor.IsFixAnchorPoint;
            objeto.IsMarkVisible = descriptor.IsMarkVisible;
            objeto.IsMeasureReferenceVisible = descriptor.IsMeasureReferenceVisible;
            objeto.IsMeasureVisible = descriptor.IsMeasureVisible;
            objeto.IsVisible = descriptor.IsVisible;
            objeto.MarkSize = descriptor.MarkSize;
            // Turns the four-char string back into a nullable Color; a null or empty string gives
            // null.
            objeto.MeasureColor = Constants.ConvertStringToColor(descriptor.MeasureColor);
            objeto.MeasureDecimalPositions = descriptor.MeasureDecimalPositions;
            objeto.MeasureShiftPosition = descriptor.MeasureShiftPosition;
            // Mirrors the dispatch in DescriptorFromObject: a NewDistinctivePointDescriptor is
            // rebuilt through its own class, any other descriptor goes to
            // AuxCalculatedPointDescriptor, and null stays null.
            objeto.MeasureAnchorPoint = (descriptor.MeasureAnchorPoint != null) ? ((descriptor.MeasureAnchorPoint is NewDistinctivePointDescriptor) ? NewDistinctivePointDescriptor.ObjectFromDescriptor(descriptor.MeasureAnchorPoint as NewDistinctivePointDescriptor) : (BasePoint)AuxCalculatedPointDescriptor.ObjectFromDescriptor(descriptor.MeasureAnchorPoint as AuxCalculatedPointDescriptor)) : null;

            // Runs last, passing IsPrinted and the identity fields on to DrawDescriptor and the
            // base.
            DrawDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }

        #endregion
    }

    #endregion
}
