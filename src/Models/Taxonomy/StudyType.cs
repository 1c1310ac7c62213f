/*
 * Groups the analyses and image types that make up one study type. Both collections are created
 * once and filled by callers through the getter-only properties.
 */
using System;
using System.Collections.Generic;
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class StudyType : GiocondaModelElement
    {
        #region Private Fields

        private readonly ICollection<Analysis> _analysis = new List<Analysis>();
        private readonly ICollection<ImageType> _imageTypes = new List<ImageType>();
        #endregion Private Fields

        #region Public Properties

        public ICollection<Analysis> Analyses
        {
            get { return _analysis; }
        }

        public ICollection<ImageType> ImageTypes
        {
            get { return _imageTypes; }
        }
        #endregion Public Properties

        /// <summary>
        /// Scans the analyses in order, comparing each Id with the given Guid. Returns false when
        /// the collection is empty or nothing matches.
        /// </summary>
        public bool ContainsAnalysisId(Guid guid)
        {
            foreach (var analysis in Analyses)
            {
                if (analysis.Id.Equals(guid)) return true;
            }
            return false;
        }

    }
}
