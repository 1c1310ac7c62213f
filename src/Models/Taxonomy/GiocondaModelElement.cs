/*
 * Base for every model element: shared identity and display properties, plus two link sets. One
 * set holds the elements this element requires, the other the elements that depend on it, and
 * GiocondaModelElementCollection fills and empties them.
 */
using System;
using Wintellect.PowerCollections;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public abstract class GiocondaModelElement :IDisposable
    {
        public AnalysisType AnalysisType { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Both sets are created once and exposed only through getters, so links are changed in
        /// place; Set&lt;T&gt; ignores duplicates, so linking one pair twice leaves a single entry.
        /// </summary>
        private readonly Set<GiocondaModelElement> _dependentElementCollection = new Set<GiocondaModelElement>();
        private readonly Set<GiocondaModelElement> _requiredElementCollection = new Set<GiocondaModelElement>();

        public Guid Id { get; set; }
        public Uri Image { get; set; }
        public string Name { get; set; }



        public Set<GiocondaModelElement> DependentElementCollection
        {
            get { return _dependentElementCollection; }
        }
        public Set<GiocondaModelElement> RequiredElementCollection
        {
            get { return _requiredElementCollection; }
        }

        #region IDisposable

        private bool _disposed;
        ~GiocondaModelElement()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Sets the flag on the first call only; later calls return at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }
        #endregion

    }

}
