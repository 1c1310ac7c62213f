/*
 * Data contract of the maker's Gioconda service, which can't be had: a calibrated image of a
 * study or case: id, uri, dpi, notes, image type id, settings and, in the new model, its bytes.
 * Written from its callers, with only the members they read or write; [Serializable] because
 * .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class CalibratedImageDescriptor
    {
        [DataMember]
        public Guid IdCalibratedImage { get; set; }

        [DataMember]
        public string UriString { get; set; }

        [DataMember]
        public double Dpi { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public Guid IdImageType { get; set; }

        [DataMember]
        public ImageSettingsDictionariesDescriptor ImageSettingsDictionariesDescriptor { get; set; }

        [DataMember]
        public byte[] Bytes { get; set; }
    }
}
