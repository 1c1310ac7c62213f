using System;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    /// <summary>
    /// Structura de ComplexMeasure
    /// </summary>
    public struct ComplexMeasure
    {
        /// <summary>
        /// Obtiene o establece el Medida
        /// </summary>
        public CustomMeasureHelper Medida;
        /// <summary>
        /// Obtiene o establece el Signo
        /// </summary>
        public int Signo;
        /// <summary>
        /// Obtiene o establece el VMax
        /// </summary>
        public double? VMax;
        /// <summary>
        /// Obtiene o establece el VMin
        /// </summary>
        public double? VMin;
        /// <summary>
        /// Obtiene o establece el NumDec
        /// </summary>
        public int? NumDec;
        /// <summary>
        /// Obtiene o establece el RoundType
        /// </summary>
        public RoundType? RoundType;
    }

    /// <summary>
    /// Estructura de CustomMeasureHelper.
    /// </summary>
    public struct CustomMeasureHelper
    {
        /// <summary>
        /// Obtiene o establece el Value 
        /// </summary>
        public double Value;
        /// <summary>
        /// Obtiene o establece el StandardValue
        /// </summary>
        public double StandardValue;
        /// <summary>
        /// Obtiene o establece el Deviation
        /// </summary>
        public double Deviation;
        /// <summary>
        /// Obtiene o establece el Interpretation
        /// </summary>
        public string Interpretation;
        /// <summary>
        /// Obtiene o establece el ClinicDeviation
        /// </summary>
        public double ClinicDeviation;
    }

    /// <summary>
    /// Enumeración de MeasureValueType
    /// </summary>
    [Serializable()]
    public enum MeasureValueType { Value, Norm, DS, DC, Intrepretation, PropAnguloTriggle }
    /// <summary>
    /// Enumeración de RoundType
    /// </summary>
    [Serializable()]
    public enum RoundType { Ninguno, Round, Truncate }
    /// <summary>
    /// Enumeración de StadisticType
    /// </summary>
    [Serializable()]
    public enum StadisticType { Media, Moda, Suma }



}
