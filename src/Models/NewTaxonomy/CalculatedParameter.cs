/*
 * A parameter that refers to another element and forwards dependency collection to it, so a
 * calculation's inputs can be traced back through the elements they name.
 */
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class CalculatedParameter : Parameter
    {
        #region Private Fields

        private GiocondaElement _giocondaElement;

        #endregion Private Fields

        #region Public Properties

        public GiocondaElement GiocondaElement
        {
            get { return _giocondaElement; }
            set
            {
                // An element whose Guid equals GuidVV1 or GuidVV2 is not stored: the assignment is
                // ignored and the previous element stays in place. Null is stored as given.
                if ((value != null) && (value.Guid == NewGuideLineDescriptor.GuidVV1 || value.Guid == NewGuideLineDescriptor.GuidVV2))
                {
                }
                else
                {
                    _giocondaElement = value;
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                {
                    // The typed list is also checked, so an element that a caller has already
                    // added is not added twice.
                    if (!elementosTExaminados.Contains(this as T))
                    {
                        elementosTExaminados.Add(this as T);
                    }
                }

                // Recursing into the referenced element gathers the whole chain the calculation
                // depends on; the shared visited list ends cycles.
                if (GiocondaElement != null)
                {
                    GiocondaElement.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }

        #endregion Public Methods
    }
}
