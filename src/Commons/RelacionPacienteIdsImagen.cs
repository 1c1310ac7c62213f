using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Commons
{
    /// <summary>
    /// Relaciona paciente con Ids Imagen Dicom
    /// Es un array de 1 o más Strings 
    /// para el SOP (Sorage Object) CT, CR, MR
    /// siempre es un solo String, pero si fuera necesario añadir más tipos de SO en un futuro para no cambiar el componente
    /// </summary>
    [Serializable]
    public class RelacionPacienteIdsImagen
    {
        public string idPaciente;
        public List<string> idsImagen;
    }
}
