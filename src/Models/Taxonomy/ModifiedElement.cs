/*
 * Records one change for undo and redo: the element's id, its type, the action taken, and through
 * IsDo whether the entry is a do or an undo.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Estructura que guarda informacion del elemento modificado
    /// </summary>
    [Serializable]
    public class ModifiedElement
    {
        /// <summary>
        /// Backing field for IsDo; false until set.
        /// </summary>
        private bool _isDo;
        /// <summary>
        /// Identificacion del elemento
        /// </summary>
        public Object Id { get; set; }

        /// <summary>
        /// Clase del elemento
        /// </summary>
        public Type Originator { get; set; }

        /// <summary>
        /// Accion realizada
        /// </summary>
        public ModificationAction Action { get; set; }

        /// <summary>
        /// Information del estado.
        /// true => Do
        /// false => Undo
        /// </summary>
        public bool IsDo
        {
            get { return _isDo; }
            set { _isDo = value; }
        }

    }
}
