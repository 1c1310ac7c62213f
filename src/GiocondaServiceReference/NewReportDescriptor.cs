/*
 * Data contract of the maker's Gioconda service, which can't be had: a report file (a .rpt, or
 * commonsdata.dat and imagesdata.dat) as stored with a study: id, file name, version, hash and
 * bytes. Written from its callers, with only the members they read or write; [Serializable]
 * because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class NewReportDescriptor
    {
        [DataMember]
        public Guid IdNewReport { get; set; }

        [DataMember]
        public string IdNewReportName { get; set; }

        [DataMember]
        public DateTime Version { get; set; }

        [DataMember]
        public string HashMD5 { get; set; }

        [DataMember]
        public byte[] DataFile { get; set; }
    }
}
