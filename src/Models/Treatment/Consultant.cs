using System;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    /// <summary>
    /// Clase para la gestión de los consultores.
    /// </summary>
    [Serializable]
    public class Consultant : TreatmentModelElement {

        /// <summary>
        /// Nombre del consultor.
        /// </summary>
        public String NameConsultant { get; set; }

        /// <summary>
        /// Dirección IP del consultor.
        /// </summary>
        public String IPConsultant { get; set; }

        /// <summary>
        /// Constructor por defecto de la <see cref="Consultant"/>.
        /// </summary>
        public Consultant() {
        }

    }
}
