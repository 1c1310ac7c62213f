/*
 * Named group of measure layouts. Its Measures list can hold any MeasureLayoutBase, such as
 * scalar, angle and point layouts. Each new group gets a fresh Guid. Name simply returns
 * GroupName, and Image builds a new fixed relative Uri on every read.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Grupo de calculos
    /// </summary>
    [Serializable]
    public sealed class MeasureGroup
    {
        public MeasureGroup()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Identificador del grupo
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Nombre configurado para el grupo
        /// </summary>
        public String GroupName { get; set; }

        public String Name { get { return GroupName; } }

        public Uri Image { get { return new Uri("/Gioconda;component/img/carpetaCalculo.png", UriKind.RelativeOrAbsolute); } }


        /// <summary>
        /// Lista de calculos en el grupo
        /// </summary>
        public IList<MeasureLayoutBase> Measures { get { return _measures; } }

        
        /// <summary>
        /// Created with the instance and without a setter, so Measures is never null.
        /// </summary>
        readonly IList<MeasureLayoutBase> _measures = new List<MeasureLayoutBase>();
    }
}
