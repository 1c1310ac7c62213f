/*
 * Distinctive point that can be placed on an image: its color, abbreviation, voice help, sound,
 * tissue kind, display order, and the Calculation that locates it. The color is stored only as a
 * four-byte array in R, G, B, A order. The Color property and Brush read it back, and AssignBrush
 * writes it.
 */
using System.Windows;
using System.Windows.Media;
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Punto Distintivo
    /// </summary>
    [Serializable]
    public class DistinctivePoint : CalculatedElement
    {
        /// <summary>
        /// Color es el color asociado a este punto campo utilizado para serializacion
        /// </summary>
        public byte[] ColorRGBA { get; set; }

  /// <summary>
        /// Color es el color asociado a este punto 
        /// </summary>
        public Color Color
        {
            get
            {
                // Only null is checked here. An array shorter than four bytes throws
                // IndexOutOfRangeException, while Brush returns null in that case.
                if (ColorRGBA != null)
                {
                    // The stored order is R, G, B, A, but FromArgb takes alpha first; for example
                    // {255,0,0,128} gives half-transparent red.
                    return Color.FromArgb(ColorRGBA[3], ColorRGBA[0], ColorRGBA[1], ColorRGBA[2]);
                }
                return new Color();
            }
        }

        public VoiceHelpKind VoiceHelpKind { get; set; }


        public string Abbreviation { get; set; }


        /// <summary>
        /// Calculo necesario para determinar la posicion de un punto distintivo en la imagen
        /// el calculo debe ser de tipo plano o planoandzoom
        /// </summary>
        public Calculation Calculation { get; set; }

        /// <summary>
        ///  Indica si este punto distintivo tipo de punto distintivo es sintetico
        /// </summary>
        public bool IsSynthetic { get; set; }

        /// <summary>
        /// Obtiene o modifica la url del archivo que contiene la fuente de sonido controla que se reproducira al seleccionar como punto distintivo activo en Gioconda.
        /// </summary>
        public Uri SoundSource { get; set; }

        /// <summary>
        /// Calibration
        /// </summary>
        public Point RoughPoint { get; set; }
        /// <summary>
        /// Image size that goes with RoughPoint.
        /// </summary>
        public Size RoughPointImageSize { get; set; }
        public TissueKind TissueKind { get; set; }

        /// <summary>
        /// Indica el orden en el que aparece en la opcion de Posicionar Diferentes Puntos Distintivos
        /// </summary>
        public int Order { get; set; }



        #region Metodos
        /// <summary>
        /// Returns a new brush on every call, or null unless exactly four color bytes are stored.
        /// </summary>
        public SolidColorBrush Brush()
        {
            if (ColorRGBA != null && ColorRGBA.Length == 4)
            {
                var color = Color.FromArgb(ColorRGBA[3], ColorRGBA[0], ColorRGBA[1], ColorRGBA[2]);
                return new SolidColorBrush(color);
            }
            return null;
        }

        /// <summary>
        /// Replaces the array with a new one in R, G, B, A order; brush must not be null.
        /// </summary>
        public void AssignBrush(SolidColorBrush brush)
        {
            ColorRGBA = new byte[4];
            ColorRGBA[0] = brush.Color.R;
            ColorRGBA[1] = brush.Color.G;
            ColorRGBA[2] = brush.Color.B;
            ColorRGBA[3] = brush.Color.A;
        }
        #endregion
    }
}
