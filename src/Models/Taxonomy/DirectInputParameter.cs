/*
 * Describes which characters a directly typed parameter value may contain, and its minimum and
 * maximum length. It only stores these settings; nothing here checks a value against them.
 * MinCharacters and MaxCharacters are 0 until set.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class DirectInputParameter : ParameterBase
    {
        /// <summary>
        /// Se permite la inserción de espacios en blanco
        /// </summary>
        public bool AllowSpaces { get; set; }

        /// <summary>
        /// Se permite la inserción de caracteres alfanumericos
        /// </summary>
        public bool AllowAlphanumeric { get; set; }

        /// <summary>
        /// Se permite la inserción de caracteres dígitos
        /// </summary>
        public bool AllowDigits { get; set; }

        /// <summary>
        /// Se permite la inserción de caracteres de puntuación
        /// </summary>
        public bool AllowPunctuation { get; set; }

        /// <summary>
        /// Se permite la inserción de cadenas con espacios en blanco antes y después una entidad. Por ejemplo se permite ciertas Cadenas de Texto?
        /// </summary>
        public bool AllowSurroundingSpaces { get; set; }

        /// <summary>
        /// Cantidad Mínima de Caracteres del Parámetro
        /// </summary>
        public int MinCharacters { get; set; }

        /// <summary>
        /// Cantidad Máxima de Caracteres del Parámetro
        /// </summary>
        public int MaxCharacters { get; set; }
    }
}
