/*
 * Data contract of the maker's Gioconda service, which can't be had: the distance part of a
 * free entity; free entities are not converted, so no caller reads a member of it. Written from
 * its callers, with only the members they read or write; [Serializable] because .gio files hold
 * descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class DistanceEntityDescriptor
    {
    }
}
