/*
 * Base data contract for every taxonomy descriptor, holding name, description, read-only flag,
 * Guid, optional projection Guid and clone flag as read-only fields. It also keeps a process-wide
 * FullElements list of every descriptor constructed. The derived DescriptorFromObject methods
 * search that list by Guid before building anything. That is how repeated or shared elements
 * convert to a single descriptor.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Client\Descriptors\GiocondaElementDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "GiocondaElementDescriptor",
        Namespace = Constants.Namespace)]
    public class GiocondaElementDescriptor {
        #region Class members

        [DataMember(Name = "Description")]
        private readonly string _description;

        [DataMember(Name = "Guid")]
        private readonly Guid _guid;

        [DataMember(Name = "GuidProjection")]
        private readonly Guid? _guidProjection;

        /// <summary>
        /// Serialized, but FillObjectFromDescriptor does not write it back; that method copies only
        /// Guid, Name, Description, GuidProjection and ReadOnly.
        /// </summary>
        [DataMember(Name = "IsCloned")]
        private readonly bool _isCloned;

        [DataMember(Name = "Name")]
        private readonly string _name;

        [DataMember(Name = "ReadOnly")]
        private readonly bool _readOnly;

        #endregion

        #region Members

        public string Name {
            get { return (this._name); }
        }

        public string Description {
            get { return (this._description); }
        }

        public bool ReadOnly {
            get { return (this._readOnly); }
        }

        public Guid Guid {
            get { return (this._guid); }
        }

        public Guid? GuidProjection {
            get { return (this._guidProjection); }
        }

        public bool IsCloned {
            get { return (this._isCloned); }
        }

        #endregion

        #region Constructors

        public GiocondaElementDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned) {
            this._name = name;
            this._description = description;
            this._readOnly = readOnly;
            this._guid = guid;
            this._guidProjection = guidProjection;
            this._isCloned = isCloned;
            // List to keep all descriptors
            FullElements.Add(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the Guid as a separate argument; every caller shown passes descriptor.Guid.
        /// </summary>
        protected static void FillObjectFromDescriptor(GiocondaElementDescriptor descriptor, GiocondaElement objeto, Guid guid) {
            objeto.Guid = guid;
            objeto.Name = descriptor.Name;
            objeto.Description = descriptor.Description;
            objeto.GuidProjection = descriptor.GuidProjection;
            objeto.ReadOnly = descriptor.ReadOnly;
        }

        #endregion

        #region Static properties

        /// <summary>
        /// Static, so it holds descriptors for the life of the process, and nothing in these
        /// classes removes entries. Entries are appended in construction order, so a FirstOrDefault
        /// lookup by Guid returns the earliest match.
        /// </summary>
        public static readonly List<GiocondaElementDescriptor> FullElements = new List<GiocondaElementDescriptor>();

        #endregion
    }

    #endregion
}
