/*
 * Serializable snapshot of a Draw that adds the IsPrinted flag to the common fields of
 * GiocondaElementDescriptor. Like every descriptor, one is registered in the shared FullElements
 * list as soon as it is constructed.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Runtime.Serialization;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy\Descriptors\DrawDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "DrawDescriptor",
        Namespace = Constants.Namespace)]
    public class DrawDescriptor : GiocondaElementDescriptor {
        #region Class members

        [DataMember(Name = "IsPrinted")]
        private readonly bool _isPrinted;

        #endregion

        #region Members

        public bool IsPrinted {
            get { return (this._isPrinted); }
        }

        #endregion

        #region Constructors

        public DrawDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, bool isPrinted)
            : base(name, description, readOnly, guid, guidProjection, isCloned) {
            this._isPrinted = isPrinted;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies IsPrinted, then lets the base method set Guid, Name, Description, GuidProjection
        /// and ReadOnly. The descriptor's own Guid is passed, so the rebuilt Draw keeps the same
        /// identity as its source.
        /// </summary>
        protected static void FillObjectFromDescriptor(DrawDescriptor descriptor, Draw objeto) {
            objeto.IsPrinted = descriptor.IsPrinted;

            FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }

        #endregion
    }

    #endregion
}
