/*
 * Root definition of one analysis. It holds the analysis's contours, distinctive points,
 * structures, guidelines, measure groups and calculations in collections created with the instance
 * and exposed read-only. ContainsStructureId and ContainsGuidelineId check membership by comparing
 * Ids one by one.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Clase padre que define todos los elementos necesarios para definir graficamente un analisis y realizar mediciones sobre las imagenes relativas al mismo
    /// </summary>
    [Serializable]
    public class Analysis : GiocondaModelElement
    {
        /// <summary>
        /// Descripciones existentes para el calculo de contorno de spot. 
        /// </summary>
        public IList<Contour> Contours { get { return _contours; } }


        /// <summary>
        /// Descripciones existentes para el calculo de puntos distintivos.
        /// </summary>
        public ICollection<DistinctivePoint> DistinctivePoints { get { return _distinctivePoints; } }


        /// <summary>
        /// Estructuras existentes.
        /// </summary>
        public ICollection<Structure> Structures { get { return _structures; } }

        /// <summary>
        /// guias existentes.
        /// </summary>
        public ICollection<Guideline> GuideLines { get { return _guideLines; } }


        /// <summary>
        /// Grupos de calculos basados en puntos del analisis. 
        /// </summary>
        public IList<MeasureGroup> MeasureGroups { get { return _measureGroups; } }



        /// <summary>
        /// Metodos para calcular.
        /// </summary>
        public ICollection<Calculation> Calculations { get { return _calculations; } }


        #region .: Metodos

        /// <summary>
        /// Linear scan that returns true at the first structure whose Id equals guid, and false for
        /// an empty collection.
        /// </summary>
        public bool ContainsStructureId(Guid guid)
        {
           foreach (var s in Structures)
           {
              if (s.Id.Equals(guid))
                 return true;
           }
           return false;
        }
        /// <summary>
        /// Same scan as ContainsStructureId, over GuideLines.
        /// </summary>
        public bool ContainsGuidelineId(Guid guid)
        {
           foreach (var s in GuideLines)
           {
              if (s.Id.Equals(guid))
                 return true;
           }
           return false;
        }

        #endregion

        #region .: Campos

        /// <summary>
        /// All backing collections are readonly and start empty, so the properties never return
        /// null and callers fill them with Add.
        /// </summary>
        private readonly ICollection<Calculation> _calculations = new List<Calculation>();
        private readonly IList<Contour> _contours = new List<Contour>();
        private readonly IList<DistinctivePoint> _distinctivePoints = new List<DistinctivePoint>();
        private readonly ICollection<Guideline> _guideLines = new List<Guideline>();
        private readonly IList<MeasureGroup> _measureGroups = new List<MeasureGroup>();
        private readonly ICollection<Structure> _structures = new List<Structure>();
       #endregion

    }
}
