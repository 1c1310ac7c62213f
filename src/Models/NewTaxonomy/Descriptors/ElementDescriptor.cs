/*
 * Serializable snapshot of a positioned Element: Position and an optional Size rectangle on top of
 * the common name, description and identity fields. Subclasses such as ImageElementDescriptor call
 * its FillObjectFromDescriptor after copying their own fields. That chain fills a live Element
 * from the most derived level down to GiocondaElementDescriptor.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Runtime.Serialization;
    using System.Windows;


    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy\Descriptors\ElementDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "ElementDescriptor",
        Namespace = Constants.Namespace)]
    public class ElementDescriptor : GiocondaElementDescriptor {
        #region Class members

        [DataMember(Name = "Position")]
        private readonly Point _position;

        /// <summary>
        /// Null means the element carries no explicit size; the nullable is copied back as is.
        /// </summary>
        [DataMember(Name = "Size")]
        private readonly Rect? _size;

        #endregion

        #region Members

        public Point Position {
            get { return (this._position); }
        }

        public Rect? Size {
            get { return (this._size); }
        }

        #endregion

        #region Constructors

        public ElementDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, Point position, Rect? size)
            : base(name, description, readOnly, guid, guidProjection, isCloned) {
            this._position = position;
            this._size = size;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets Position and Size first, then hands the identity fields to the base fill using the
        /// descriptor's own Guid.
        /// </summary>
        protected static void FillObjectFromDescriptor(ElementDescriptor descriptor, Element objeto) {
            objeto.Position = descriptor.Position;
            objeto.Size = descriptor.Size;

            FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }

        #endregion
    }

    #endregion
}
