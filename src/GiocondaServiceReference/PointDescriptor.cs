/*
 * Data contract of the maker's Gioconda service, which can't be had: a point with its id.
 * Written from its callers, with only the members they read or write; [Serializable] because
 * .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class PointDescriptor
    {
        [DataMember]
        public Guid IdPoint { get; set; }

        [DataMember]
        public double PositionX { get; set; }

        [DataMember]
        public double PositionY { get; set; }
    }
}
