/*
 * Abstract base for a report made of pages. The page list is created once, and callers add or
 * remove pages through PageCollection.
 */
using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy.Reports
{
    [Serializable]
    public abstract class Report : GiocondaModelElement
    {

        #region Public Properties

            public IList<Page>       PageCollection       { get { return _pageCollection; } }
        private readonly IList<Page>       _pageCollection = new List<Page>();
        #endregion Public Properties
                      
    }
}
