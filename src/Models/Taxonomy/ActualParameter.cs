/*
 * One input of an algorithm operation. IsLiteralValue tells whether the input is a plain value in
 * LiteralValue or a reference to a calculated element in CalculatedValue, which is identified by
 * Id.
 */
using System;
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Estructura que contien la informacion de un valor de entrada utilizado en ejecucion de una operaycion de algoritmo
    /// </summary>
    [Serializable]
    public class ActualParameter
    {
        public bool IsLiteralValue {get;set;}
    /// <summary>
    /// Valor de entrada que referencia a un elemento de calculo
    /// </summary>
        public CalculatedElement  CalculatedValue {get;set;}
            /// <summary>
          /// Identificador de elemento de calculo
          /// </summary>
        public Guid Id {get;set;}
   /// <summary>
        /// Valor de entrada literal
        /// </summary>
        public Object LiteralValue {get;set;}
    }
}
